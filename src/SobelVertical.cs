/// <summary>
/// Sobel gradient along y (bright where the image changes from bottom to top). Stored as
/// Matrix[x, y], as Kernel keeps its values, so each inner row here is one column.
/// </summary>
public class SobelVertical : Kernel
{
	public SobelVertical() {}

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
		get { return new float[3,3] { {-1,0,1},
									   {-2,0,2},
									   {-1,0,1} }; }
	}
}
