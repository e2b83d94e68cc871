/*
 * Point record pairing a prefix and token with a value and a read-only data type.
 */
namespace QuataTro.Automation
{
    public interface IMarkVIPointInfo
    {
		ushort Prefix { get; set; }
		uint Token    { get; set; }
        object Value  { get; set; }
        DataType DataType { get; }
    }
}
