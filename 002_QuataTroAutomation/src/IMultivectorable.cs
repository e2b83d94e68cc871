/*
 * Answers whether the implementer can vector to a given instance name.
 */
namespace QuataTro.Automation
{
    public interface IMultiVectorable
    {
        bool CanVectorTo(string sInstance);
    }
}
