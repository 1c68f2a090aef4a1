/*
 * Copies calibration curves between a list and an array, building a new collection that holds the
 * same curve references.
 */
using System.Collections.Generic;
using System.Linq;

namespace ChemicalCalculations.CalibarationCurveControl
{
	public static class CalibrationCurveTypeConversions
	{
		public static CalibrationCurve [] ListToArray (List<CalibrationCurve> list)
		{
			return list.ToArray ();
		}

		public static List<CalibrationCurve> ArrayToList (CalibrationCurve [] array)
		{
			return array.ToList ();
		}
	}
}
