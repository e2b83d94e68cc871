using QuataTro.Automation;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define the interface used to import the header information
    /// of an EGD-related Xml document.
    /// </summary>
    public interface IHasXmlHeaderInfoImport
    {
        /// <summary>
        /// Imports the document header from the given reader
        /// </summary>
        /// <param name="reader">The XmlTextReaderEx object.</param>
        /// <returns>New XML document object.</returns>
        IStandardEgdXmlDocument
            ImportHeaderFromXml(IXmlTextReaderEx reader);
    }
}
