/*
 * Marks a variable that belongs to another device, named by OwnerDevice.
 */
namespace QuataTro.Automation
{
    public interface IExternalVariable
    {
        string OwnerDevice { get; }
    }
}
