/// <summary>
/// Laplacian of Gaussian, 5x5. The weights sum to zero, so flat areas go to black and edges
/// stand out.
/// </summary>
public class LoG : Kernel
{
	public LoG() {}

	public override float Factor
	{
		get { return 1; }
	}

	public override int Bias
	{
		get { return 0; }
	}

	public override float[,] Matrix
	{
		get { return new float[5,5] {{0,0,-1,0,0},
			{0,-1,-2,-1,0},
			{-1,-2,16,-2,-1},
			{0,-1,-2,-1,0},
			{0,0,-1,0,0} };
		}
	}
}
