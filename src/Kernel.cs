/// <summary>
/// Describes a square kernel by its weight matrix, a factor and an integer bias. The public
/// constructors check their input and fill private fields, which the virtual properties return.
/// Subclasses can instead override those properties with fixed values, and Width and Height read
/// through Matrix either way.
/// </summary>
public class Kernel
{
	private float[,] matrix;
	private float factor;
	private int bias;
	
	/// <summary>
	/// Leaves all fields unset, so a subclass using it must override Matrix for Width and Height to
	/// work.
	/// </summary>
	protected Kernel ()
	{
	}
	
	public Kernel (float[,] matrix, float factor = 1, int bias = 0)
	{
		if (factor == 0)
		{
			throw new System.ArgumentException ("Factor cannot be zero.");
		}

		// Force array into matrix
		this.matrix = matrix;
		// Check for valid values in the constructor
		if(this.matrix.GetLength(0) % 2 == 0 || this.matrix.GetLength(0) < 3)
		{
			throw new System.ArgumentException
				("Kernel width has to be odd and bigger than 3");
		}
		if(this.matrix.GetLength(0) != this.matrix.GetLength(1))
		{
			throw new System.ArgumentException
				("Only square kernels are allowed.");
		}
		
		this.matrix = matrix;
		this.factor = factor;
		this.bias = bias;
	}

	public Kernel (int width, float factor = 1, int bias = 0, params float[] values)
	{
		if (values.Length != width * width) 
		{
			throw new System.ArgumentException
				("Number of data points has to be equal to width * width (3x3 kernel = 9 points)");
		}
		if(width % 2 == 0 || width < 3)
		{
			throw new System.ArgumentException
				("Kernel width has to be odd and bigger than 3");
		}
		// Force array into matrix
		this.matrix = new float[width,width];
		for(int i = 0; i < values.Length; i++)
		{
			// Index i lands at [i % width, i / width]; for width 3, i = 5 goes to [2,1].
			int x = i % width;
			int y = i / width;
			
			this.matrix[x,y] = values[i];
		}
		
		this.factor = factor;
		this.bias = bias;
	}
	
	public int Width
	{
		get { return Matrix.GetLength(0); }
	}

	public int Height
	{
		get { return Matrix.GetLength(1); }
	}

	public virtual float[,] Matrix
	{
		get { return matrix; }
	}

	public virtual float Factor
	{
		get { return factor; }
	}

	public virtual int Bias
	{
		get { return bias; }
	}
}
