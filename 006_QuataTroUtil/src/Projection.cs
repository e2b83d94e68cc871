/*
 * Splits v0 into a part parallel to v1 and a remainder at right angles to it. Both parts are
 * computed once in the constructor and then read through the properties.
 */
namespace QuataTro.Util
{
    public struct Projection
    {
        private Vector2D m_Projection;
        private Vector2D m_PerpProjection;
        public Projection(Vector2D v0, Vector2D v1)
        {
            double dTimes = v0 * v1;
            // The scale is (v0·v1)/(v1·v1). For example, v0 (2,3) and v1 (4,0) give 8/16 = 0.5, so
            // the projection is (2,0) and the remainder is (0,3).
            double dScale = dTimes / (v1 * v1);
            m_Projection = v1 * dScale;
            m_PerpProjection = v0 - m_Projection;
        }
        public Vector2D ProjectionVector
        {
            get { return m_Projection; }
        }
        public Vector2D PerpProjectionVector
        {
            get { return m_PerpProjection; }
        }
        public double ProjectionLength
        {
            get { return Vector2D.Magnitude(m_Projection); }
        }
        public double PerpProjectionLength
        {
            get { return Vector2D.Magnitude(m_PerpProjection); }
        }
    }
}
