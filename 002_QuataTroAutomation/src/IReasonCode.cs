/*
 * Numeric code with reason and help texts.
 */
namespace QuataTro.Automation
{
    public interface IReasonCode
    {
        int    Code   { get; }
        string Reason { get; }
        string Help   { get; }
    }
}
