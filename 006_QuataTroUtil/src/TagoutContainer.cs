using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using EvletroUtils;
using System.Xml;

namespace QuataTro.Util
{
	/// <summary>
	/// TagoutContainer Class
	/// Defines what an outagecode .xml should look like.
	/// When an editor loads the tagout XML data, this container will be filled with data.
	/// Supports dynamic serialization.
	/// </summary>
	public class TagoutContainer : QuataTro.Automation.IXmlSerialize, QuataTro.Automation.IXmlSerializable
	{
		public const string XmlElementName = "TagoutInfo";

		private Boolean m_AltLanguage;
		private TagoutList m_Tagouts;

		//invariant elements (apply to all tagouts in the container)
		private string m_FullyQualifiedTagoutDeviceVariable;
		private string m_FullyQualifiedTagoutStatusVariable;
		private string m_FullyQualifiedLockRequestVariable;
		private string m_FullyQualifiedUnLockRequestVariable;
		private string m_LockValue;
		private string m_UnLockValue;

		//temp UniqueID and filename (don't serialize)
		private string m_UniqueID;
		private string m_InternalFileName;
		private string m_Alias;

		/// <summary>
		/// Standard Instructor.  Initializes defaults
		/// </summary>
		public TagoutContainer() 
		{
			Init();
		}

		public static string RelativeTagPath
		{
			get { return(@"Tagouts"); }
		}

		/// <summary>
		/// Sets all default values
		/// </summary>
		public void Init()
		{
			m_Tagouts = new TagoutList();
			m_Tagouts.AllowRemove = true;
			m_Tagouts.AllowNew = false;
			m_Tagouts.AllowEdit = true;

			m_FullyQualifiedTagoutDeviceVariable = "";
			m_FullyQualifiedTagoutStatusVariable = "";
			m_FullyQualifiedLockRequestVariable = "";
			m_FullyQualifiedUnLockRequestVariable = "";
			m_Alias = "";

			// Lock and unlock values default to "1" and "0" until the XML overrides them.
			m_LockValue = "1";
			m_UnLockValue = "0";

			m_AltLanguage = false;

			m_UniqueID = "";
			m_InternalFileName = "";
		}

		/// <summary>
		/// Set and Return Unique ID
		/// </summary>
		public string UniqueID
		{
			get { return(m_UniqueID); }
			set { m_UniqueID = value; }
		}

		/// <summary>
		/// Deal with Collection stuff
		/// </summary>
		public TagoutList TagOuts
		{
			get { return m_Tagouts; }
			set { m_Tagouts = value; }
		}

		/// <summary>
		/// Call this after TagOuts is replaced so that each tagout points back to this container.
		/// </summary>
		public void UpdateParent()
		{
			foreach(TagoutInfo ti in TagOuts)
			{
				ti.Parent = this;
			}
		}

		public void UpdateAlias()
		{
			foreach(TagoutInfo ti in TagOuts)
			{
				ti.Alias = m_Alias;
			}
		}

		#region Tagout Container Get/Sets

		public string Alias
		{
			get { return(m_Alias); }
			set { m_Alias = value; }
		}

		public string FullyQualifiedTagoutDeviceVariable
		{
			get { return(m_FullyQualifiedTagoutDeviceVariable); }
			set { m_FullyQualifiedTagoutDeviceVariable = value; }
		}

		public string FullyQualifiedTagoutStatusVariable
		{
			get { return(m_FullyQualifiedTagoutStatusVariable); }
			// Clearing the cached name makes FileName rebuild it from the new status variable.
			set { m_FullyQualifiedTagoutStatusVariable = value; m_InternalFileName = "";}
		}

		public string FullyQualifiedLockRequestVariable
		{
			get { return(m_FullyQualifiedLockRequestVariable); }
			set { m_FullyQualifiedLockRequestVariable = value; }
		}

		public string FullyQualifiedUnLockRequestVariable
		{
			get { return(m_FullyQualifiedUnLockRequestVariable); }
			set { m_FullyQualifiedUnLockRequestVariable = value; }
		}

		public string LockValue
		{
			get { return(m_LockValue); }
			set { m_LockValue = value; }
		}

		public string UnLockValue
		{
			get { return(m_UnLockValue); }
			set { m_UnLockValue = value; }
		}

