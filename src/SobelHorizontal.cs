/// <summary>
/// Sobel gradient along x (bright where the image changes from left to right). Stored as
/// Matrix[x, y], as Kernel keeps its values, so each inner row here is one column.
/// </summary>
public class SobelHorizontal : Kernel
{
	public SobelHorizontal() {}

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
		get { return new float[3,3] { {-1,-2,-1},
									   {0,0,0},
									   {1,2,1} }; }
	}
}
