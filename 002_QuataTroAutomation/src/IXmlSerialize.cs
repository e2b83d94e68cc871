/*
 * Splits XML import and export into attributes and elements. ImportXmlElement returns bool, while
 * the other three return nothing. IXmlTextReaderEx.Import and IXmlTextWriterEx.Export both accept
 * this type.
 */
namespace QuataTro.Automation
{
    public interface IXmlSerialize : IXmlSerializable
    {
        void ImportXmlAttributes(IXmlTextReaderEx reader);

        bool ImportXmlElement(IXmlTextReaderEx reader);

        void ExportXmlAttributes(IXmlTextWriterEx writer);

        void ExportXmlElements(IXmlTextWriterEx writer);
    }
}