		public string VariableName
		{
			get 
			{
				// The name is split at the first dot only, so "Pump1.Status.Run" gives
				// VariableName "Status.Run". With no dot, both VariableName and DeviceName are
				// empty.
				int i = m_FullyQualifiedTagoutStatusVariable.IndexOf('.');
				if(i > -1)
				{
					return(m_FullyQualifiedTagoutStatusVariable.Substring( i + 1 ));
				}
				return("");
			}
		}

		public string DeviceName
		{
			get
			{
				// This is the text before the first dot, so "Pump1.Status.Run" gives "Pump1".
				int i = m_FullyQualifiedTagoutStatusVariable.IndexOf('.');
				if(i > -1)
				{
					return(m_FullyQualifiedTagoutStatusVariable.Substring( 0, i));
				}
				return("");
			}
		}

		public bool AlternateLanguage
		{
			get { return(m_AltLanguage); }
			set { m_AltLanguage = value; }
		}

		/// <summary>
		/// Derives the file name from the status variable and caches it until that variable is set
		/// again. For example, "Pump1.Status" has no invalid characters and becomes
		/// "Pump1.Status.XML". "Pump1/Status" becomes "Pump1_Status" followed by the decimal CRC32
		/// of the original UTF-8 text and ".XML". The CRC keeps names apart that would otherwise
		/// collide after replacement, such as "A/B" and "A:B".
		/// </summary>
		public string FileName
		{
			get 
			{
				// An empty status variable gives "Error.XML", which is never cached, so every such
				// container maps to the same file.
				if(string.IsNullOrEmpty(m_FullyQualifiedTagoutStatusVariable))
				{
					return("Error.XML");
				}

				if(!string.IsNullOrEmpty(m_InternalFileName))
				{
					return(m_InternalFileName);
				}
				else
				{
					bool CorrectFile = false;
					char[] invalidChars = new char[] {'\\', '/', ':', '*', '?', '"', '<', '>', '|'};
					StringBuilder FileName = new StringBuilder(m_FullyQualifiedTagoutStatusVariable);

					UInt32 crcstring = CRC.CalcCrc32(Encoding.UTF8.GetBytes(m_FullyQualifiedTagoutStatusVariable));

					foreach(char c in m_FullyQualifiedTagoutStatusVariable)
					{
						foreach(char c1 in invalidChars)
						{
							if(c == c1)
							{
								// Replace swaps every occurrence at once, so a character that
								// repeats is replaced again with no effect.
								FileName.Replace(c, '_');
								CorrectFile = true;
							}
						}
					}

					if(CorrectFile)
					{
						FileName.Append(crcstring.ToString() + ".XML");
					}
					else
					{
						FileName.Append(".XML");
					}
	
					m_InternalFileName = FileName.ToString();
					return (m_InternalFileName); 
				}
			}
		}

		#endregion

		#region Functionality

		/// <summary>
		/// With containeronly set, the copy has the same settings but an empty tagout list.
		/// Otherwise each tagout is copied and re-parented to the copy, so the copy does not share
		/// tagouts with the original.
		/// </summary>
		public TagoutContainer Clone(bool containeronly)
		{
			TagoutContainer NewTagoutContainer = new TagoutContainer();

			NewTagoutContainer.AlternateLanguage = m_AltLanguage;
			NewTagoutContainer.TagOuts = new TagoutList();

			//invariant elements (apply to all tagouts in the container)
			NewTagoutContainer.FullyQualifiedTagoutDeviceVariable = m_FullyQualifiedTagoutDeviceVariable;
			NewTagoutContainer.FullyQualifiedTagoutStatusVariable = m_FullyQualifiedTagoutStatusVariable;
			NewTagoutContainer.m_FullyQualifiedLockRequestVariable = m_FullyQualifiedLockRequestVariable;
			NewTagoutContainer.m_FullyQualifiedUnLockRequestVariable = m_FullyQualifiedUnLockRequestVariable;
			NewTagoutContainer.m_LockValue = m_LockValue;
			NewTagoutContainer.UnLockValue = m_UnLockValue;
			NewTagoutContainer.TagOuts.AllowRemove = true;
			NewTagoutContainer.TagOuts.AllowNew = false;
			NewTagoutContainer.TagOuts.AllowEdit = true;
			NewTagoutContainer.UniqueID = m_UniqueID;
			NewTagoutContainer.Alias = m_Alias;

			//clone what's in m_Tagouts
			if(!containeronly)
			{
				TagoutInfo ti;
				foreach(TagoutInfo t in m_Tagouts)
				{
					ti = new TagoutInfo(NewTagoutContainer, t);

					ti.Parent = NewTagoutContainer;

					NewTagoutContainer.TagOuts.Add(ti);
				}
			}
			
			return( NewTagoutContainer );
		}

