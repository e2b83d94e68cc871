/*
 * Adds an anonymized form of the location to the locatable contract.
 */
namespace QuataTro.Automation
{
    public interface ILocatable2 : ILocatable
    {
        string AnonymizedLocation { get; }
    }
}
