/*
 * Stores calibration curves, each a pair of float coefficients with a title, as one binary file
 * and reads them back. SaveToFile serializes the whole array with BinaryFormatter and overwrites
 * any file at the combined path. LoadFromFile deserializes through a binder that admits only the
 * curve type and its array type. Both calls must use the same folder and file name for the data to
 * round-trip.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ChemicalCalculations.CalibarationCurveControl
{


    /// <summary>
    /// A serilizable class, representing a calibration curve
    /// </summary>
    [Serializable]
    public class CalibrationCurve
    {
        /// <summary>
        /// Fills all three properties; the parameterless constructor below leaves A and B at 0 and
        /// Title null.
        /// </summary>
        public CalibrationCurve(float aValue, float bValue, string title)
        {
            A = aValue;
            B = bValue;
            Title = title;
        }

        /// <summary>
        /// A value for cacluating concentration
        /// </summary>
        public float A { get; set; }

        /// <summary>
        /// B value for calculating concentration
        /// </summary>
        public float B { get; set; }

        /// <summary>
        /// Title of the calibration curve
        /// </summary>
        public string Title { get; set; }

        public CalibrationCurve()
        {
        }
    }


    public static class CalibrationCurveArray
    {
        /// <summary>
        /// Restricts deserialization to calibration curve types only
        /// </summary>
        sealed class CalibrationCurveBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name only and ignores the assembly name. Any other name
            /// aborts deserialization with a SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(CalibrationCurve).FullName)
                {
                    return typeof(CalibrationCurve);
                }

                if (typeName == typeof(CalibrationCurve[]).FullName)
                {
                    return typeof(CalibrationCurve[]);
                }

                throw new SerializationException("Unexpected type in calibration curve file: " + typeName);
            }
        }

        public static bool SaveToFile(string path, string fileName, CalibrationCurve[] calibrationCurves)
        {
            BinaryFormatter bf = new BinaryFormatter();
            string dataPath = Path.Combine(path, fileName);
            // Create truncates an existing file; the stream is closed also if Serialize throws.
            using FileStream file = File.Open(dataPath,
                                              FileMode.Create);
            bf.Serialize(file,
                         calibrationCurves);
            file.Close();

            // Reports success only by checking that a file now exists at the combined path.
            return File.Exists(dataPath);
        }

        public static bool LoadFromFile(string path, string fileName, out CalibrationCurve[] calibrationCurves)
        {
            string dataPath = Path.Combine(path, fileName);

            // A missing file is not treated as an error: the out array is null and the call
            // returns false.
            if (!File.Exists(dataPath))
            {
                calibrationCurves = null;
                return false;
            }

            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new CalibrationCurveBinder();
            using FileStream file = File.Open(dataPath, FileMode.Open);

            // If the file holds an object that is not a curve array, 'as' yields null but the
            // method still returns true, so callers must also check the array for null.
            calibrationCurves = bf.Deserialize(file) as CalibrationCurve[];
            file.Close();

            return true;
        }


    }
}