		/// <summary>
		/// Returns true if the TagoutItem exists in the list
		/// based on the Unique ID in the TagoutItem
		/// </summary>
		private Boolean Matches(TagoutInfo ti)
		{
			// Matching relies on TagoutInfo.Equals.
			foreach(TagoutInfo t in TagOuts)
			{
				if( t.Equals(ti) )
				{
					return(true);
				}
			}
			return(false);
		}

		/// <summary>
		/// String settings compare without regard to case. UniqueID is not compared. Tagouts are
		/// matched regardless of order. con must not be null.
		/// </summary>
		public bool Equals(TagoutContainer con)
		{
			if(con.AlternateLanguage != m_AltLanguage)
			{
				return(false);
			}

			if(!con.m_FullyQualifiedTagoutDeviceVariable.Equals(m_FullyQualifiedTagoutDeviceVariable, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			if(!con.m_FullyQualifiedTagoutStatusVariable.Equals(m_FullyQualifiedTagoutStatusVariable, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			if(!con.m_FullyQualifiedLockRequestVariable.Equals(m_FullyQualifiedLockRequestVariable, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			if(!con.m_FullyQualifiedUnLockRequestVariable.Equals(m_FullyQualifiedUnLockRequestVariable, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			if(!con.m_LockValue.Equals(m_LockValue, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			if(!con.m_UnLockValue.Equals(m_UnLockValue, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			if(!con.m_Alias.Equals(m_Alias, StringComparison.InvariantCultureIgnoreCase))
			{
				return(false);
			}

			//early exit: compare number of items in lists (see if we've added/removed anything)
			if(TagOuts.Count != con.TagOuts.Count)
			{
				return(false);
			}

			//thorough exit: if any tagout in this list doesn't match the other's, return false
			foreach(TagoutInfo t in con.TagOuts)
			{
				if(!Matches(t)) 
				{
					return(false);
				}
			}

			return(true);
		}

		#endregion

		#region Xml Methods

		public void InitFromXMLString(string xmlData)
		{
			XmlTextReader reader = null;
			System.IO.StringReader sr = null;
			XmlDocReader docreader = null;

			// Resetting first means attributes absent from the XML keep their defaults, and
			// tagouts from an earlier load are not kept.
			Init();

			try
			{
				sr = new System.IO.StringReader(xmlData);
				reader = new XmlTextReader(sr);
				docreader = new XmlDocReader();
				// Unknown elements are skipped rather than failing the load.
				reader.UnrecognizedElementIsError = false;

				docreader.Read(reader, this);
			}
			finally
			{
				// Finished with the reader so close it.
				if (reader != null)
				{
					reader.Close();
				}
				if(sr != null)
				{
					sr.Close();
				}
			}

			// Always allow removal while parsing Xml.
			TagOuts.AllowRemove = true;
			TagOuts.AllowNew = false;
			TagOuts.AllowEdit = true;
		}//end void InitFromXmlData()


		public string WriteToXMLString()
		{
			string xmldata = XmlDocWriter.WriteToString(this, Encoding.UTF8);
			return(xmldata);
		}

		public virtual void Save(string filepath)
		{
			//get the path so we can check if it exists..
			string FilePath = System.IO.Path.GetDirectoryName(filepath);

			//see if we can load the directory..first register a new directory
			System.IO.DirectoryInfo DirInfo = new System.IO.DirectoryInfo(FilePath);

			// Writing fails if the target directory does not exist, so it is created first.
			if(!DirInfo.Exists)
			{
				//create the directory if it doesn't exist
				DirInfo.Create();
			}

			// The FileName property is appended only when the argument is an existing directory.
			if(System.IO.Directory.Exists(filepath))
			{
				//only directory was passed in..append file name
				string NewFilePath = System.IO.Path.Combine(filepath, FileName);

				XmlDocWriter.WriteToFile(this, NewFilePath, XmlOptions.None);
			}
			else
			{
				XmlDocWriter.WriteToFile(this, filepath, XmlOptions.None);
			}
		}

		private void DeleteFile(string fullpathandfile)
		{
			try
			{
				System.IO.File.Delete(fullpathandfile);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Unlike InitFromXMLString, this does not call Init first. Read errors are shown in a
		/// message box, not thrown. A missing directory or file loads nothing and reports nothing.
		/// </summary>
		public virtual void Open(string path)
		{
			//get the path so we can check if it exists..
			string FilePath = System.IO.Path.GetDirectoryName(path);

			//see if we can load the directory..first register a new directory
			if(System.IO.Directory.Exists(FilePath))
			{
				if(System.IO.Directory.Exists(path))
				{
					//if this is true, they are only sending in a directory path..need to add filename
					string NewFilePath = System.IO.Path.Combine(path, FileName);

					if(System.IO.File.Exists(NewFilePath))
					{
						try
						{
							XmlDocReader.ReadFile(NewFilePath, null, this);
						}
						catch(Exception ex)
						{
							string errmsg = ex.Message + "\n\nTagout XML Read Error";
							MessageBox.Show(errmsg, "Tagouts", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
				else
				{
					//this could be either a valid filename or a invalid one that doesn't exist..
					if(System.IO.File.Exists(path))
					{
						try
						{
							XmlDocReader.ReadFile(path, null, this);
						}
						catch(Exception ex)
						{
							string errmsg = ex.Message + "\n\nTagout XML Read Error";
							MessageBox.Show(errmsg, "Tagouts", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
		}
		#endregion

		#region IXmlSerializable Members

		public void ImportXmlAttributes(QuataTro.Automation.IXmlTextReaderEx reader)
		{
			//invariant elements (apply to all tagouts in the container)
			if(reader.HasAttribute("DeviceVariable"))
			{
				m_FullyQualifiedTagoutDeviceVariable = reader.AttrToString();
			}

			if(reader.HasAttribute("StatusVariable"))
			{
				m_FullyQualifiedTagoutStatusVariable = reader.AttrToString();
			}

			if(reader.HasAttribute("LockRequestVariable"))
			{
				m_FullyQualifiedLockRequestVariable = reader.AttrToString();
			}

			if(reader.HasAttribute("UnlockRequestVariable"))
			{
				m_FullyQualifiedUnLockRequestVariable = reader.AttrToString();
			}

			if(reader.HasAttribute("LockValue"))
			{
				m_LockValue = reader.AttrToString();
			}

			if(reader.HasAttribute("UnlockValue"))
			{
				m_UnLockValue = reader.AttrToString();
			}

			// The ActiveUser attribute carries UniqueID. Its name must match the one written in
			// ExportXmlAttributes.
			if(reader.HasAttribute("ActiveUser"))
			{
				m_UniqueID = reader.AttrToString();
			}

			if(reader.HasAttribute("Alias"))
			{
				m_Alias = reader.AttrToString("Alias");
			}
		}

		public bool ImportXmlElement(QuataTro.Automation.IXmlTextReaderEx reader)
		{
			// Only TagoutInfo children are claimed. Returning false leaves any other element to
			// the reader.
			if(reader.Name == XmlElementName)
			{
				TagoutInfo ti = new TagoutInfo(this);
				reader.Import(ti);
				m_Tagouts.Add(ti);
				return(true);
			}
			else
			{
				//no match..
				return(false);
			}
		}

		public void ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
		{
			// These attribute names, including the lower-case "l" in Unlock, must stay identical
			// to those read in ImportXmlAttributes.
			writer.WriteAttr("DeviceVariable", m_FullyQualifiedTagoutDeviceVariable);
			writer.WriteAttr("StatusVariable", m_FullyQualifiedTagoutStatusVariable);
			writer.WriteAttr("LockRequestVariable", m_FullyQualifiedLockRequestVariable);
			writer.WriteAttr("UnlockRequestVariable", m_FullyQualifiedUnLockRequestVariable);
			writer.WriteAttr("LockValue", m_LockValue);
			writer.WriteAttr("UnlockValue", m_UnLockValue);
			writer.WriteAttr("ActiveUser", m_UniqueID);
			writer.WriteAttr("Alias", m_Alias);
		}

		public void ExportXmlElements(QuataTro.Automation.IXmlTextWriterEx writer)
		{
			foreach(TagoutInfo ti in m_Tagouts)
			{
				writer.Export(ti, XmlElementName);
			}
        }

        #endregion
    }
}
