/// <summary>
/// Read-only pair and triple types whose constructors are internal, with a static Tuple class whose
/// New methods build them and let the compiler infer the type arguments.
/// </summary>
public class Tuple<T1, T2>
{
	internal Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    /// <summary>
    /// Values are set only in the constructor, so the tuple cannot change after it is built.
    /// </summary>
    public T1 First { get; private set; }
    public T2 Second { get; private set; }
}
public class Tuple<T1, T2, T3>
{
	internal Tuple(T1 first, T2 second, T3 third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    public T1 First { get; private set; }
    public T2 Second { get; private set; }
    public T3 Third { get; private set; }
}

public static class Tuple
{
	/// <summary>
	/// Type arguments come from the arguments, e.g. Tuple.New(1, "a") gives a Tuple&lt;int,
	/// string&gt;.
	/// </summary>
	public static Tuple<T1, T2> New<T1, T2>(T1 first, T2 second)
	{
		return new Tuple<T1, T2>(first, second);
	}
    
	public static Tuple<T1, T2, T3> New<T1, T2, T3>(T1 first, T2 second, T3 third)
	{
		return new Tuple<T1, T2, T3>(first, second, third);
	}
}
