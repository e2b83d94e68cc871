/*
 * Stores a line as a normal vector and that normal's dot product with a point on the line.
 */
namespace QuataTro.Util
{
    public struct PointNormal
    {
        private Vector2D m_NormalVector;
        private double m_DotProduct;
        public PointNormal(Vector2D normal, double dotProduct)
        {
            m_NormalVector = normal;
            m_DotProduct = dotProduct;
        }
    }
}
