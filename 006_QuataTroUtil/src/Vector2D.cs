/*
 * Holds 2D double vectors, built from components or as the difference of two Point or PointF
 * values, with arithmetic, normalization and perpendicular tests. The * operator between two
 * vectors is the dot product. Projection uses that dot product to split a vector into parts along
 * and across another, and the distance methods build on it. The line distance takes the
 * perpendicular part. The segment distance first checks whether the projection falls within the
 * segment and otherwise falls back to the nearer endpoint. Squared distances avoid a square root,
 * and the plain versions take it only at the end.
 */
using System;
using System.Drawing;

namespace QuataTro.Util
{
    public struct Vector2D
    {
        private double m_X;
        private double m_Y;
        public Vector2D(double x, double y)
        {
            m_X = x;
            m_Y = y;
        }
        /// <summary>
        /// Builds the vector that points from pt0 to pt1; for example, (1,2) to (4,6) gives (3,4).
        /// </summary>
        public Vector2D(Point pt0, Point pt1)
        {
            m_X = pt1.X - pt0.X;
            m_Y = pt1.Y - pt0.Y;
        }
        public Vector2D(PointF pt0, PointF pt1)
        {
            m_X = pt1.X - pt0.X;
            m_Y = pt1.Y - pt0.Y;
        }
        public double X
        {
            get { return m_X; }
        }
        public double Y
        {
            get { return m_Y; }
        }
        /// <summary>
        /// The zero vector, equal to default(Vector2D). NormalizeVector returns it for a null
        /// input.
        /// </summary>
        public static Vector2D NullVector
        {
            get { return new Vector2D(0.0, 0.0); }
        }
        #region arithmetic operators
        public static Vector2D operator -(Vector2D v0, Vector2D v1)
        {
            return new Vector2D(v0.m_X - v1.m_X, v0.m_Y - v1.m_Y);
        }
        public static Vector2D operator +(Vector2D v0, Vector2D v1)
        {
            return new Vector2D(v0.m_X + v1.m_X, v0.m_Y + v1.m_Y);
        }
        public static Vector2D operator *(Vector2D v0, double scaling)
        {
            return new Vector2D(v0.m_X * scaling, v0.m_Y * scaling);
        }

        /// <summary>
        /// Returns vScale.X times v0 plus vScale.Y times v1, so vScale holds coefficients, not a
        /// direction. For example, (2,3) with (1,0) and (0,1) gives (2,3).
        /// </summary>
        public static Vector2D LinearCombination(Vector2D vScale, Vector2D v0, Vector2D v1)
        {
            double x = vScale.m_X * v0.m_X + vScale.m_Y * v1.m_X;
            double y = vScale.m_X * v0.m_Y + vScale.m_Y * v1.m_Y;

            return new Vector2D(x, y);
        }
        #endregion
        #region d
        /// <summary>
        /// The squared length comes from the dot product with itself; for example, (3,4) gives 25.
        /// It needs no square root, which suits length comparisons.
        /// </summary>
        public static double Squared(Vector2D v0)
        {
            return v0 * v0;
        }

        public static double Magnitude(Vector2D v0)
        {
            return Math.Sqrt(v0 * v0);
        }

        /// <summary>
        /// The null check comes first because dividing by a zero magnitude would give NaN
        /// components. A null vector comes back as NullVector and any other as length 1; for
        /// example, (3,4) becomes (0.6,0.8).
        /// </summary>
        public static Vector2D NormalizeVector(Vector2D v0)
        {
            if (v0.IsNull)
            {
                return NullVector;
            }
            double dMagnitude = Magnitude(v0);
            return new Vector2D(v0.m_X / dMagnitude, v0.m_Y / dMagnitude);
        }
        #endregion
        #region dot product methods
        public static double operator *(Vector2D v0, Vector2D v1)
        {
            return v0.m_X * v1.m_X + v0.m_Y * v1.m_Y;
        }

        /// <summary>
        /// Rotates a quarter turn, (x,y) to (-y,x), so the result has the same length and a zero
        /// dot product with v0; for example, (3,1) gives (-1,3).
        /// </summary>
        public static Vector2D NormalVector(Vector2D v0)
        {
            return new Vector2D(-v0.m_Y, v0.m_X);
        }

