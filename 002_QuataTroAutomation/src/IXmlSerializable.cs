namespace QuataTro.Automation
{
    /// <summary>
    /// Marks an object that reads and writes itself through IXmlTextReaderEx/IXmlTextWriterEx
    /// (see IXmlAble and IXmlSerialize).
    /// </summary>
    public interface IXmlSerializable
    {
    }
}
