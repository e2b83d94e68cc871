/*
 * Exposes only the data size of a fault record within a variable record.
 */
namespace QuataTro.Automation
{
    public interface IDcaFaultRecord
    {
        int DataSize { get; }
    }
}
