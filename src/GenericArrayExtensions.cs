/// <summary>
/// Copies elements start to end-1 into a new array; a negative end counts back from the length, so
/// -1 omits the last.
/// </summary>
public static class GenericArrayExtensions {
    public static T[] ArraySlice<T>(this T[] source, int start, int end) {
        // Handles negative ends.
        if (end < 0) {
            end = source.Length + end;
        } 
        int len = end - start;
        T[] res = new T[len];
        for (int i = 0; i < len; i++) {
            res[i] = source[i + start];
        }
        return res;
    }
}
