/*
 * Adds a variant of the live-address lookup that resolves a single array element by index.
 */
namespace QuataTro.Automation
{
    public interface ILiveVariableSource2 : ILiveVariableSource
    {
        bool GetLiveAddressArrayElement(SdiDamListType listType, int index, out DataType dataType, out int arrayLen, out bool readOnly, out object address);
    }
}
