/// <summary>
/// Supplies a fixed 3x3 Gaussian-shaped kernel whose weights sum to 16, matching its Factor, with
/// bias 0.
/// </summary>
public class Gaussian3x3 : Kernel
{
	public Gaussian3x3() {}

	public override float Factor
	{
		get { return 16; }
	}

	public override int Bias
	{
		get { return 0; }
	}

	public override float[,] Matrix
	{
		get { return new float[3,3] {  {1,2,1},
									   	{2,4,2},
									   	{1,2,1} }; }
	}
}
