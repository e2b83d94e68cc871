/*
 * Document-level import and export: reads from an IXmlTextReaderEx and returns an object, and
 * writes to an IXmlTextWriterEx.
 */
namespace QuataTro.Automation
{
	public interface IXmlCustomDocument
	{
		object ImportXmlDocument(IXmlTextReaderEx reader);
		
		void ExportXmlDocument(IXmlTextWriterEx writer);
	}
}
