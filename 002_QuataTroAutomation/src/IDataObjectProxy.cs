/*
 * Exposes a selection as a single object or as an array.
 */
namespace QuataTro.Automation
{
    public interface IDataObjectProxy
    {
        object SelectedDataObject { get; }
        object[] SelectedDataObjects { get; }

    }
}
