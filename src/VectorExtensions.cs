/*
 * Turns numeric series into Vector2 points and reshapes them for plotting: shifting the lowest y
 * to zero, scaling y, averaging runs into fewer bins, resampling linearly, slicing, and dropping
 * points by an angle test or Ramer-Douglas-Peucker. The transforming methods return new arrays and
 * leave their input unchanged. ResizeData, ResizeHeight and ReduceWidth shift first when any y is
 * negative.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

public static class VectorExtensions {
    /// <summary>
    /// Example: {3.5, -1} gives (0, 3.5) and (1, -1); the index becomes x.
    /// </summary>
    public static Vector2[] ToVector2(this double[] data_points) {
        return data_points.Select((value, index) => new Vector2(index, (float)value)).ToArray();
    }

    /// <summary>
    /// Keeps the first and last point plus each interior point whose average turn, over points
    /// i-half_window to i+half_window, exceeds min_angle in degrees.
    /// </summary>
    public static Vector2[] RemoveFlatAngles(this Vector2[] data_points, int half_window, float min_angle = 0f) {
        int data_length = data_points.Length;
        List<float> sum_of_angles = new List<float>();
        List<Vector2> simplified_points = new List<Vector2>();

        simplified_points.Add(data_points[0]);
        // Starting at 1+half_window keeps point_index-1 at zero or above; indices 1 through
        // half_window are never tested or kept.
        for (int i = 1 + half_window, end = data_points.Length - 1; i < end; i++) {
            float sum_angles = 0f;
            int total_angles = 0;
            for (int j = -half_window; j <= half_window; j++) {
                int point_index = i + j;
                // Only indices below length minus 2 contribute, so the window shrinks near the end
                // and point_index+1 stays inside the array.
                if (point_index < data_length - 2) {
                    // The turn of the line at the point: the angle between the segment into it and
                    // the segment out of it, 0 on a straight stretch.
                    sum_angles += Vector2.Angle(data_points[point_index] - data_points[point_index - 1], data_points[point_index + 1] - data_points[point_index]);
                    total_angles++;
                }
            }
            sum_angles /= total_angles;

            sum_of_angles.Add(sum_angles);

            if (sum_angles > min_angle) {
                simplified_points.Add(data_points[i]);
            }
        }
        simplified_points.Add(data_points[data_points.Length - 1]);
        return simplified_points.ToArray();
    }

    public static Vector2[] ShiftValues(this Vector2[] data_points) {
        // Subtracts the minimum y from every y, so the lowest becomes 0; e.g. y values -2, 1, 5
        // become 0, 3, 7.
        float min = data_points.Min(x => x.y);
        min = -min; //Turn into positive number
        return data_points.Select(value => {
            value.y += min;
            return value;
        }).ToArray();
    }

    /// <summary>
    /// Reduces data to at most width points by averaging equal consecutive runs, then scales y so
    /// the largest becomes height.
    /// </summary>
    public static Vector2[] ResizeData(this Vector2[] data, int width = 4096, int height = 4096) {
        
        int data_length = data.Length;
        // Fewer points than width are kept one per bin, so the step is never zero.
        if (data_length < width) width = data_length;
        int width_mod = width - 1;
        int height_mod = height - 1;

        //------ ShiftValues ------
        float min = data.Min(v => v.y);
        // Shift graph height to zero in case there are negative values
        if (min < 0f) {
            data = ShiftValues(data);
            min = 0f;
        }

        float max = data.Max(v => v.y);

        float delta_y = max - min;
        float value_mod = height_mod / max;
        float data_mod = width_mod / (float)data_length;

        // Run length per bin; e.g. 10 points and width 4 give runs of 2 covering points 0-7,
        // leaving points 8 and 9 unused.
        int data_modulus = data_length / width;

        Vector2[] rdata = new Vector2[width];

        int current_idx = 0;

        for (int i = 0; i < width; i++) {

            float sum_height = 0f;
            float sum_width = 0f;
            int total_i = 0;

            for (int j = 0; j < data_modulus; j++) {
                int point_index = current_idx + j;

                if (current_idx + j >= data_length) { break; }

                sum_height += data[point_index].y;
                sum_width += data[point_index].x;
                total_i++;
            }
            rdata[i] = new Vector2(sum_width / total_i, sum_height / total_i);
            current_idx += data_modulus;
        }

        

        //------- NormalizeHeight ------

        max = rdata.Max(v => v.y);
        float modifier = height / max;

        return rdata.Select(value => {
            value.y *= modifier;
            return value;
        }).ToArray();
    }

    /// <summary>
    /// Scales y so the largest value becomes height, after shifting if any y is negative; e.g. y 1,
    /// 2, 4 with height 8 become 2, 4, 8.
    /// </summary>
    public static Vector2[] ResizeHeight(this Vector2[] data, float height = 4096f) {
        float min = data.Min(v => v.y);
        if (min < 0f) {
            data = ShiftValues(data);
            min = 0f;
        }
        float max = data.Max(v => v.y);

        float multiplier = height / max;
        return data.Select(value => {
            value.y *= multiplier;
            return value;
        }).ToArray();
    }

    /// <summary>
    /// Same binning as ResizeData but sums in double and returns the averages without rescaling y;
    /// negative data still comes back shifted so its minimum is 0.
    /// </summary>
    public static Vector2[] ReduceWidth(this Vector2[] data, int width = 4096) {
        int data_length = data.Length;
        // Fewer points than width are kept one per bin, so the step is never zero.
        if (data_length < width) width = data_length;
        int width_mod = width - 1;

        //------ ShiftValues ------
        double min = data.Min(v => v.y);
        // Shift graph height to zero in case there are negative values
        if (min < 0d) {
            data = ShiftValues(data);
            min = 0d;
        }

        double max = data.Max(v => v.y);

        double delta_y = max - min;
        double data_mod = width_mod / (double)data_length;

        int data_modulus = data_length / width;

        Vector2[] rdata = new Vector2[width];

        int current_idx = 0;

        for (int i = 0; i < width; i++) {

            double sum_height = 0d;
            double sum_width = 0d;
            int total_i = 0;

            for (int j = 0; j < data_modulus; j++) {
                int point_index = current_idx + j;

                if (current_idx + j >= data_length) { break; }

                sum_height += data[point_index].y;
                sum_width += data[point_index].x;
                total_i++;
            }
            rdata[i] = new Vector2((float)(sum_width / total_i), (float)(sum_height / total_i));
            current_idx += data_modulus;
        }

        return rdata;

    }

    /// <summary>
    /// Averages consecutive groups of bin_size points from start_index while the group start is at
    /// most stop_index; a group running past the array end averages only existing points.
    /// </summary>
    public static Vector2[] MovingWindowAverage(this Vector2[] data, int start_index, int stop_index, int bin_size = 2) {
        int data_length = data.Length;
        // Sized from the whole array, not the start..stop range; unfilled slots stay (0,0). E.g. 5
        // points, bin 2, start 0, stop 4 fill all 3 slots.
        int target_length = Mathf.CeilToInt(data_length / (float)bin_size);

        Vector2[] new_data = new Vector2[target_length];

        int current_idx = start_index;
        int index_counter = 0;

        while (current_idx <= stop_index) {

            float sum_height = 0f;
            float sum_width = 0f;
            int total_i = 0;

            for (int i = 0; i < bin_size; i++) {
                int point_index = current_idx + i;

                if (current_idx + i >= data_length) { break; }

                sum_height += data[point_index].y;
                sum_width += data[point_index].x;
                total_i++;
            }
            sum_width /= total_i;
            sum_height /= total_i;
            new_data[index_counter] = new Vector2(sum_width, sum_height);
            current_idx += bin_size;
            index_counter++;
        }
        return new_data;
    }

    /// <summary>
    /// Returns points start through stop inclusive; stop equal to the length means the last index,
    /// and reversed bounds are swapped, so Slice(3, 1) returns points 1 to 3.
    /// </summary>
    public static Vector2[] Slice(this Vector2[] data, int start, int stop) {

        List<Vector2> returned_data = new List<Vector2>();

        if (stop == data.Length) {
            stop = data.Length - 1;
        }

        if (start > stop) {
            int temp = start;
            start = stop;
            stop = temp;
        }

        for (int i = start; i <= stop; i++) {
            Vector2 point = data[i];
            returned_data.Add(point);
        }
        return returned_data.ToArray();
    }

    /*-----------------------------------------------
        Simplification
    -------------------------------------------------*/

    public static Vector2[] LinearInterpolation(this Vector2[] data, int newLength) {

        // Resamples data to newLength points by placing each source point at a proportional target
        // index and filling between neighbours linearly.
        Vector2[] linearInterpolatedPoints = new Vector2[newLength];

        //The first will always be the same
        linearInterpolatedPoints[0] = data[0];

        var targetIterator = 0;
        //Skip the original first
        for (int sourceIterator = 1; sourceIterator < data.Length; sourceIterator++) {
            // Integer proportion; e.g. 3 source points and newLength 5 give targets 2 then 4,
            // filling 0-2 and 2-4, index 2 written twice with one value.
            var nextTargetIterator = (sourceIterator) * (linearInterpolatedPoints.Length - 1) / (data.Length - 1);
            Interpolate(linearInterpolatedPoints, targetIterator, nextTargetIterator, data[sourceIterator - 1].x, data[sourceIterator].x, data[sourceIterator - 1].y, data[sourceIterator].y);
            targetIterator = nextTargetIterator;
        }
        return linearInterpolatedPoints;
    }

    public static Vector2[] NormalizeY(this Vector2[] data) {
        return ResizeHeight(data, 1);
    }

    /// <summary>
    /// Writes destFrom through destTo inclusive, stepping evenly between the from and to values;
    /// e.g. indices 0 to 2 with x 0 to 10 give 0, 5, 10.
    /// </summary>
    static void Interpolate(Vector2[] destination, int destFrom, int destTo, float valueFromX, float valueToX, float valueFromY, float valueToY) {

        int destCount = destTo - destFrom;
        float valueStepX = valueToX - valueFromX;
        float valueStepY = valueToY - valueFromY;
        for (int destIterator = 0; destIterator <= destCount; destIterator++) {
            destination[destFrom + destIterator].x = valueFromX + valueStepX * destIterator / destCount;
            destination[destFrom + destIterator].y = valueFromY + valueStepY * destIterator / destCount;
        }
    }

    /// <summary>
    /// Returns, in order, the points between startIndex and lastIndex inclusive that the
    /// Ramer-Douglas-Peucker pass keeps; both end points are always kept.
    /// </summary>
    public static Vector2[] DouglasPeucker(this Vector2[] points, int startIndex, int lastIndex, float epsilon) {

        var bitArray = RamerDouglasPeuckeralgorithm(points, startIndex, lastIndex, epsilon);
        var newPoints = new List<Vector2>();
        // The bit array is indexed from startIndex, so the kept points of startIndex..lastIndex
        // are returned.
        for (int i = startIndex, linePlotCount = lastIndex + 1; i < linePlotCount; i++) {
            if (bitArray[i - startIndex])
                newPoints.Add(points[i]);
        }
        return newPoints.ToArray();
    }

    /// <summary>
    /// Iterative Ramer-Douglas-Peucker: a stack of index pairs replaces recursion, and one bit per
    /// point, all set at first, marks which points survive.
    /// </summary>
    static BitArray RamerDouglasPeuckeralgorithm(Vector2[] points, int startIndex, int lastIndex, float epsilon) {
        var stack = new Stack<KeyValuePair<int, int>>();
        stack.Push(new KeyValuePair<int, int>(startIndex, lastIndex));
        int startPointIndex = startIndex;
        var returnValue = new BitArray(lastIndex - startIndex + 1, true);
        while (stack.Count > 0) {
            startIndex = stack.Peek().Key;
            lastIndex = stack.Peek().Value;
            stack.Pop();
            float dmax = 0f;
            int index = startIndex;
            // Looks only at interior points still marked, finding the one farthest from the chord
            // between the segment's ends.
            for (int i = index + 1; i < lastIndex; i++) {
                if (returnValue[i - startPointIndex]) {
                    float d = PointLineDistance(points[i], points[startIndex], points[lastIndex]);
                    if (d > dmax) {
                        index = i;
                        dmax = d;
                    }
                }
            }

            // A point farther than epsilon splits the segment there and both halves are examined;
            // otherwise every interior point is cleared.
            if (dmax > epsilon) {
                // Push the sub-polylines to the stack
                stack.Push(new KeyValuePair<int, int>(startIndex, index));
                stack.Push(new KeyValuePair<int, int>(index, lastIndex));
            }
            else {
                for (int i = startIndex + 1; i < lastIndex; i++) {
                    returnValue[i - startPointIndex] = false;
                }
            }
        }
        return returnValue;
    }

    static float PointLineDistance(Vector2 point, Vector2 start, Vector2 end) {
        // Equal ends make no line, so the plain distance to that point is returned.
        if (start == end) {
            return Vector2.Distance(point, start);
        }

        float n = Vector2.Distance(start, end);
        // Cross-product magnitude over chord length gives the perpendicular distance to the line;
        // e.g. point (1,1), start (0,0), end (2,0) gives 2/2 = 1.
        float d = Mathf.Abs((end.x - start.x) * (start.y - point.y) - (start.x - point.x) * (end.y - start.y));
        float d2 = Mathf.Sqrt((end.x - start.x) * (end.x - start.x) + (end.y - start.y) * (end.y - start.y));
        return d / d2;
    }

    public static void CreateAsciiFile(Vector2[] data, string path = null, string name = "sample.txt") {

        if (path == null) { path = Application.dataPath; }

        int data_length = data.Length;

        string[] lines = new string[data_length];

        for (int i = 0; i < data_length; i++) {
            // One line per point, x and y separated by a space; File.WriteAllLines replaces any
            // existing file of that name.
            lines[i] = data[i].x + " " + data[i].y;
        }

        File.WriteAllLines(Path.Combine(path, name), lines);
    }

}
