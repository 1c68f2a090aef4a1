/// <summary>
/// Supplies a fixed 5x5 Gaussian-shaped kernel whose weights sum to 159, matching its Factor; each
/// Matrix read builds a new array.
/// </summary>
public class Gaussian5x5 : Kernel
{
	public Gaussian5x5() {}
	
	public override float Factor
	{
		get { return 159; }
	}
	
	public override int Bias
	{
		get { return 0; }
	}
	
	public override float[,] Matrix
	{
		get { return new float[5,5] {{2,4,5,4,2},
			{4,9,12,9,4},
			{5,12,15,12,5},
			{4,9,12,9,4},
			{2,4,5,4,2} };
		}
	}
}
