/*
 * Holds configuration data for diagnostic modules and their I/O points, and reads and writes
 * module data as XML attributes and child elements. I/O points are grouped per module in a
 * string-keyed table, where repeated offsets merge their names instead of adding entries. A
 * diagnostic module turns its comma-separated host names into one IoPackInfo per channel, numbered
 * from 1. That channel table is built either by the full constructor or at the end of
 * ImportXmlAttributes, and GetPackInfo reads from it. Connected-variable pairs come from the
 * constructor, AddConnectedVar or ImportXmlElement, and are written back by ExportXmlElements.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using QuataTro.Automation;
using System.Linq;

namespace CalleRia.EgdConfig
{
  /// <summary>
  /// One named I/O point at a byte and bit offset, optionally inside a sub-unit; only the name can
  /// change after construction, which lets AddPointInfo merge duplicates into the stored instance.
  /// </summary>
  public class BrabeLorIoPointInfo
  {
    private int     m_ByteOffset;
    private int     m_BitOffset;
    private string  m_PointName   = "";
    /// <summary>
    /// Stays empty when the three-argument constructor is used, so AddPointInfo and GetPointInfo
    /// key the point without a sub-unit prefix.
    /// </summary>
    private string m_subUnit = string.Empty;

    public BrabeLorIoPointInfo(string pointName, int byteOffset, int bitOffset)
    {
      m_PointName   = pointName;
      m_ByteOffset  = byteOffset;
      m_BitOffset   = bitOffset;
    }

    public BrabeLorIoPointInfo( string pointName, int byteOffset, int bitOffset , string subUnit )
    {
      m_PointName = pointName;
      m_ByteOffset = byteOffset;
      m_BitOffset = bitOffset;
      m_subUnit = subUnit;
    }

    public string PointName
    {
      get
      {
        return m_PointName;
      }
      set
      {
        m_PointName = value;
      }
    }

    public int ByteOffset
    {
      get 
      {
        return m_ByteOffset; 
      }
    }
    public int BitOffset
    {
      get 
      { 
        return m_BitOffset; 
      }
    }

    public string SubUnit
    {
      get
      {
        return m_subUnit;
      }
    }
  }

  /// <summary>
  /// Collects the I/O points of one module type and version, with at most one stored point per
  /// offset key.
  /// </summary>
  public class BrabeLorIoModulePointInfo
  {
    private string m_ModuleType;
    private string m_Version;
    /// <summary>
    /// Keys are "byte_bit", or "subUnit_byte_bit" when a sub-unit is set; for example byte 4, bit 2
    /// gives "4_2", and with sub-unit "A" it gives "A_4_2".
    /// </summary>
    private HybridDictionary m_IoPointInfos;

    public BrabeLorIoModulePointInfo(string moduleShortName, string version)
    {
      m_ModuleType = moduleShortName;
      m_Version = version;
      m_IoPointInfos = new HybridDictionary();
    }

    public string ModuleType
    {
      get { return m_ModuleType; }
    }

    public string Version
    {
      get { return m_Version; }
    }

    /// <summary>
    /// Null points are ignored. Points whose first seven characters read "NOTUSED" in any letter
    /// case are also ignored, so "NotUsed_3" is dropped but "NOTUSE" (six characters) is kept.
    /// </summary>
    public void AddPointInfo(BrabeLorIoPointInfo pointInfo)
    {
      if (pointInfo != null)
      {
        if (pointInfo.PointName.Length >= 7 && pointInfo.PointName.Substring(0, 7).ToUpper() == "NOTUSED")
        {
          return;
        }
      }
      else
      {
        return;
      }

      // Builds the key exactly as GetPointInfo does, so a point added here can be found there with
      // the same sub-unit and offsets.
      string pointInfoKey = (pointInfo.ByteOffset).ToString() + "_" + pointInfo.BitOffset.ToString();
      if (!string.IsNullOrEmpty(pointInfo.SubUnit))
      {
        pointInfoKey = pointInfo.SubUnit + "_" + pointInfo.ByteOffset.ToString() + "_" + pointInfo.BitOffset.ToString();
      }

      if (!m_IoPointInfos.Contains(pointInfoKey))
      {
        m_IoPointInfos.Add(pointInfoKey, pointInfo);
      }
      else
      {
        // A second point at an occupied key is not stored; instead its name is appended to the
        // stored one with a slash, so "PUMP1" then "PUMP2" gives "PUMP1/PUMP2". A repeated
        // identical name changes nothing.
        if (((BrabeLorIoPointInfo)m_IoPointInfos[pointInfoKey]).PointName != pointInfo.PointName)
        {
          ((BrabeLorIoPointInfo)m_IoPointInfos[pointInfoKey]).PointName =
            new System.Text.StringBuilder(((BrabeLorIoPointInfo)m_IoPointInfos[pointInfoKey]).PointName
              + "/" + pointInfo.PointName).ToString();
        }
      }
    }

    public System.Collections.ICollection PointInfos
    {
      get
      {
        return m_IoPointInfos.Values;
      }
    }

    /// <summary>
    /// Passes a null sub-unit, so only points added without a sub-unit are found.
    /// </summary>
    public BrabeLorIoPointInfo GetPointInfo(int byteOffset, int bitOffset)
    {
      return GetPointInfo(null, byteOffset, bitOffset);
    }

    /// <summary>
    /// Null and empty sub-units both select the unprefixed "byte_bit" key. Returns null when no
    /// point was stored at that key.
    /// </summary>
    public BrabeLorIoPointInfo GetPointInfo(string subUnit,int byteOffset, int bitOffset)
    {
      lock (m_IoPointInfos.SyncRoot)
      {
        string pointInfoKey = subUnit + "_" + byteOffset.ToString() + "_" + bitOffset.ToString();
        if (string.IsNullOrEmpty(subUnit))
        {
          pointInfoKey = byteOffset.ToString() + "_" + bitOffset.ToString();
        }
        if (m_IoPointInfos.Contains(pointInfoKey))
        {
          return (BrabeLorIoPointInfo)m_IoPointInfos[pointInfoKey];
        }
        else
        {
          return null;
        }
      }
    }
  }

  /// <summary>
  /// Describes one redundant pack, or one controller, of a producer: its host name, channel number,
  /// redundancy letter and an optional terminal-board connection taken from the host name.
  /// </summary>
  public class IoPackInfo
  {
    private int m_ChannelNumber = 0;
    private int m_ProducerID = 0;
    private string m_Hostname = "";
    private string m_RedundantID = "R";
    private string m_TbConnection = "";

    public IoPackInfo(int producerID, string hostName, int numberOfPacks, int packIndex , bool isSoftingLinkingDevice)
    {
      m_Hostname = hostName;
      m_ProducerID = producerID;
      // For producer IDs of 21 and up, the terminal board connection is the three characters after
      // the first dash in the host name. For example "HOST-ABC9" gives "ABC". If fewer than three
      // characters follow that dash, all of them are used.
      if (producerID >= 21)
      {
        // With no dash, or for a Softing linking device, the connection stays empty, so
        // RedundancyDisplayString leaves out the parenthesised part.
        var indexOfDash = hostName.IndexOf( "-" );
        if ( indexOfDash > -1 && !isSoftingLinkingDevice )
        {
          m_TbConnection = hostName.Substring( indexOfDash + 1 );
          m_TbConnection = m_TbConnection.Substring( 0 , Math.Min( 3 , m_TbConnection.Length ) );
        }
        else
        {
          m_TbConnection = string.Empty;
        }
      }
      else
      {
          m_TbConnection = string.Empty;
      }
      
      // Callers in this document pass 1-based indexes, so the channel number matches the key used
      // in the module's pack table.
      m_ChannelNumber = packIndex;
      
      // Index 1, 2 and 3 map to "R", "S" and "T"; any other index uses its decimal text, so 4
      // gives "4".
      switch (packIndex)
      {
        case 1:
          m_RedundantID = "R";
          break;
        case 2:
          m_RedundantID = "S";
          break;
        case 3:
          m_RedundantID = "T";
          break;
        default:
          m_RedundantID = packIndex.ToString();
          break;
      }
    }

    /// <summary>
    /// For producer 21 and up, the text is "Pack R (ABC)", or "Pack R" with no connection. Below 21
    /// it is "R Controller".
    /// </summary>
    public string RedundancyDisplayString
    {
      get
      {
        if (m_ProducerID >= 21)
        {
          if (!String.IsNullOrEmpty(this.TbConnection))
          {
            return String.Format("Pack {0} ({1})", this.RedundantID, this.TbConnection);
          }
          else
          {
            return String.Format("Pack {0}", this.RedundantID);
          }
        }
        else
        {
          return String.Format("{0} Controller", this.RedundantID);
        }
      }
    }

    public int ChannelNumber
    {
      get { return m_ChannelNumber; }
    }
    public string Hostname
    {
      get { return m_Hostname; }
    }
    public string RedundantID
    {
      get { return m_RedundantID; }
    }

    public string TbConnection
    {
      get { return m_TbConnection; ; }
    }
  }

  /// <summary>
  /// Diagnostic description of one producer device and its I/O packs, built directly or filled from
  /// XML through ImportXmlAttributes and ImportXmlElement.
  /// </summary>
  public class BrabeLorDiagnosticModuleInfo : IXmlSerialize, IDiagnosticModuleInfo
  {
    public const string XmlElementName = "DiagnosticModuleInfo";
    /// <summary>
    /// Default held in m_ProdID until a producer ID is given; ProducerId reports it as 0, while
    /// ProducerIdStr and FullName show it unchanged.
    /// </summary>
    const uint DEFPRODID = 999999;

    protected string m_TypeName;
    protected string m_DisplayFullName = "";
    protected string m_GroupName = "";
    protected string m_Location = "";

    protected bool m_ContainsHSSL;
    protected string m_Version = string.Empty;
    protected uint m_ProdID = DEFPRODID;

    /// <summary>
    /// Host names in channel order: entry 0 belongs to channel 1, entry 1 to channel 2, and so on.
    /// </summary>
    protected string[] m_PackHostNames;
    protected string[] m_PortNames;

    protected IPAddress m_IpAddress;

    protected int m_NumberOfIoPacks = 1;

    private string  m_PDTag = "";

    /// <summary>
    /// Maps the int channel number (1, 2, 3, ...) to its IoPackInfo. The full constructor and
    /// ImportXmlAttributes replace the whole table.
    /// </summary>
    private HybridDictionary  m_PackInfoTableByChannel;

    private string m_DiagnosticHelpFile;
    private bool m_IsSoftingLinkingDevice;
    /// <summary>
    /// Null until connected variables are supplied or first added; readers check for null before
    /// use.
    /// </summary>
    private Dictionary<string, string> m_ConnectedVarInfo;
    private bool _containsHart;

    /// <summary>
    /// Starts with one empty host name and an empty pack table, so GetPackInfo returns null until
    /// ImportXmlAttributes builds the table.
    /// </summary>
    public BrabeLorDiagnosticModuleInfo()
    {
      m_TypeName                    = string.Empty;
      m_PackHostNames               = new string[1];
      m_PackHostNames[0]            = string.Empty;
      m_PackInfoTableByChannel      = new HybridDictionary();
      m_PortNames = new string[0];

      m_ConnectedVarInfo = null;
    }

    public BrabeLorDiagnosticModuleInfo(string packTypeName, uint ProdID, string displayFullName, string groupName, string location, string packHostNames, string portNames, IPAddress ipAddr, int numberOfIoPacks, string version, bool containsHSSL, bool isSoftingLinkingDevice , string pdTag , Dictionary<string, string> connectedVarInfoDictionary,bool containsHart)
    {
      m_TypeName = packTypeName;
      m_DisplayFullName = displayFullName;
      m_GroupName = groupName;
      m_Location = location;
      m_IpAddress = ipAddr;
      m_NumberOfIoPacks = numberOfIoPacks;
      char[] delimit = { ',' };

      //When there are no packs (i.e. DORadio), we set m_PackHostNames to one empty entry.  
      //The idea is to make sure that ioPacks.GetPackInfo(channel) knows that there are no packs.
      if (!String.IsNullOrEmpty(packHostNames) && numberOfIoPacks == 0)
      {
        m_PackHostNames = new string[1];
        m_PackHostNames[0] = packHostNames;
      }
      else
      {
        // The split count caps the number of pieces, and the last piece keeps the rest, so "A,B,C"
        // with two packs gives "A" and "B,C". An empty host string gives no entries.
        m_PackHostNames = packHostNames.Split(delimit, numberOfIoPacks, StringSplitOptions.RemoveEmptyEntries);
      }

      if (portNames != null && portNames != string.Empty)
      {
        m_PortNames = portNames.Split(delimit);
      }
      else
      {
        m_PortNames = new string[0];
      }

      m_ContainsHSSL = containsHSSL;
      m_Version = version;
      m_ProdID = ProdID;
      m_IsSoftingLinkingDevice = isSoftingLinkingDevice;

      m_PDTag = pdTag;

      m_PackInfoTableByChannel = new HybridDictionary();

      int tmpChannel = 1;

      // Creates one pack per host name, not per numberOfIoPacks. With zero packs and a non-empty
      // string, this still adds a single channel-1 pack.
      foreach (string packName in m_PackHostNames)
      {
        IoPackInfo newIoPackInfo = new IoPackInfo((int)ProdID, packName, numberOfIoPacks, tmpChannel++ , this.IsSoftingLinkingDevice );
        m_PackInfoTableByChannel.Add(newIoPackInfo.ChannelNumber, newIoPackInfo);
      }

      m_ConnectedVarInfo = connectedVarInfoDictionary;
      _containsHart = containsHart;
    }

    public string GetConnectedVar(string varKey)
    {
      //VarKeys are VarName + "ConnectedVar"
      if (m_ConnectedVarInfo != null && m_ConnectedVarInfo.Count > 0 && m_ConnectedVarInfo.ContainsKey(varKey))
      {
        return m_ConnectedVarInfo[varKey];
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// The first name stored for a key is kept; later adds with the same key are ignored.
    /// </summary>
    public void AddConnectedVar(string vkey, string varName)
    {
      if (m_ConnectedVarInfo == null)
      {
        m_ConnectedVarInfo = new Dictionary<string, string>();
      }

      if (m_ConnectedVarInfo.ContainsKey(vkey)) return;

      m_ConnectedVarInfo.Add(vkey, varName);
    }

    /// <summary>
    /// Returns null for a channel that has no pack.
    /// </summary>
    public IoPackInfo GetPackInfo( int channelNumber )
    {
      return (IoPackInfo)m_PackInfoTableByChannel[channelNumber];
    }
    /// <summary>
    /// "R", "S" and "T" select channels 1 to 3. Any other value, including null, falls back to
    /// channel 1.
    /// </summary>
    public IoPackInfo GetPackInfo(string redundantID)
    {
      IoPackInfo value = null;

      switch (redundantID)
      {
        case "R":
          {
            value = (IoPackInfo)m_PackInfoTableByChannel[1];
            break;
          }
        case "S":
          {
            value = (IoPackInfo)m_PackInfoTableByChannel[2];
            break;
          }
        case "T":
          {
            value = (IoPackInfo)m_PackInfoTableByChannel[3];
            break;
          }
        default:
          {
            value = (IoPackInfo)m_PackInfoTableByChannel[1];
            break;
          }
      }
      return value;
    }

    public bool ContainsHart
    {
      get { return _containsHart; }
    }

    public bool IsSoftingLinkingDevice
    {
      get { return m_IsSoftingLinkingDevice; }
    }

    public string PDTag
    {
      get { return m_PDTag; }
    }

    public string[] PackHostNames
    {
      get
      {
        return m_PackHostNames;
      }
    }

    public string[] PortNames
    {
      get
      {
        return m_PortNames;
      }
    }

    public string DisplayFullName
    {
      get
      {
        return m_DisplayFullName;
      }
    }

    public string GroupName
    {
      get
      {
        return m_GroupName;
      }
    }

    public string Location
    {
      get
      {
        return m_Location;
      }
    }

    public bool ContainsHSSL
    {
      get
      {
        return m_ContainsHSSL;
      }
    }
    public string Version
    {
      get
      {
        return m_Version;
      }
    }

    /// <summary>
    /// Gets the Deviec's Name
    /// </summary>
    public string Name
    {
      get
      {
        if ((m_TypeName != null) && m_TypeName.Length >= 4)
        {
          int index = m_TypeName.LastIndexOf( '-' );
          if( index > 0 )
            return m_TypeName.Substring( 0, index );
          else
            return m_TypeName;
        }
        return null;
      }
    }
    /// <summary>
    /// Joins the type name and producer ID with a dash, so type "PDIA" with producer 21 gives
    /// "PDIA-21"; ImportXmlAttributes splits this text back apart.
    /// </summary>
    public string FullName
    {
      get
      {
        string strFullName = String.Format("{0}-{1}", m_TypeName, m_ProdID);
        return strFullName;
      }
    }


    public string ProducerIdStr
    {
      get { return m_ProdID.ToString(); }
    }

    /// <summary>
    /// Gets the Id of the producer that this device/pack represents
    /// </summary>
    public uint ProducerId
    {
      get
      {
        if (m_ProdID != DEFPRODID)
        {
          return m_ProdID;
        }
        else
        {
          return 0;
        }
      }
    }

    /// <summary>
    /// Gets and Sets the Producer Ip address
    /// </summary>
    public IPAddress IpAddress
    {
      get
      {
        return m_IpAddress;
      }
      set
      {
        m_IpAddress = value;
      }
    }


    public string DiagnosticHelpFile
    {
      get
      {
        return m_DiagnosticHelpFile;
      }
      set
      {
        m_DiagnosticHelpFile = value;
      }
    }

    #region IXmlAble Members
    /// <summary>
    /// Handles only the "ConnectedVarInfo" element and adds each "VData" child through
    /// AddConnectedVar, so duplicate keys keep their first name. Returns false for every other
    /// element name.
    /// </summary>
    public bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      if(reader.Name == "ConnectedVarInfo")
      {
        for(string varName = reader.FirstChild(); varName != null; varName = reader.NextChild())
        {
          if(reader.Name == "VData")
          {
            string vkey = reader.AttrToString("Key");
            string attrStr = reader.AttrToString("Name");
           
            AddConnectedVar(vkey, attrStr);
          }
        }
        return true;
      }

      return false;

    }

    /// <summary>
    /// Writes the attributes that ImportXmlAttributes reads. Host names are joined with commas.
    /// PortNames and DiagnosticHelpFile are left out when empty, which leaves those fields
    /// unchanged on import.
    /// </summary>
    public void ExportXmlAttributes(IXmlTextWriterEx writer)
    {
      writer.WriteAttr("FullName", this.FullName);
      writer.WriteAttr("ProducerID", this.m_ProdID);
      writer.WriteAttr("Version", m_Version);
      writer.WriteAttr("DisplayFullName", m_DisplayFullName);
      writer.WriteAttr("GroupName", m_GroupName);
      writer.WriteAttr("Location", m_Location);
      writer.WriteAttr("IpAddr", m_IpAddress);
      writer.WriteAttr("NumPacks", m_NumberOfIoPacks);

      if (!string.IsNullOrEmpty(m_DiagnosticHelpFile))
      {
        writer.WriteAttr("DiagnosticHelpFile", m_DiagnosticHelpFile);
      }

      StringBuilder packNames = new StringBuilder();
      for (int i = 0; i < m_PackHostNames.Length; i++)
      {
        if (i > 0) packNames.Append(",");
        packNames.Append(m_PackHostNames[i]);
      }
      writer.WriteAttr("HostNames", packNames.ToString());

      if (m_PortNames != null && m_PortNames.Length > 0)
      {
        StringBuilder portNames = new StringBuilder();
        for (int i = 0; i < m_PortNames.Length; i++)
        {
          if (i > 0)
          {
            portNames.Append(",");
          }
          portNames.Append(m_PortNames[i]);
        }
        writer.WriteAttr("PortNames", portNames.ToString());
      }

      writer.WriteAttr("HSSL", m_ContainsHSSL);
      writer.WriteAttr("IsSoftingLinkingDevice", m_IsSoftingLinkingDevice);
      writer.WriteAttr("PDTag", m_PDTag);
      writer.WriteAttr("ContainsHart", _containsHart);
    }

    /// <summary>
    /// Attributes are looked up by name, so the order of these steps matters, not their order in
    /// the XML. NumPacks must be read before HostNames because it sets the split count, and
    /// ProducerID and IsSoftingLinkingDevice must be read before the pack table is rebuilt.
    /// </summary>
    public void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      //FullName
      //This code mimics the setting of the Name property for a BrabeLorDiagnosticModuleInfo object
      if (reader.HasAttribute("FullName"))
      {
        string sFullName = reader.AttrToString("FullName");
        int iIndexOf = sFullName.IndexOf('-');
        // Keeps the text before the first dash, so "PDIA-21" gives "PDIA"; a type name that itself
        // contains a dash loses everything from that dash on.
        if (iIndexOf > 0 && iIndexOf < sFullName.Length)
        {
          string[] splitStr = sFullName.Split('-');
          m_TypeName = splitStr[0];//first character (upto) '-'
        }
        else
        {
          m_TypeName = sFullName;
        }
      }

      if (reader.HasAttribute("ProducerID"))
      {
        this.m_ProdID = reader.AttrToUInt32("ProducerID");
      }

      if (reader.HasAttribute("DisplayFullName"))
      {
        m_DisplayFullName = reader.AttrToString("DisplayFullName");
      }

      if (reader.HasAttribute("GroupName"))
      {
        m_GroupName = reader.AttrToString("GroupName");
      }

      if (reader.HasAttribute("Location"))
      {
        m_Location = reader.AttrToString("Location");
      }

      if (reader.HasAttribute("DiagnosticHelpFile"))
      {
        m_DiagnosticHelpFile = reader.AttrToString("DiagnosticHelpFile");
      }

      if (reader.HasAttribute("IpAddr"))
      {
        string sIpAddress = reader.AttrToString();
        if (!string.IsNullOrEmpty(sIpAddress))
        {
          // If the text does not parse, TryParse writes null into m_IpAddress, so a bad address
          // replaces any earlier one.
          IPAddress.TryParse(sIpAddress, out m_IpAddress);
        }
      }

      if (reader.HasAttribute("NumPacks"))
      {
        m_NumberOfIoPacks = reader.AttrToInt32();
      }

      if (reader.HasAttribute("HostNames"))
      {
        //When there are no packs (i.e. DORadio), we set m_PackHostNames to one empty entry.  
        //The idea is to make sure that ioPacks.GetPackInfo(channel) knows that there are no packs.
        string sHostNames = reader.AttrToString("HostNames");

        // Unlike the constructor, zero packs keeps the whole string even when it is empty.
        if (m_NumberOfIoPacks > 0)
        {
          char[] delimit = { ',' };
          m_PackHostNames = sHostNames.Split(delimit, m_NumberOfIoPacks, StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
          m_PackHostNames = new string[1];
          m_PackHostNames[0] = sHostNames;
        }
      }

      if (reader.HasAttribute("PortNames"))
      {
        string portNames = reader.AttrToString("PortNames");
        char[] delimit = { ',' };
        m_PortNames = portNames.Split(delimit);
      }

      if (reader.HasAttribute("Version"))
      {
        m_Version = reader.AttrToString("Version");
      }

      if (reader.HasAttribute("HSSL"))
      {
        m_ContainsHSSL = reader.AttrToBoolean("HSSL");
      }

      if (reader.HasAttribute("IsSoftingLinkingDevice"))
      {
        m_IsSoftingLinkingDevice = reader.AttrToBoolean("IsSoftingLinkingDevice");
      }

      if (reader.HasAttribute("PDTag"))
      {
        m_PDTag = reader.AttrToString("PDTag");
      }

      // Builds one pack per NumPacks, not per host name. Host names are used only when their count
      // matches exactly; otherwise every pack gets an empty host name, so for example NumPacks 3
      // with "A,B" gives three packs without terminal connections. Zero packs leaves the table
      // empty.
      m_PackInfoTableByChannel = new HybridDictionary();

      for (int i = 0; i < m_NumberOfIoPacks; i++)
      {
        IoPackInfo newIoPackInfo;
        if (m_PackHostNames.Length == m_NumberOfIoPacks)
        {
          string packHostname = m_PackHostNames[i];
          newIoPackInfo = new IoPackInfo((int)m_ProdID, packHostname, m_NumberOfIoPacks, i + 1, m_IsSoftingLinkingDevice);
        }
        else
        {
          newIoPackInfo = new IoPackInfo((int)m_ProdID, "", m_NumberOfIoPacks, i + 1, m_IsSoftingLinkingDevice);
        }
        m_PackInfoTableByChannel.Add(newIoPackInfo.ChannelNumber, newIoPackInfo);
      }

      if(reader.HasAttribute("ContainsHart"))
      {
        _containsHart = reader.AttrToBoolean("ContainsHart");
      }

    }

    /// <summary>
    /// Writes nothing when there are no connected variables; otherwise each pair is written as a
    /// "VData" child in the same form ImportXmlElement reads.
    /// </summary>
    public void ExportXmlElements(IXmlTextWriterEx writer)
    {
      if (m_ConnectedVarInfo != null && m_ConnectedVarInfo.Count > 0)
      {
        writer.WriteStartElement("ConnectedVarInfo");
        foreach (KeyValuePair<string, string> item in m_ConnectedVarInfo)
        {
          writer.WriteStartElement("VData");
          writer.WriteAttr("Key", item.Key);
          writer.WriteAttr("Name", item.Value);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }
 
    #endregion

    /// <summary>
    /// Can differ from the length of PackHostNames, since the constructor splits with it only as an
    /// upper bound.
    /// </summary>
    public int NumberOfIoPacks
    {
      get { return m_NumberOfIoPacks; }
    }

  }
}
