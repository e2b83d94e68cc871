/*
 * Named source that returns a live address plus its data type, array length and read-only flag
 * through out parameters.
 */
namespace QuataTro.Automation
{
    public interface ILiveVariableSource
    {
        string Name { get; }

        bool GetLiveAddress(SdiDamListType listType, out DataType dataType, out int arrayLen, out bool readOnly, out object address);
    }
}
