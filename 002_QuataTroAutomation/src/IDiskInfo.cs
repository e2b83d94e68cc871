/*
 * Reports a storage device's type and its used space as a double.
 */
namespace QuataTro.Automation
{
    public interface IDiskInfo
    {
        StorageType StorageType { get; }
        double UsedSpace { get; } 
    }
}
