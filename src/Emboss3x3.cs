/// <summary>
/// Supplies a fixed 3x3 kernel whose weights sum to zero, with factor 1 and bias 127.
/// </summary>
public class Emboss3x3 : Kernel
{
	public Emboss3x3() {}

	public override float Factor
	{
		get { return 1; }
	}

	public override int Bias
	{
		get { return 127; }
	}

	public override float[,] Matrix
	{
		get { return new float[3,3] { {-1,0,-1},
						   			   {0,4,0},
						   			   {-1,0,-1} }; }
	}
}
