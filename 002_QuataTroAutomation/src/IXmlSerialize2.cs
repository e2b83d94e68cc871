namespace QuataTro.Automation
{
	/// <summary>
	/// this is a really hairy interface to support object may load/create another object 
	/// in its ImportXmlElement method. 
	/// Issue:
	/// - in order use IXmlSerialize to import/export object, the imported object has to implement ImportXml function
	/// - but in ImportXml implementation (i.e. ImportXmlAttribute and ImportXmlElement), there is no object registration
	/// - and the workaround in the past is to make the warpper object as a global since it will be an singleton 
	///   (we know for sure the object will not be created 2 or more times)
	/// - after this interface is introduced, we can have a more template based model to import and export object
	/// - the HMI global class is now changed to comply the new interface and we can now remove HMI as a global and instead as 
	///	  a normal document class object
	/// </summary>
	public interface IXmlSerialize2 : IXmlSerialize
	{
		/// <summary>
		/// PreImportElements is called before the first PreImportElement 
		/// depending on the className
		/// When returned from this cllas, the system will call nextchild of the parent
		/// and feed the ImportXmlElement with the first child node.
		/// verify whether or not the Header is included in the node set
		/// </summary>
		/// <param name="reader">current reader</param>
		void PreImportElements(IXmlTextReaderEx reader);	
		
		/// <summary>
		/// PostImportElements is called after the last ImportXmlElement and before this element ends
		/// depending on the className
		/// verify whether or not the Header is included in the node set
		/// </summary>
		void PostImportElements(IXmlTextReaderEx reader);
	}
}