        /// <summary>
        /// Returns the cosine of the angle rather than the angle: the dot product of the two unit
        /// vectors, from -1 to 1. For example, (1,0) and (0,2) give 0. If either vector is null,
        /// the result is 0.
        /// </summary>
        public static double Angle(Vector2D v0, Vector2D v1)
        {
            Vector2D vNormalized0 = NormalizeVector(v0);
            Vector2D vNormalized1 = NormalizeVector(v1);
            return vNormalized0 * vNormalized1;
        }
        #endregion
        #region NormalForm
        /// <summary>
        /// Gives the line through pt0 and pt1 as a normal n and a value d = n·pt0, so points p on
        /// the line satisfy n·p = d. For example, (1,2) to (4,2) gives v0 (3,0), n (0,3) and d 6,
        /// meaning 3y = 6. Equal points define no line, so the method returns false with a zero
        /// normal.
        /// </summary>
        public static bool PointNormalForm(Point pt0, Point pt1, out PointNormal pointNormal)
        {
            Vector2D v0 = new Vector2D(pt0, pt1);
            if (v0.IsNull)
            {
                pointNormal = new PointNormal(v0, 0.0);
                return false;
            }

            Vector2D vNormal = NormalVector(v0);
            Vector2D vPoint = new Vector2D(pt0.X, pt0.Y);
            double dDotProduct = vNormal * vPoint;
            pointNormal = new PointNormal(vNormal, dDotProduct);
            return true;
        }
        #endregion
        #region Perpendicular
        public bool IsNull
        {
            get
            {
                bool bIsNull = m_X == 0.0 && m_Y == 0.0;
                return bIsNull;
            }
        }
        /// <summary>
        /// The comparison is exact, so only a dot product of exactly zero counts, and a null vector
        /// passes with any other vector.
        /// </summary>
        public static bool IsPerpendicular(Vector2D v0, Vector2D v1)
        {
            return v0 * v1 == 0.0;
        }
        #endregion
        #region Projection
        /// <summary>
        /// Returns the distance from ptTest to the infinite line through pt0 and pt1: the length of
        /// the part of pt0→ptTest at right angles to pt0→pt1.
        /// </summary>
        public static double DistFromPointToLine(Point pt0, Point pt1, Point ptTest)
        {
            Vector2D v0 = new Vector2D(pt0, pt1);
            Vector2D vTest = new Vector2D(pt0, ptTest);
            Projection projection = new Projection(vTest, v0);
            return projection.PerpProjectionLength;
        }

        public static double SquaredDistFromPointToLineSegment(Point pt0, Point pt1, Point ptTest)
        {
            Vector2D v0 = new Vector2D(pt0, pt1);
            Vector2D vTest = new Vector2D(pt0, ptTest);
            // This case is handled before Projection, which divides by v0·v0. When pt0 equals pt1
            // the segment is a single point, and the answer is the squared distance to it.
            if (v0.IsNull)
            {
                return vTest * vTest;
            }
            Projection projection = new Projection(vTest, v0);
            // Equal signs on each axis mean the projection points the same way as the segment, and
            // the length test keeps it no longer than the segment, so the foot of the
            // perpendicular lies on the segment. For example, with pt0 (0,0) and pt1 (4,0), ptTest
            // (2,3) projects to (2,0) and gives 9. For ptTest (6,3) the projection (6,0) is too
            // long, so the result is min(45, 13) = 13.
            if (Math.Sign(v0.X) == Math.Sign(projection.ProjectionVector.X) && Math.Sign(v0.Y) == Math.Sign(projection.ProjectionVector.Y)
                && projection.ProjectionVector*projection.ProjectionVector <= v0*v0)
            {
                return projection.PerpProjectionVector * projection.PerpProjectionVector;
            }
            else
            {
                // Outside the segment the nearer endpoint is the closest point, so the smaller
                // squared distance to pt0 or pt1 is returned.
                Vector2D vFromPt1 = new Vector2D(pt1, ptTest);
                return Math.Min(vTest * vTest, vFromPt1 * vFromPt1);
            }
        }
        /// <summary>
        /// Follows the same steps as the Point overload, on float coordinates.
        /// </summary>
        public static double SquaredDistFromPointToLineSegment(PointF pt0, PointF pt1, PointF ptTest)
        {
            Vector2D v0 = new Vector2D(pt0, pt1);
            Vector2D vTest = new Vector2D(pt0, ptTest);
            if (v0.IsNull)
            {
                return vTest * vTest;
            }
            Projection projection = new Projection(vTest, v0);
            if (Math.Sign(v0.X) == Math.Sign(projection.ProjectionVector.X) && Math.Sign(v0.Y) == Math.Sign(projection.ProjectionVector.Y)
                && projection.ProjectionVector * projection.ProjectionVector <= v0 * v0)
            {
                return projection.PerpProjectionVector * projection.PerpProjectionVector;
            }
            else
            {
                Vector2D vFromPt1 = new Vector2D(pt1, ptTest);
                return Math.Min(vTest * vTest, vFromPt1 * vFromPt1);
            }
        }

        /// <summary>
        /// Takes the square root of the squared segment distance; for example, 13 gives about 3.61.
        /// </summary>
        public static double DistFromPointToLineSegment(Point pt0, Point pt1, Point ptTest)
        {
            return Math.Sqrt(SquaredDistFromPointToLineSegment(pt0, pt1, ptTest));
        }
        public static double DistFromPointToLineSegment(PointF pt0, PointF pt1, PointF ptTest)
        {
            return Math.Sqrt(SquaredDistFromPointToLineSegment(pt0, pt1, ptTest));
        }
        #endregion
    }
}
