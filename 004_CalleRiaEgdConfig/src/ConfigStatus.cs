/*
 * Holds the outcome of an EGD configuration request and converts it to and from XML. The outcome
 * is a status code, a debug message, string parameters with optional per-parameter comments, an
 * optional related exception and an optional HTTP status. Every constructor resets the object
 * through Clear before applying its arguments. ExportXmlDocument and ImportXmlDocument wrap
 * ExportXml and ImportXml, and can write either the current element and attribute names or the
 * older EGDError ones. ParseXml reads into a temporary instance and copies it into this one only
 * when parsing succeeds. CalcHttpStatus turns a status into an HTTP code for the response.
 */
using System;
using System.Collections;
using System.Net;
using QuataTro.Util;
using QuataTro.Automation;
using System.Xml;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Descriptive information from web server communication error
    /// </summary>
    public class ConfigStatus : EgdCoeExtesionableBase, EgdCfgClientLibrary.IConfigStatus, IXmlAble, IXmlSerializable, IXmlCustomDocument
	{
		public const	string			XmlElementName				= "EGDStatus";

		/// <summary>
		/// Runs once, before the type is first used, so XmlReflectionUty has this class registered
		/// under XmlElementName before any document is read.
		/// </summary>
		static ConfigStatus()
		{
			XmlReflectionUty.RegisterXmlRootElementType(typeof(CalleRia.EgdConfig.ConfigStatus), XmlElementName);
		}

		public	const	string			OldXmlElementName			= "EGDError";


		/// <summary>
		/// When true, export uses the older element and attribute names (EGDError, ErrorCode,
		/// ErrorString, EGDErrorParameter) instead of the current ones.
		/// </summary>
		private			bool			m_ExportXmlInOldFormat		= false;
		private			EgdCfgClientLibrary.ConfigStatusCode	m_StatusCode;
		private			string			m_DebugMsg;
		private			string[]		m_MsgParameters;
		/// <summary>
		/// Indexed in parallel with m_MsgParameters: entry i is written as an XML comment after
		/// parameter i, and null entries are skipped.
		/// </summary>
		private			string[]		m_MsgParameterComments;
		private			System.Exception m_RelatedException = null;
		/// <summary>
		/// Zero means no explicit HTTP status was set; CalcHttpStatus and ToString both test for
		/// zero.
		/// </summary>
		private			int				m_HttpStatusCode = 0;

		public ConfigStatus()
			: this(EgdCfgClientLibrary.ConfigStatusCode.ClearState)
		{
		}
		public ConfigStatus(EgdCfgClientLibrary.IConfigStatus other)
			: this(EgdCfgClientLibrary.ConfigStatusCode.ClearState)
		{
			Copy(other);
		}

		/// <summary>
		/// All the other constructors chain here, so Clear always runs first and leaves empty
		/// arrays rather than nulls.
		/// </summary>
		public ConfigStatus(EgdCfgClientLibrary.ConfigStatusCode code)
		{
			Clear();
			this.ErrorCode = code;
		}

		public ConfigStatus(EgdCfgClientLibrary.ConfigStatusCode code, string debugMsg)
			: this(code)
		{
			this.DebugMsg = debugMsg;
		}

		public ConfigStatus(EgdCfgClientLibrary.ConfigStatusCode code, string debugMsg, System.Net.HttpStatusCode httpStatus)
			: this(code, debugMsg)
		{
			this.m_HttpStatusCode = (int)httpStatus;
		}

		/// <summary>
		/// The message is formatted with the arguments, and the arguments are also kept as strings
		/// in MsgParameters for export.
		/// </summary>
		public ConfigStatus(EgdCfgClientLibrary.ConfigStatusCode code, string debugMsg, params object[] msgParameters)
			: this(code)
		{
			try
			{
				// The raw text is stored before formatting, so if string.Format throws (for
				// example "{1}" with one argument), the unformatted text stays as the message.
				this.m_DebugMsg = debugMsg;
				m_DebugMsg = string.Format(m_DebugMsg, msgParameters);
			}
			catch(Exception e)
			{
				CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception formatting error paramaters: " + e.Message);
			}

			// A string[] argument is stored as the same array without conversion; a null array
			// becomes an empty array through the MsgParameters setter.
			if(msgParameters == null || msgParameters is string[])
				MsgParameters = (string[])msgParameters;
			else
			{
				// Converts each argument with ToString and keeps null entries as null. For
				// example, (5, null) becomes {"5", null}.
				string[] ps = new string[msgParameters.Length];
				for(int i=0; i<msgParameters.Length; ++i)
				{
					if(msgParameters[i] == null)
						ps[i] = null;
					else
						ps[i] = msgParameters[i].ToString();
				}
				MsgParameters = ps;
			}
		}

		/// <summary>
		/// An explicit non-zero HTTP code on the status always wins; only when it is 0 is the code
		/// derived from ErrorCode. For example, MalformedXml gives 404 and UnauthorizedUser gives
		/// 403.
		/// </summary>
		public static HttpStatusCode CalcHttpStatus(EgdCfgClientLibrary.IConfigStatus cfgError)
		{
			HttpStatusCode		httpStatus = (HttpStatusCode)cfgError.HttpStatusCode;
			if(httpStatus == 0)
			{
				switch(cfgError.ErrorCode)
				{
				case EgdCfgClientLibrary.ConfigStatusCode.MalformedXml:
				case EgdCfgClientLibrary.ConfigStatusCode.MissingXmlParam:
				case EgdCfgClientLibrary.ConfigStatusCode.BadEgdAddress:
					httpStatus = System.Net.HttpStatusCode.NotFound;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.InvalidXmlParam:			// the value of a xml parameter is not permitted for the href in the request URL.
				case EgdCfgClientLibrary.ConfigStatusCode.InvalidHref:					// in the request URL is not permitted (e.g., characters outside those that are permitted).
					httpStatus = System.Net.HttpStatusCode.BadRequest;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.UnrecognizedElement:
				case EgdCfgClientLibrary.ConfigStatusCode.UnrecognizedAttribute:
					httpStatus = System.Net.HttpStatusCode.NotImplemented;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.AuthorizationRequired:		//a valid password has not been sent in the request.
					httpStatus = System.Net.HttpStatusCode.Unauthorized;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.UnauthorizedUser:				//a valid password has been sent in the request, but the password does not grant access to this resource.
					httpStatus = System.Net.HttpStatusCode.Forbidden;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.InvalidDbModifyUrl:			// is invalid because ? or & is missing (only applicable to /db/<len>/modify/href/value or /db/len/benchmark URL's).
					httpStatus = System.Net.HttpStatusCode.BadRequest;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.PasswordAuthenticationError:
					httpStatus = System.Net.HttpStatusCode.NotImplemented;
					break;
				case EgdCfgClientLibrary.ConfigStatusCode.ForcedError:
				case EgdCfgClientLibrary.ConfigStatusCode.InternalError:
				default:
					// Codes not listed above end here, including ForcedError and InternalError. A
					// ClearState code maps to 200 OK and anything else maps to 500.
					if(cfgError.ErrorCode == EgdCfgClientLibrary.ConfigStatusCode.ClearState)
						httpStatus = System.Net.HttpStatusCode.OK;
					else
						httpStatus = System.Net.HttpStatusCode.InternalServerError;
					break;
				}
			}
			return httpStatus;
		}

		/// <summary>
		/// Unlike string.Format, this never throws: on a formatting error it traces the exception
		/// and returns fmt unchanged.
		/// </summary>
		public static string Format(string fmt, params object[] msgParameters)
		{
			try
			{
				return string.Format(fmt, msgParameters);
			}
			catch(Exception e)
			{
				CoeTrace.WriteLineIf(CoeTrace.TraceError, "Exception formating message \"" + fmt + "\" :" + e);
				return fmt;
			}
		}

		public		void				Clear()
			{
				m_DebugMsg		= string.Empty;
				m_MsgParameters = new string[0];
				m_MsgParameterComments = new string[0];
				m_RelatedException = null;
				m_HttpStatusCode = 0;
				m_StatusCode	= EgdCfgClientLibrary.ConfigStatusCode.ClearState;
			}

		/// <summary>
		/// Copies the interface-level fields from any IConfigStatus. Parameter comments, the
		/// related exception and the base extension data are copied only when the source is a
		/// ConfigStatus.
		/// </summary>
		public		void				Copy(EgdCfgClientLibrary.IConfigStatus other)
			{
				m_StatusCode	= other.ErrorCode;
				this.m_DebugMsg	= other.DebugMsg;
				this.m_HttpStatusCode = other.HttpStatusCode;

				// The parameter array is copied element by element so the two objects do not share
				// it. A null source array leaves this object's parameters as they were.
				if(other.MsgParameters != null)
				{
					m_MsgParameters = new string[other.MsgParameters.Length];
					for(int i=0; i<m_MsgParameters.Length; ++i)
					{
						m_MsgParameters[i] = other.MsgParameters[i];
					}
				}
				if(other is ConfigStatus)
				{
					ConfigStatus ces = (ConfigStatus)other;
					base.Copy(ces);
					// The comments reference is assigned first, so a null source gives null here;
					// a non-null source is replaced just below by an element-wise copy. The
					// exception is shared, not copied.
					this.m_MsgParameterComments		= ces.MsgParameterComments;
					this.m_RelatedException			= ((ConfigStatus)other).RelatedException;
					
					if(ces.MsgParameterComments != null)
					{
						m_MsgParameterComments = new string[ces.MsgParameterComments.Length];
						for(int i=0; i<m_MsgParameterComments.Length; ++i)
						{
							m_MsgParameterComments[i] = ces.MsgParameterComments[i];
						}
					}
				}
			}

		public		EgdCfgClientLibrary.ConfigStatusCode	ErrorCode
			{
				get { return m_StatusCode; }
				set { m_StatusCode = value; }
			}
		public		string				DebugMsg
			{
				// Never returns null, so callers can concatenate the message without a null check.
				get { return m_DebugMsg == null ? String.Empty : m_DebugMsg; }
				set { m_DebugMsg = value; }
			}

		/// <summary>
		/// Calls String.Format directly, so a format exception reaches the caller, unlike the
		/// constructor and the static Format.
		/// </summary>
		public		void				SetDebugMsg(string fmt, params object[] msgParameters)
			{
				this.DebugMsg = String.Format(fmt, msgParameters);
			}

		public		int					HttpStatusCode
			{
				get { return m_HttpStatusCode; }
				set { this.m_HttpStatusCode = value; }
			}
		public		System.Exception	RelatedException
			{
				get { return m_RelatedException; }
				set { m_RelatedException = value; }
			}

		public		string[]			MsgParameters
			{
				get {return this.m_MsgParameters;}
				set 
				{
					// Null is stored as an empty array, so readers of m_MsgParameters can take its
					// Length. A non-null array is stored as given, not copied.
					if(value == null)
						m_MsgParameters = new string[0];
					else
						this.m_MsgParameters = value;
				}
			}
		public		string[]			MsgParameterComments
			{
				get {return this.m_MsgParameterComments;}
				set {this.m_MsgParameterComments = value;}
			}


		public		bool				ExportXmlInOldFormat
			{
				get { return this.m_ExportXmlInOldFormat; }
				set { this.m_ExportXmlInOldFormat = value; }
			}
		
		public		void				ExportXmlDocument(IXmlTextWriterEx writer)
			{
				string			xmlElementName = m_ExportXmlInOldFormat ? OldXmlElementName : XmlElementName;
				writer.WriteStartDocument();
				writer.WriteStartElement(xmlElementName);
				ExportXml(writer);
				writer.WriteEndElement();
			}

		/// <summary>
		/// Skips to the first element. If its name is neither EGDStatus nor EGDError, it looks at
		/// the next element once more, which lets the status sit one level inside a wrapper.
		/// </summary>
		public		object				ImportXmlDocument(IXmlTextReaderEx reader)
			{
				while(reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
				}

				if(reader.Name == OldXmlElementName)
					return ImportXml(reader);
				else if(reader.Name == XmlElementName)
					return ImportXml(reader);

				while(reader.Read())
				{
					if(reader.NodeType == XmlNodeType.Element)
						break;
				}
				
				if(reader.Name == OldXmlElementName)
					return ImportXml(reader);
				else if(reader.Name == XmlElementName)
					return ImportXml(reader);

				// Neither element matched, so the mismatch is reported to the reader and null is
				// returned instead of this object.
				reader.ReportIncorrectClassType(null, this.GetType());
				return null;
			}

		public		object				ImportXml(IXmlTextReaderEx reader)
			{
				// The old attribute names ErrorCode and ErrorString take precedence; the current
				// StatusCode and Message are read only when the old name is absent.
				if(reader.HasAttribute("ErrorCode"))
					this.m_StatusCode		= (EgdCfgClientLibrary.ConfigStatusCode)reader.AttrToInt32();
				else
					this.m_StatusCode		= (EgdCfgClientLibrary.ConfigStatusCode)reader.AttrToInt32("StatusCode");
				if(reader.HasAttribute("ErrorString"))
					this.m_DebugMsg			= reader.AttrToString();
				else
					this.m_DebugMsg			= reader.AttrToString("Message");

				ArrayList				msgParameters = new ArrayList();
	
				// Both the old and the current parameter element names are accepted. Any other
				// child is offered to the base-class extension import and skipped if unrecognized.
				for(string childName = reader.FirstChild(); childName != null; childName = reader.NextChild())
				{
					if(childName == "EGDErrorParameter")
					{
						string			param = reader.AttrToString("Value");
						msgParameters.Add(param);
					}
					else if(childName == "EGDStatusParameter")
					{
						string			param = reader.AttrToString("Value");
						msgParameters.Add(param);
					}
					else if(ImportXmlElement(reader) == false)
						reader.SkipUnrecognizedElement();
				}

				// Parameters already on the object are replaced only when the document contained
				// at least one parameter element.
				if(msgParameters.Count > 0)
				{
					this.m_MsgParameters	= (string[])msgParameters.ToArray(typeof(string));
				}
				return this;
			}
		public		void				ExportXml(IXmlTextWriterEx writer)
			{
				string					attrName;
				bool					extendedErrorCode = false;
				// Codes of 2000 or above cannot appear in the status attribute. They are written
				// as 0, and the real code follows in an "Extended code = …" comment. For example,
				// 2005 is written as StatusCode="0" with the comment naming the code.
				if((m_StatusCode != EgdCfgClientLibrary.ConfigStatusCode.ClearState) && ((int)m_StatusCode >= 2000))
				{
					attrName = m_ExportXmlInOldFormat ? "ErrorCode" : "StatusCode" ;
					writer.WriteAttr(attrName, 0);
					extendedErrorCode = true;
				}
				else
				{
					attrName = m_ExportXmlInOldFormat ? "ErrorCode" : "StatusCode" ;
					writer.WriteAttr(attrName, (int)m_StatusCode);
				}
				attrName = m_ExportXmlInOldFormat ? "ErrorString" : "Message" ;
				writer.WriteAttr(attrName, m_DebugMsg);
				writer.WriteAttr("xmlns", "http://egdvendor.example/EGD");

				if(extendedErrorCode)
					writer.WriteComment("Extended code = " + m_StatusCode);

				if(m_MsgParameters != null)
				{
					string			elementName = m_ExportXmlInOldFormat ? "EGDErrorParameter" : "EGDStatusParameter";

					for(int i=0; i<m_MsgParameters.Length; ++i)
					{
						string			parameter = m_MsgParameters[i];
						// A null last parameter is dropped, and earlier nulls are written as empty
						// values. For example, {"a", null, null} writes "a" and then "".
						if(parameter == null)
						{
							if(i == m_MsgParameters.Length-1)
								break;
							else
								parameter = string.Empty;
						}
						writer.WriteStartElement(elementName);
						writer.WriteAttr("Value", parameter);
						writer.WriteEndElement();
						if(m_MsgParameterComments != null && m_MsgParameterComments.Length > i && m_MsgParameterComments[i] != null)
							writer.WriteComment(m_MsgParameterComments[i]);
					}
				}

				// Extension elements from the base class are written last, after all parameters.
				ExportXmlElements(writer);
			}
		public		bool				ParseXml(string xmlContent)
			{
				// A temporary object is used so that a failed parse leaves this instance
				// untouched. It starts with code 2000, a value that ExportXml would write as 0
				// with an extended-code comment.
				ConfigStatus			xmlDocOwner = new ConfigStatus((EgdCfgClientLibrary.ConfigStatusCode)2000);
				System.IO.StringReader	strRdr = null;
				IXmlTextReaderEx		reader = null;
				try
				{
					if(xmlContent == null)
						return false;
					strRdr = new System.IO.StringReader(xmlContent);
					reader = new QuataTro.Util.XmlTextReader(strRdr);
					reader.UnrecognizedElementIsError = false;
					XmlDocReader		docReader = new XmlDocReader();
					docReader.Read(reader, xmlDocOwner);
				}
				catch(Exception e)
				{
					CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error parsing xml for EGDConfig.ConfigStatus: " + e);
					return false;
				}
				finally
				{
					if(reader != null)
						reader.Close();
					if(strRdr != null)
						strRdr.Close();
				}
				// Copy would overwrite the HTTP status with the parsed one, so the caller's value
				// is saved and put back.
				int					oldHttpCode = this.HttpStatusCode;
				this.Copy(xmlDocOwner);
				this.HttpStatusCode = oldHttpCode;
				return true;
			}
		public		string				ToXml()
			{
				string				xml = XmlDocWriter.WriteToString(this);
				return xml;
			}
		public		override string		ToString()
			{
				// The HTTP part is appended only when an explicit HTTP status was set, shown as
				// the HttpStatusCode enum name.
				if(this.m_HttpStatusCode == 0)
					return  this.ErrorCode + " " + DebugMsg;
				else
					return  this.ErrorCode + " " + DebugMsg + " HTTP:" + (HttpStatusCode)m_HttpStatusCode;
			}
	}
}
