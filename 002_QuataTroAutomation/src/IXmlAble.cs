namespace QuataTro.Automation
{
	/// <summary>
	/// IXmlAble is an object that can read it's own definition
	/// from a WindSCADA Xml file.  It provides a root virtual
	/// import/export method that an IXmlAble object can use
	/// to add optional Xml custom data after it has filled its own
	/// Xml data.  It is designed to be concurrently compatible with
	/// the Runtime product.  
	/// </summary>
	public interface IXmlAble : IXmlSerializable
	{
		// since this is mean to be mostly compatible with the runtime product
		// we have to go thru the importxml object functions instead of a constructor
		// assumes that the reader element reader is that of the object we are
		// expecting or this import and all sub imports will fail.
		object ImportXml(IXmlTextReaderEx reader);

		// Exportxml should never fail( though this could be argued)
		// so this is going to be void as opposed to bool.
		void ExportXml( IXmlTextWriterEx writer );
	}
}
