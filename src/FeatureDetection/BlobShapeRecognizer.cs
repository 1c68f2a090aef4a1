using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Classifies an outline by trying cheap tests first: empty, then circle on the raw points,
    /// then triangle and quadrilateral only after the point list has been simplified.
    /// </summary>
    public class BlobShapeRecognizer
    {
        /// <summary>
        /// Default assigned blob variable. This can be overriden by comparing a different blob
        /// </summary>
        public Blob Blob;

        /// <summary>
        /// The minimum accpetable deviation a blob radius point can deviate, will check points are within range - relativeDeviationLimitPercentage * medianDistance so for example point1 = 1, point2 = 2, point3 = 3
        /// median distance = 2, my limit is set to 0.5, then 2 - 2 * 0.05 = 1.9 so a length of 1.8 will return false for this point but point1 (1) will return true
        /// </summary>
        private float minimumAcceptableDeviation = 0.5f; 

        /// <summary>
        /// The relative dehsive limit percentage between a distance and the medianDistance, See minimumAcceptableDeviation for further details
        /// </summary>
        private float relativeDeviationLimit = 0.03f;

        /// <summary>
        /// Minimum acceptable edge side deviation percentage should it be considered for a quad, 0.05 percentage equals 5%, so if width and height are = to eachother +- 5% it will be counted as the same
        /// the lower the value the more accurate but the higher possibility you remove a side by mistake
        /// </summary>
        private float maximumLengthDevation = 0.05f;

        /// <summary>
        /// The minimum angle a point can deviate relative to the medianAngle of all the angles in the blob
        /// </summary>
        private float maximumAngleDeviation = 5f;

        /// <summary>
        /// The maximum accpetable angle change for a point list when searching a convex polygon. If the angle is large over multiple points
        /// the chance of a false angle is a lot greater, so reduce this ammount. before removing middle points
        /// </summary>
        private float maximumAllowedAngle = 160;

        /// <summary>
        /// The minimum percentage required between two lengths so that it is not removed incorrectly, deviations between side are expected to be much larger than the devaition for a angle, this allows that precision but removes connected points
        /// </summary>
        private float maximumAllowedLengthDeviation = 0.05f;
        
        /// <summary>
        /// The instance of the blob, in order to check blob.GetShape()
        /// </summary>
        public BlobShapeRecognizer(Blob blob = null, float minimumAcceptableDeviation = 0.5f, float relativeDeviationLimit = 0.03f, float maximumLengthDevation = 0.05f, float maximumAngleDeviation = 5f, float maximumAllowedAngle = 160, float maximumAllowedLengthDeviation = 0.05f)
        {
            // Assigning through the properties rather than the fields applies their clamping, so a
            // negative tolerance passed here becomes 0 and an out-of-range angle is pulled into 10
            // to 180.
            MinimumAcceptableDeviation = minimumAcceptableDeviation;
            RelativeDeviationLimit = relativeDeviationLimit;
            MaximumLengthDevation = maximumLengthDevation;
            MaximumAngleDeviation = maximumAngleDeviation;
            MaximumAllowedAngle = maximumAllowedAngle;
            MaximumAllowedLengthDeviation = maximumAllowedLengthDeviation;

            Blob = blob;
        }

        /// <summary>
        /// Evaluated on every read, so each access reruns the full classification and throws when
        /// no blob is assigned.
        /// </summary>
        public BlobShapeRecognizerBase.ShapeType Shape => GetShape();

        /// <summary>
        /// The minimum accpetable deviation a blob radius point can deviate, will check points are within range - relativeDeviationLimitPercentage * medianDistance so for example point1 = 1, point2 = 2, point3 = 3
        /// median distance = 2, my limit is set to 0.5, then 2 - 2 * 0.05 = 1.9 so a length of 1.8 will return false for this point but point1 (1) will return true
        /// </summary>
        public float MinimumAcceptableDeviation { get => minimumAcceptableDeviation; 
            // Negative deviations are meaningless for a distance band, so they are floored at 0.
            set => minimumAcceptableDeviation = Mathf.Max(0, value); 
        }

        /// <summary>
        /// The relative dehsive limit percentage between a distance and the medianDistance, See minimumAcceptableDeviation for further details
        /// </summary>
        public float RelativeDeviationLimit { get => relativeDeviationLimit; 
            set => relativeDeviationLimit = Mathf.Max(0, value); 
        }

        /// <summary>
        /// Minimum acceptable edge side deviation percentage should it be considered for a quad, 0.05 percentage equals 5%, so if width and height are = to eachother +- 5% it will be counted as the same
        /// the lower the value the more accurate but the higher possibility you remove a side by mistake
        /// </summary>
        public float MaximumLengthDevation { get => maximumLengthDevation; 
            set => maximumLengthDevation = Mathf.Max(0, value); 
        }

        /// <summary>
        /// The minimum angle a point can deviate relative to the medianAngle of all the angles in the blob
        /// </summary>
        public float MaximumAngleDeviation { get => maximumAngleDeviation; 
            set => maximumAngleDeviation = Mathf.Max(0, value); 
        }

        /// <summary>
        /// The maximum accpetable angle change for a point list when searching a convex polygon. If the angle is large over multiple points
        /// the chance of a false angle is a lot greater, so reduce this ammount. before removing middle points
        /// </summary>
        public float MaximumAllowedAngle { get => maximumAllowedAngle; 
            // Kept between 10 and 180 degrees; for example a value of 200 is stored as 180 and 5
            // as 10.
            set => maximumAllowedAngle = Mathf.Clamp(value, 10, 180); 
        }

        /// <summary>
        /// The minimum percentage required between two lengths so that it is not removed incorrectly, deviations between side are expected to be much larger than the devaition for a angle, this allows that precision but removes connected points
        /// </summary>
        public float MaximumAllowedLengthDeviation { get => maximumAllowedLengthDeviation; 
            // Held as a fraction from 0 to 1, so 0.05 means 5% and anything above 1 is stored as
            // 1.
            set => maximumAllowedLengthDeviation = Mathf.Clamp(value, 0, 1); 
        }

        /// <summary>
        ///  Gets the type of shape this blob is using the default blob variable
        /// </summary>
        public BlobShapeRecognizerBase.ShapeType GetShape()
        {
            // Only the parameterless overload depends on the stored blob; the list overloads work
            // without one.
            if(Blob is null)
            {
                throw new NullReferenceException("Blob is null, use GetShape(List<Vector2> points or specify a blob");
            }

            return GetShape(Blob.EdgePoints);
        }

        /// <summary>
        /// Gets the type of shape this blob has overloaded the default blob variable
        /// </summary>
        public BlobShapeRecognizerBase.ShapeType GetShape(List<Vector2> points)
        {
            // An empty list is reported as its own shape type instead of reaching the circle test
            // with nothing to measure.
            if(points.Count == 0)
            {
                return BlobShapeRecognizerBase.ShapeType.EmptyList;
            }

            // The circle test runs on the unsimplified points, because angle and length pruning
            // would strip the many evenly spaced points that make a circle recognisable.
            if (BlobShapeRecognizerBase.IsCircle(points, minimumAcceptableDeviation, relativeDeviationLimit)) 
            {
                return BlobShapeRecognizerBase.ShapeType.Circle;
            }

            // Angle pruning runs before back-step removal, so length comparisons see the corners
            // that survived the angle pass; the reduced list replaces the local reference, not the
            // caller's list.
            points = EdgePointsShapeOptimization.BackStepPointRemoval(EdgePointsShapeOptimization.RemoveRedundantAngles(points, maximumAllowedAngle), maximumAllowedLengthDeviation);

            if (BlobShapeRecognizerBase.IsTriangle(points))
            {
                return BlobShapeRecognizerBase.ShapeType.Triangle;
            }

            // The first call only checks that the outline has four sides; the second applies the
            // length and angle tolerances to name the kind of quadrilateral. A four-sided outline
            // that fails the second check falls back to Other.
            if (BlobShapeRecognizerBase.IsQuadtrilateral(points))
            {
                if(BlobShapeRecognizerBase.IsQuadtrilateral(points, out BlobShapeRecognizerBase.ShapeType quadtrilateral, maximumLengthDevation, maximumAngleDeviation))
                {
                    return quadtrilateral;
                }

                return BlobShapeRecognizerBase.ShapeType.Other;
            }

            return BlobShapeRecognizerBase.ShapeType.Other;
        }

        /// <summary>
        /// Gets the type of shape this blob has overloaded the default blob variable
        /// </summary>
        public BlobShapeRecognizerBase.ShapeType GetShape(List<BlobPoint> points)
        {
            return GetShape(points.ToVector2());
        }
    }
}
