/*
 * Continuous collection is zero; the two triggered methods are level at 1 and edge at 2.
 */
namespace QuataTro.Automation
{
    public enum RecorderCollectionMethod
    {
        Continuous = 0,
        TriggeredLevel = 1,
        TriggeredEdge = 2,
    }
}
