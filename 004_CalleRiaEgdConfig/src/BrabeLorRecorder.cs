/*
 * Stores a recorder class's settings and its named variables, and converts both to and from XML.
 * ImportXml reads attributes before child elements; each "Var" child becomes a
 * BrabeLorRecorderVariable added by name. The live-variable source takes a module full name such
 * as "IOPK-21", splits it at dashes into pack name, producer ID and a diagnostic variable path,
 * and hands its stored Token back as the live address.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using CalleRia.EgdConfig;
using QuataTro.Automation;
using System.Net;

namespace CalleRia.EgdConfig
{
	#region [ BrabeLorRecorderClass                                                          ]

	/// <summary>
	/// Represents a FastSoe Recorder Class configuration
	/// </summary>
	/// 
	public class BrabeLorRecorderClass : IXmlAble
	{
		public const string XmlElementName = "Class";

		private string                        m_Name;
		private string                        m_DeviceVersion;
		/// <summary>
		/// Keyed by variable name; the first variable added under a name is kept.
		/// </summary>
		private IDictionary                   m_RecorderVariables;
		private RecorderCollectionTypes       m_Type;
		private bool                          m_HasRouter;
		private bool                          m_Pack;
		private string                        m_PackName;
		private string						  m_PackDeviceName;
		private bool						  m_RearmBuffer;

		public BrabeLorRecorderClass( 
			string name )
		{
			m_Name                 = name;
			m_RecorderVariables    = new System.Collections.Specialized.HybridDictionary();
			m_HasRouter            = false;
			m_Pack                 = false;
			m_RearmBuffer		   = false;
		}

		public string Name
		{
			get 
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		public RecorderCollectionTypes Type
		{
			get 
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
			}
		}
		public string DeviceVersion
		{
			get 
			{
				return m_DeviceVersion;
			}
			set
			{
				m_DeviceVersion = value;
			}
		}
		public bool HasRouter
		{
			get 
			{
				return m_HasRouter;
			}
			set
			{
				m_HasRouter = value;
			}
		}


		public bool Pack
		{
			get 
			{
				return m_Pack;
			}
			set
			{
				m_Pack = value;
			}
		}
		public string PackName
		{
			get 
			{
				return m_PackName;
			}
			set
			{
				m_PackName = value;
			}
		}
		public string PackDeviceName
		{
			get 
			{
				return m_PackDeviceName;
			}
			set
			{
				m_PackDeviceName = value;
			}
		}

		public bool RearmBuffer
		{
			get 
			{
				return m_RearmBuffer;
			}
			set
			{
				m_RearmBuffer = value;
			}
		}

		
		/// <summary>
		/// Returns a new array on each call, filled from the dictionary's values in its enumeration
		/// order.
		/// </summary>
		public BrabeLorRecorderVariable[] Variables
		{
			get
			{
				BrabeLorRecorderVariable[] vars = new BrabeLorRecorderVariable[m_RecorderVariables.Count];
				m_RecorderVariables.Values.CopyTo( vars, 0 );
				return vars;
			}
		}

		/// <summary>
		/// Returns the argument even when a variable with that name already exists and the argument
		/// was not stored.
		/// </summary>
		public BrabeLorRecorderVariable AddVariable(
			BrabeLorRecorderVariable variable )
		{
			if ( m_RecorderVariables.Contains( variable.Name ) == false )
			{
				m_RecorderVariables.Add( variable.Name, variable );                
			}
			return variable;
		}


		/// <summary>
		/// Unlike the other overload, returns null when the name already exists.
		/// </summary>
		public BrabeLorRecorderVariable AddVariable(
			string name )
		{
			if ( m_RecorderVariables.Contains( name ) == false )
			{
				BrabeLorRecorderVariable variable = new BrabeLorRecorderVariable( name );
				m_RecorderVariables.Add( variable.Name, variable );                
                return variable;
            }
            return null;
		}

		#region [ IXmlAble Members                                                     ]

		/// <summary>
		/// Reads every child: "Var" elements are imported and added, so a duplicate name is
		/// dropped, and any other element is skipped.
		/// </summary>
		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			for( string elementName = reader.FirstChild();
				elementName != null;
				elementName = reader.NextChild() )
			{
				if (elementName == BrabeLorRecorderVariable.XmlElementName )
				{
					BrabeLorRecorderVariable variable = new BrabeLorRecorderVariable();
					variable.ImportXml( reader );
					this.AddVariable( variable );
				}
				else
				{
					reader.SkipUnrecognizedElement();
				}
			}

			return true;
		}

		/// <summary>
		/// ClassName, Type and DeviceVersion are always written. The flags are written only when
		/// true, and PackName and PackDeviceName only when Pack is set. Flags left out are read
		/// back as false, which is their value after construction.
		/// </summary>
		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr( "ClassName"       , Name );
			writer.WriteAttr( "Type"            , Type );
			writer.WriteAttr( "DeviceVersion"   , DeviceVersion );
			if ( HasRouter )
			{
				writer.WriteAttr( "HasRouter"       , HasRouter );
			}
			if ( Pack )
			{
				writer.WriteAttr( "Pack"            , Pack );
				writer.WriteAttr( "PackName"        , PackName );
				if( !string.IsNullOrEmpty( PackDeviceName ) )
				{
					writer.WriteAttr( "PackDeviceName"        , PackDeviceName );
				}
			}
			if ( RearmBuffer )
			{
				writer.WriteAttr( "RearmBuffer"        , RearmBuffer );
			}
		}

		/// <summary>
		/// A missing attribute leaves its property unchanged. A Type value that AttrToObj returns
		/// as null also keeps the current Type.
		/// </summary>
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			if (reader.HasAttribute( "ClassName" ))
			{
				this.Name           = reader.AttrToString();
			}
			if (reader.HasAttribute( "Type" ))
			{
				object obj = reader.AttrToObj( "Type", typeof(RecorderCollectionTypes) );
				if ( obj != null )
				{
					this.Type           = (RecorderCollectionTypes)obj;
				}
			}
			if (reader.HasAttribute( "DeviceVersion" ))
			{
				this.DeviceVersion  = reader.AttrToString();
			}
			if (reader.HasAttribute( "HasRouter" ))
			{
				this.HasRouter      = reader.AttrToBoolean();
			}			
			if (reader.HasAttribute( "Pack" ))
			{
				this.Pack           = reader.AttrToBoolean();
			}
			if (reader.HasAttribute( "PackName" ))
			{
				this.PackName       = reader.AttrToString();
			}
			if (reader.HasAttribute( "PackDeviceName" ))
			{
				this.PackDeviceName       = reader.AttrToString();
			}
			if (reader.HasAttribute( "RearmBuffer" ))
			{
				this.RearmBuffer    = reader.AttrToBoolean();
			}
		}

		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
			foreach( BrabeLorRecorderVariable var in Variables )
			{
				writer.Export( var, BrabeLorRecorderVariable.XmlElementName );
			}
		}

		#endregion

		#region	[ IXmlSerialize members                             ]
		/// <summary>
		/// Attributes are read before child elements.
		/// </summary>
		public object ImportXml (IXmlTextReaderEx reader)
		{
			ImportXmlAttributes( reader );
			ImportXmlElement( reader );

			return this;
		}

		public void ExportXml(IXmlTextWriterEx writer)
		{
			ExportXmlAttributes( writer );
			ExportXmlElements( writer );
		}
		#endregion

	}

	#endregion

	#region [ BrabeLorRecorderVariable                                             ]

	/// <summary>
	/// A recorder variable identified only by its name, with no child elements.
	/// </summary>
	public class BrabeLorRecorderVariable : IXmlAble
	{
		public  const string XmlElementName = "Var";
		private string m_Name;

		public BrabeLorRecorderVariable()
		{
		}

		/// <param name="name">The name of the recorder variable</param>
		public BrabeLorRecorderVariable( string name )
		{
            m_Name = name;
		}

		public string Name 
		{ 
			get
			{
				return m_Name;
			}
		}

		#region [ IXmlAble Members                                                     ]

		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return true;
		}

		/// <summary>
		/// Reads Name whether or not the attribute is present.
		/// </summary>
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			m_Name = reader.AttrToString( "Name" );

		}

		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr( "Name"  , Name );
		}

		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}

		#endregion

		#region	[ IXmlSerialize members                             ]
		public object ImportXml (IXmlTextReaderEx reader)
		{
			ImportXmlAttributes( reader );
			ImportXmlElement( reader );
            
			return this;
		}

		public void ExportXml(IXmlTextWriterEx writer)
		{
			ExportXmlAttributes( writer );
			ExportXmlElements( writer );
		}
		#endregion

	};

	/// <summary>
	/// Live diagnostic variable for one pack of a module, identified by the module full name, the
	/// pack number and the pack's IP address.
	/// </summary>
	public class BrabeLorDiagnosticModuleLiveVariableSource : IDiagnosticModuleInfoLiveVar
  {
	  private string    m_FullName;
    private int pack_number;
    private ulong m_Token;
    private IPAddress m_IpAddress;
    #region IDiagnosticModuleInfoLiveVar Members

    /// <summary>
    /// The parameterized constructor
    /// </summary>
    /// <param name="fullName">The name of the variable</param>
    /// <param name="packNumber">The number of the pack</param>
    /// <param name="packIpAddress">the IP address</param>
    public BrabeLorDiagnosticModuleLiveVariableSource(string fullName
      , int packNumber, System.Net.IPAddress packIpAddress)
    {
      m_FullName = fullName;
      pack_number = packNumber;
      m_IpAddress = packIpAddress;
    }

    public string FullName
    {
      get
      {
        return m_FullName;
      }
    }

    /// <summary>
    /// Gets the Pack name of the variable
    /// </summary>
    public string PackName
    {
      // Text before the last dash, so "IOPK-21" gives "IOPK". Returns null when the full name is
      // null, has no dash, or starts with its only dash.
      get
      {
        if (m_FullName != null)
        {
          int index = m_FullName.LastIndexOf('-');
          if(index > 0)
            return m_FullName.Substring(0, index);
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the IP of the pack the variable belongs to
    /// </summary>
    public System.Net.IPAddress IpAddress
    {
      get
      {
        return m_IpAddress;   
      }
    }

    /// <summary>
    /// Gets the string id of the Pack the variable belongs to
    /// </summary>
    public string ProducerIdStr
    {
      // Text after the last dash, so "IOPK-21" gives "21"; a trailing dash gives an empty string.
      get 
      {
        if (m_FullName != null)
        {
          int index = m_FullName.LastIndexOf('-');
          if (index > 0 && index < m_FullName.Length)
          {
            return m_FullName.Substring(index+1);
          }
        }
        return null;
      }
    }


    /// <summary>
    /// Gets the pack Id of the device/pack the variable belongs to
    /// </summary>
    public uint ProducerId
    {
      // Any text that fails UInt32.Parse, including an empty string or a value above the uint
      // range, gives 0.
      get 
      {
        string idstr = ProducerIdStr;
        if (idstr != null)
        {
          try
          {
            uint producerId = UInt32.Parse(idstr);
            return producerId;
          }
          catch
          {
          }
        }
        return 0;
      }
    }

    /// <summary>
    /// Uses the text before the first dash, plus "_R" for pack 1, "_S" for pack 2 and "_T" for any
    /// other number. For example "IOPK-21" with pack 2 gives "DistributedIO.IOPK-21.L3DIAG_IOPK_S".
    /// </summary>
    public string Name
    {
      get 
      {
        string varname = m_FullName.Substring(0, m_FullName.IndexOf('-'));
        if (pack_number == 1)
        {
          varname += "_R";
        }
        else if (pack_number == 2)
        {
          varname += "_S";
        }
        else
        {
          varname += "_T";
        }

        return "DistributedIO." + m_FullName + ".L3DIAG_" + varname;
      }
    }

    public ulong Token
    {
      get { return m_Token; }
      set { m_Token = value; }
    }

    #endregion

    #region ILiveVariableSource Members

    /// <summary>
    /// Always succeeds, reporting a read-only BOOL scalar (array length 0) whose address is the
    /// current Token; the list type does not change the result.
    /// </summary>
    public bool GetLiveAddress(SdiDamListType listType, out DataType dataType, out int arrayLen, out bool readOnly, out object address)
    {
      dataType = DataType.BOOL;
      arrayLen = 0;
      readOnly = true;
      address = m_Token;
      return true;
    }

    #endregion
  }

	#endregion
}
