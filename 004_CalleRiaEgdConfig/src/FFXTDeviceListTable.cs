/*
 * Holds an in-memory model of a fieldbus alarm translation table and moves it to and from XML
 * through the IXmlSerialize members each type implements. The data nests as device list, devices,
 * blocks, parameters and enumerations. A separate standard table keeps one merged copy of each
 * block type keyed by profile ID and revision, and a units table keeps units built from parameter
 * enumerations. The Add methods refuse duplicate keys, and most also refuse a zero key or an empty
 * name; they return false rather than throwing, and several record the reason in LastErrorMsg. The
 * Copy and ModifyStandardDataIfRequired pairs carry names, identifiers and the alert data type
 * only, so descriptions and help text never reach the standard copies.
 */
using System;
using System.Collections.Generic;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Keeps one copy of each block type, keyed by BlockIdentifier. Blocks with the same profile ID
    /// and revision from different devices therefore share a single entry, which
    /// AddCopyOfBlockIfStandard merges as more devices are seen.
    /// </summary>
    public class FFXTStandarTable : IXmlSerialize
    {
        public const string XmlElementName = "FFXTStandardTable";

        #region --- Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FFXTStandarTable"/> class.
        /// </summary>
        public FFXTStandarTable()
        {
            m_BlockList = new Dictionary<uint, FFXTBlock>();
        }

        #endregion

        #region --- Public members

        /// <summary>
        /// Keyed by BlockIdentifier, the packed profile ID and revision; the setter swaps the whole
        /// dictionary that the Add methods and export work on.
        /// </summary>
        private Dictionary<uint, FFXTBlock> m_BlockList = null;
        public Dictionary<uint, FFXTBlock> BlockList
        {
            get { return m_BlockList; }
            set { m_BlockList = value; }
        }


        /// <summary>
        /// Stores the caller's block itself, not a copy. A block with no name or ProfileID 0 is
        /// refused. If the identifier is already present, the first block stays, the later one with
        /// the same profile ID and revision is dropped, and false is returned.
        /// </summary>
        public bool AddBlock(FFXTBlock block)
        {
            if (string.IsNullOrEmpty(block.BlockName) || block.ProfileID == 0)
            {
                return false;

            }

            if (BlockList.ContainsKey(block.BlockIdentifier))
            {
                return false;
            }

            BlockList.Add(block.BlockIdentifier, block);

            return true;
        }

        /// <summary>
        /// Folds a device block into the standard table and reports whether it can count as
        /// standard. Profile IDs above 8191 and revisions above 255 are refused before anything is
        /// stored; ProfileRevision is a ushort, so values up to 65535 can reach this check.
        /// </summary>
        public bool AddCopyOfBlockIfStandard(FFXTBlock block)
        {
            if (block.ProfileID > 8191) 
            {
                return false;
            }

            if (block.ProfileRevision > 255)
            {
                return false;
            }

            if (string.IsNullOrEmpty(block.BlockName) || block.ProfileID == 0)
            {
                return false;
            }

            // On first sighting a fresh copy is stored rather than the caller's block, so the
            // entry holds only names, identifiers and enumeration names. It is built from new
            // parameter and enumeration objects, so later edits to the device block do not reach
            // it.
            if (BlockList.ContainsKey(block.BlockIdentifier) == false)
            {
                FFXTBlock blockNew = new FFXTBlock();

                // Mark the standard copy so it can be distinguished later on when building the translation tables
                blockNew.Standard = true;

                blockNew.Copy(block);

                BlockList.Add(block.BlockIdentifier, blockNew);
            }
            else
            {
                // Later sightings merge into the stored copy. Names are updated when they differ
                // ignoring case, and parameters or enumerations missing from the copy are added,
                // so the entry grows to the union of every block seen with this identifier; the
                // changed flag returned by the merge is not used here.
                FFXTBlock blockInBlockList = BlockList[block.BlockIdentifier];
                if (blockInBlockList != null)
                {
                    blockInBlockList.ModifyStandardDataIfRequired(block);
                }
            }

            // The check looks at the incoming block, not the stored copy, and runs after the store
            // or merge, so a custom block still adds its standard part to the table. For example,
            // a block whose only parameter has Help set is copied without the help and the call
            // returns false.
            if (block.HasNonStandardData)
            {
                // This is a Custom/Proprietary Block, so we cannot use the block
                return false;
            }
            return true;
        }
        #endregion

        #region ---- IXmlSerializable implementation

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// Reads one FFXTBlock child through AddBlock. A block refused there (no name, ProfileID 0
        /// or a repeated identifier) is dropped without notice, yet true is still returned because
        /// the element was consumed; any other element name returns false.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTBlock.XmlElementName)
            {
                FFXTBlock block = new FFXTBlock();
                reader.Import(block);

                AddBlock(block);

                return true;
            }
            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// Writes one FFXTBlock element per entry, in the dictionary's enumeration order rather
        /// than sorted by identifier.
        /// </summary>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {

            foreach (FFXTBlock block in BlockList.Values)
            {
                writer.Export(block, FFXTBlock.XmlElementName);
            }
        }

        #endregion
    }


    /// <summary>
    /// Collects FFXTUnit entries keyed by UnitID, filled either from XML or from the enumerations
    /// of a parameter through AddUnits.
    /// </summary>
    public class FFXTUnitsTable : IXmlSerialize
    {
        public const string XmlElementName = "FFXTUnitsTable";

        #region --- Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FFXTUnitsTable"/> class.
        /// </summary>
        public FFXTUnitsTable()
        {
            m_UnitList = new Dictionary<ulong, FFXTUnit>();
        }

        #endregion

        #region --- Public members

        /// <summary>
        /// The key type is ulong while UnitID is uint, so keys added through AddUnit are the
        /// widened UnitID.
        /// </summary>
        private Dictionary<ulong, FFXTUnit> m_UnitList = null;
        public Dictionary<ulong, FFXTUnit> UnitList
        {
            get { return m_UnitList; }
            set { m_UnitList = value; }
        }


        /// <summary>
        /// Stores the unit itself. A null or empty Name or a UnitID of 0 is refused, and the first
        /// unit with a given ID wins, so later ones return false without replacing it.
        /// </summary>
        public bool AddUnit(FFXTUnit unit)
        {
            if (string.IsNullOrEmpty(unit.Name) || unit.UnitID == 0)
            {
                return false;

            }

            if (UnitList.ContainsKey(unit.UnitID))
            {
                return false;
            }

            UnitList.Add(unit.UnitID, unit);

            return true;
        }

        /// <summary>
        /// Turns each enumeration of the parameter into a new unit: SubCode becomes UnitID, Name
        /// stays Name and Help becomes Description. AddUnit results are ignored, so enumerations
        /// with SubCode 0, no name or an ID already present are skipped, and the method returns
        /// true even when nothing was added. For example, enumerations 5 "A" and 6 "B" with unit 5
        /// already present add only 6.
        /// </summary>
        public bool AddUnits(FFXTParameter param)
        {
            foreach (FFXTEnumeration enumeration in param.EnumerationList.Values)
            {
                FFXTUnit addUnit = new FFXTUnit();

                addUnit.UnitID = enumeration.SubCode;
                addUnit.Name = enumeration.Name;
                addUnit.Description = enumeration.Help;

                AddUnit(addUnit);
            }
            return true;
        }

        #endregion

        #region ---- IXmlSerializable implementation

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// Units from XML pass through AddUnit, so an invalid or repeated UnitID is dropped without
        /// error while the element still counts as handled.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTUnit.XmlElementName)
            {
                FFXTUnit unit = new FFXTUnit();
                reader.Import(unit);

                AddUnit(unit);

                return true;
            }
            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {

            foreach (FFXTUnit unit in UnitList.Values)
            {
                writer.Export(unit, FFXTUnit.XmlElementName);
            }
        }

        #endregion
    }
    /// <summary>
    /// Holds the devices keyed by FDAAddress and uses DataDirty to track whether code has added a
    /// device since construction or since the last imported device element.
    /// </summary>
    public class FFXTDeviceListTable : IXmlSerialize
    {
        public const string XmlElementName = "FFXTDeviceListTable";

        #region ---  construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FFXTDeviceListTable"/> class.
        /// </summary>
        public FFXTDeviceListTable()
        {
            m_DeviceList = new Dictionary<uint, FFXTDevice>();
            m_DataDirty = false;
        }
        #endregion

        #region ---  Object data

        private Dictionary<uint, FFXTDevice> m_DeviceList = null;

        /// <summary>
        /// Set true only by a successful AddDevice and reset to false by each imported FFXTDevice
        /// element; replacing DeviceList through its setter leaves it unchanged.
        /// </summary>
        private bool m_DataDirty;
        #endregion

        #region ---  Public interface

        /// <summary>
        /// Gets or sets the device list.
        /// </summary>
        /// <value>The device list.</value>
        public Dictionary<uint, FFXTDevice> DeviceList
        {
            get { return m_DeviceList; }
            set { m_DeviceList = value; }
        }


        /// <summary>
        /// Read-only from outside; within the shown code, only importing a device element clears
        /// it.
        /// </summary>
        public bool DataDirty
        {
            get { return m_DataDirty; }
        }

        /// <summary>
        /// Refuses a device with no PDTag or with FDAAddress 0, and a second device whose address
        /// is already present. Only a device that is actually stored marks the table dirty.
        /// </summary>
        public bool AddDevice(FFXTDevice device)
        {
            if (string.IsNullOrEmpty(device.PDTag) || device.FDAAddress == 0)
            {
                return false;

            }

            if (DeviceList.ContainsKey(device.FDAAddress))
            {
                return false;
            }

            DeviceList.Add(device.FDAAddress, device);
            m_DataDirty = true;
            return true;
        }
        #endregion

        #region ---- IXmlSerializable implementation

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// Imported devices pass through AddDevice for the same checks, then the flag is reset so
        /// that loading from XML does not count as a change. Because the reset follows every device
        /// element, dirt left by earlier AddDevice calls is cleared as well.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTDevice.XmlElementName)
            {
                FFXTDevice device = new FFXTDevice();
                reader.Import(device);

                AddDevice(device);

                m_DataDirty = false;
                return true;
            }
            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {

            foreach (FFXTDevice device in DeviceList.Values)
            {
                writer.Export(device, FFXTDevice.XmlElementName);
            }
        }

        #endregion

    }


    /// <summary>
    /// One device whose blocks are keyed by BlockOD, plus addressing data that is read from and
    /// written to XML attributes.
    /// </summary>
    public class FFXTDevice  :IXmlSerialize
    {
        public const string XmlElementName = "FFXTDevice";

        #region ---  construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FFXTDevice"/> class.
        /// </summary>
        public FFXTDevice()
        {
            m_BlockList = new Dictionary<uint, FFXTBlock>();
        }
        #endregion

        #region ---  Object data

        private Dictionary<uint, FFXTBlock> m_BlockList = null;

        /// <summary>
        /// These start at 0 or null and keep those values when the matching attribute is missing on
        /// import.
        /// </summary>
        private uint m_FDAAddress = 0;
        private uint m_NodeID = 0;
        private string m_PDTag;
        private uint m_SegmentID = 0;
        private string m_SegmentName;
        private string m_LinkgingDeviceName;

        /// <summary>
        /// Written only when AddBlock refuses a block and never cleared, so it keeps the latest
        /// failure even after later successes.
        /// </summary>
        private string m_LastErrorMsg;
        #endregion

        #region ---  Public interface

        public Dictionary<uint, FFXTBlock> BlockList
        {
            get { return m_BlockList; }
            set { m_BlockList = value; }
        }

        public uint FDAAddress
        {
            get { return m_FDAAddress; }
            set { m_FDAAddress = value; }
        }

        public uint NodeID
        {
            get { return m_NodeID; }
            set { m_NodeID = value; }
        }

        public string PDTag
        {
            get { return m_PDTag; }
            set { m_PDTag = value; }
        }

        public uint SegmentID
        {
            get { return m_SegmentID; }
            set { m_SegmentID = value; }
        }

        public string SegmentName
        {
            get { return m_SegmentName; }
            set { m_SegmentName = value; }
        }

        /// <summary>
        /// The property and field are named differently from the XML attribute, LinkingDeviceName,
        /// used on import and export.
        /// </summary>
        public string LinkgingDeviceName
        {
            get { return m_LinkgingDeviceName; }
            set { m_LinkgingDeviceName = value; }
        }

        public string LastErrorMsg
        {
            get { return m_LastErrorMsg; }
            set { m_LastErrorMsg = value; }
        }

        #endregion

        /// <summary>
        /// Blocks are keyed by BlockOD, so two blocks with the same BlockOD count as duplicates
        /// even if their tags differ. A zero index is reported as an error and a repeat as a
        /// warning, both only through LastErrorMsg and a false result.
        /// </summary>
        public bool AddBlock(FFXTBlock block)
        {
            if (block.BlockOD == 0)
            {
                m_LastErrorMsg = "FOUNDATION Fieldbus Alarm Translation Table build - Error: The Object Dictionary Index for Block " + block.BlockTag + "is zero.  It needs to be set in order to add the Block to the Block List.";

                return false;
            }

            if (BlockList.ContainsKey(block.BlockOD))
            {
                m_LastErrorMsg = "FOUNDATION Fieldbus Alarm Translation Table build - Warning - The Block, " + block.BlockTag + ", with Object Dictionary Index " + block.BlockOD + ", is already in the Block list.";
                return false;
            }

            BlockList.Add(block.BlockOD, block);
            return true;
        }

        #region ---- IXmlSerializable implementation

        /// <summary>
        /// Each attribute overwrites its field only when present, so missing attributes keep the
        /// current values (0 or null on a new device); BlockList is not touched here.
        /// </summary>
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("FDAAddress"))
            {
                m_FDAAddress = reader.AttrToUInt32("FDAAddress");
            }

            if (reader.HasAttribute("PDTag"))
            {
                m_PDTag = reader.AttrToString("PDTag");
            }

            if (reader.HasAttribute("NodeID"))
            {
                m_NodeID = reader.AttrToUInt32("NodeID");
            }

            if (reader.HasAttribute("SegmentID"))
            {
                m_SegmentID = reader.AttrToUInt32("SegmentID");
            }

            if (reader.HasAttribute("SegmentName"))
            {
                m_SegmentName = reader.AttrToString("SegmentName");
            }

            if (reader.HasAttribute("LinkingDeviceName"))
            {
                m_LinkgingDeviceName = reader.AttrToString("LinkingDeviceName");
            }
        }

        /// <summary>
        /// Adds the block straight to BlockList rather than through AddBlock, so BlockOD 0 is
        /// accepted, and a BlockOD already present makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTBlock.XmlElementName)
            {
                FFXTBlock block = new FFXTBlock();
                reader.Import(block);

                BlockList.Add(block.BlockOD, block);

                return true;
            }
            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("FDAAddress", m_FDAAddress);
            writer.WriteAttr("PDTag", m_PDTag);
            writer.WriteAttr("NodeID", m_NodeID);
            writer.WriteAttr("SegmentID", m_SegmentID);
            writer.WriteAttr("SegmentName", m_SegmentName);
            writer.WriteAttr("LinkingDeviceName", m_LinkgingDeviceName);

        }

        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
            foreach (FFXTBlock block in BlockList.Values)
            {
                writer.Export(block, FFXTBlock.XmlElementName);
            }
        }

        #endregion


    }
    /// <summary>
    /// One function block, identified by BlockOD within a device and by BlockIdentifier across
    /// devices, with parameters keyed by RelativeIndex. Standard is set true on the copies
    /// AddCopyOfBlockIfStandard creates and also round-trips through XML.
    /// </summary>
    public class FFXTBlock : IXmlSerialize
    {
        public const string XmlElementName = "FFXTBlock";

        #region ---  construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FFXTBlock"/> class.
        /// </summary>
        public FFXTBlock()
        {
            m_ParameterList = new Dictionary<uint, FFXTParameter>();
        }
        #endregion

        #region ---  Object data

        private Dictionary<uint, FFXTParameter> m_ParameterList = null;

        uint m_BlockOD = 0;
        bool m_Standard = false;
        string m_BlockTag;
        string m_BlockName;
        string m_LastErrorMsg;

        private ushort m_ProfileID = 0;
        private ushort m_ProfileRevision = 0;
        #endregion

        #region ---  Public interface

        public Dictionary<uint, FFXTParameter> ParameterList
        {
            get { return m_ParameterList; }
            set { m_ParameterList = value; }
        }

        public uint BlockOD
        {
            get { return m_BlockOD; }
            set { m_BlockOD = value; }
        }

        public bool Standard
        {
            get { return m_Standard; }
            set { m_Standard = value; }
        }

        public string BlockTag
        {
            get { return m_BlockTag; }
            set { m_BlockTag = value; }
        }

        public string BlockName
        {
            get { return m_BlockName; }
            set { m_BlockName = value; }
        }

        /// <summary>
        /// Packs ProfileID into the upper 16 bits and ProfileRevision into the lower 16, so each
        /// pair gives a distinct uint. Example: ProfileID 257 and revision 2 give 257 &lt;&lt; 16 |
        /// 2 = 16842752 + 2 = 16842754 (0x01010002).
        /// </summary>
        public uint BlockIdentifier
        {
            get
            {
                uint Identifier = 0;
                Identifier = Convert.ToUInt32(ProfileID) << 16;
                Identifier |= ProfileRevision;

               return Identifier;
            }
        }


        public string LastErrorMsg
        {
            get { return m_LastErrorMsg; }
            set { m_LastErrorMsg = value; }
        }

        public ushort ProfileID
        {
            get { return m_ProfileID; }
            set { m_ProfileID = value; }
        }

        public ushort ProfileRevision
        {
            get { return m_ProfileRevision; }
            set { m_ProfileRevision = value; }
        }



        /// <summary>
        /// True as soon as any parameter reports non-standard data; a block with no parameters
        /// reports false.
        /// </summary>
        public bool HasNonStandardData
        {
            get
            {
                foreach (FFXTParameter param in ParameterList.Values)
                {
                    if (param.HasNonStandardData)
                    {
                        return true;
                    }
                }

                return false;

            }
        }
        #endregion


        /// <summary>
        /// Stores the parameter under RelativeIndex. Index 0 is refused, and a repeated index keeps
        /// the first parameter; both cases leave the reason in LastErrorMsg and return false.
        /// </summary>
        public bool AddParameter(FFXTParameter param)
        {
            if (param.RelativeIndex == 0)
            {
                m_LastErrorMsg = "FOUNDATION Fieldbus Alarm Translation Table build - Error: The Relative Index for the parameter " + param.Name + "is zero.  It needs to be set in order to add the parameter to the Parameter List.";

                return false;
            }

            if (ParameterList.ContainsKey(param.RelativeIndex))
            {
                m_LastErrorMsg = "FOUNDATION Fieldbus Alarm Translation Table build - Warning - The Parameter, " + param.Name + ", with Relative Index " + param.RelativeIndex + ", is already in the Parameter list.";
                return false;
            }

            ParameterList.Add(param.RelativeIndex, param);
            return true;
        }

        /// <summary>
        /// Copies only BlockName, ProfileID, ProfileRevision and the parameters, so BlockOD,
        /// BlockTag and Standard keep their values on this block. Parameters are rebuilt through
        /// FFXTParameter.Copy and AddParameter, which drops any with RelativeIndex 0 or a repeated
        /// index. Existing parameters are not cleared first.
        /// </summary>
        public void Copy(FFXTBlock blockSource)
        {
            BlockName = blockSource.BlockName;
            ProfileID = blockSource.ProfileID;
            ProfileRevision = blockSource.ProfileRevision;

            FFXTParameter param;
            foreach (FFXTParameter parameterSource in blockSource.ParameterList.Values)
            {
                param = new FFXTParameter();

                param.Copy(parameterSource);

                AddParameter(param);
            }
        }

        /// <summary>
        /// Merges another block with the same identifier into this one and reports whether anything
        /// changed. The name is replaced when it differs ignoring case. A parameter not yet present
        /// is added as a copy, and one already present is merged through its own
        /// ModifyStandardDataIfRequired. Only the name change and changes reported by merged
        /// parameters set the result; adding a new parameter does not.
        /// </summary>
        public bool ModifyStandardDataIfRequired(FFXTBlock block)
        {
            bool changedModified = false;

            if (string.Compare(block.BlockName, BlockName, true) != 0)
            {
                BlockName = block.BlockName;
                changedModified = true;
            }

            FFXTParameter standardParamCopy;
            FFXTParameter standardParamInBlockList;
            bool paramChangedModified;

            foreach (FFXTParameter paramSource in block.ParameterList.Values)
            {
                if (this.ParameterList.ContainsKey(paramSource.RelativeIndex) == false)
                {
                    standardParamCopy = new FFXTParameter();

                    standardParamCopy.Copy(paramSource);

                    AddParameter(standardParamCopy);
                }
                else
                {
                    standardParamInBlockList = this.ParameterList[paramSource.RelativeIndex];
                    paramChangedModified = standardParamInBlockList.ModifyStandardDataIfRequired(paramSource);
                    // Keeps the result true once set, so a later parameter that reports no change
                    // cannot reset it.
                    if (changedModified == false)
                    {
                        changedModified = paramChangedModified;
                    }
                }

            }

            return changedModified;

        }

        #region ---- IXmlSerializable implementation

        /// <summary>
        /// TagName fills BlockTag and Name fills BlockName; absent attributes leave the fields
        /// unchanged.
        /// </summary>
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("BlockOD"))
            {
                m_BlockOD = reader.AttrToUInt32("BlockOD");
            }

            if (reader.HasAttribute("TagName"))
            {
                m_BlockTag = reader.AttrToString("TagName");
            }

            if (reader.HasAttribute("Name"))
            {
                m_BlockName = reader.AttrToString("Name");
            }

            if (reader.HasAttribute("ProfileID"))
            {
                m_ProfileID = reader.AttrToUInt16("ProfileID");
            }

            if (reader.HasAttribute("ProfileRevision"))
            {
                m_ProfileRevision = reader.AttrToUInt16("ProfileRevision");
            }

            if (reader.HasAttribute("Standard"))
            {
                m_Standard = reader.AttrToBoolean("Standard");
            }
  
        }

        /// <summary>
        /// Parameters from XML pass through AddParameter, so RelativeIndex 0 or a repeated index is
        /// dropped with a message in LastErrorMsg while the element still counts as handled.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTParameter.XmlElementName)
            {
                FFXTParameter param = new FFXTParameter();
                reader.Import(param);

                AddParameter(param);

                return true;
            }
            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("BlockOD", m_BlockOD);
            writer.WriteAttr("Name", m_BlockName);
            writer.WriteAttr("TagName", m_BlockTag);
            writer.WriteAttr("ProfileID", m_ProfileID);
            writer.WriteAttr("ProfileRevision", m_ProfileRevision);
            writer.WriteAttr("Standard", m_Standard);
        }

        /// <summary>
        /// The null check covers a ParameterList set to null through its setter.
        /// </summary>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
            if (ParameterList != null)
            {
                foreach (FFXTParameter param in ParameterList.Values)
                {
                    writer.Export(param, FFXTParameter.XmlElementName);
                }
            }
        }

        #endregion

        
    }
    /// <summary>
    /// One parameter of a block, identified by RelativeIndex, with enumerations keyed by SubCode;
    /// its description and help texts are what HasNonStandardData looks at.
    /// </summary>
    public class FFXTParameter : IXmlSerialize
    {
        public const string XmlElementName = "FFXTParameter";

        #region ---  construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FFXTParameter"/> class.
        /// </summary>
        public FFXTParameter()
        {
            m_EnumerationList = new Dictionary<ulong, FFXTEnumeration>();
        }
        #endregion

        #region ---  Object data

        /// <summary>
        /// Keys are ulong while SubCode is uint, so keys added through AddEnumeration are the
        /// widened SubCode.
        /// </summary>
        private Dictionary<ulong, FFXTEnumeration> m_EnumerationList = null;

        uint m_RelativeIndex = 0;
        string m_Name;
        uint m_FFExternalAlertDataType;
        string m_DescriptionPrimary;
        string m_DescriptionSecondary;
        string m_Help;
        string m_LastErrorMsg;
        #endregion

        #region ---  Public interface

        public Dictionary<ulong, FFXTEnumeration> EnumerationList
        {
            get { return m_EnumerationList; }
            set { m_EnumerationList = value; }
        }

        public uint RelativeIndex
        {
            get { return m_RelativeIndex; }
            set 
            {
                m_RelativeIndex = value;                
            }
        }

        public string Name
        {
            get { return m_Name; }
            set{ m_Name = value;}
        }

        public uint FFExternalAlertDataType
        {
            get { return m_FFExternalAlertDataType; }
            set { m_FFExternalAlertDataType = value; }
        }

        public string DescriptionPrimary
        {
            get { return m_DescriptionPrimary; }
            set { m_DescriptionPrimary = value; }
        }

        public string DescriptionSecondary
        {
            get { return m_DescriptionSecondary; }
            set { m_DescriptionSecondary = value; }
        }

        public string Help
        {
            get { return m_Help; }
            set { m_Help = value; }
        }

        public string LastErrorMsg
        {
            get { return m_LastErrorMsg; }
            set { m_LastErrorMsg = value; }
        }

        /// <summary>
        /// True when DescriptionPrimary, DescriptionSecondary or Help is non-empty, or when any
        /// enumeration has Help; a name alone never makes a parameter non-standard.
        /// </summary>
        public bool HasNonStandardData
        {
            get
            {
                //do not consider FFExternalAlertDataType
                if (string.IsNullOrEmpty(DescriptionPrimary) == false || string.IsNullOrEmpty(DescriptionSecondary) == false || string.IsNullOrEmpty(Help) == false)
                {
                    return true;
                }

                if (this.EnumerationList != null)
                {
                    foreach (FFXTEnumeration enumeration in this.EnumerationList.Values)
                    {
                        if (enumeration.HasNonStandardData)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Only a repeated SubCode is refused. Unlike the other Add methods, SubCode 0 and an empty
        /// name are accepted.
        /// </summary>
        public bool AddEnumeration(FFXTEnumeration enumeration)
        {
            if (this.EnumerationList.ContainsKey(enumeration.SubCode))
            {
                m_LastErrorMsg = "FOUNDATION Fieldbus Alarm Translation Table build - Warning - The Enumeration, " + enumeration.Name + ", with Subcode " + enumeration.SubCode + ", is already in the Enumeration list.";
                return false;
            }
 
            this.EnumerationList.Add(enumeration.SubCode, enumeration);
            return true;
        }

        /// <summary>
        /// Copies the alert data type, name and index, and rebuilds enumerations from SubCode and
        /// Name only. Descriptions and all Help texts are left out, so a fresh copy has none of the
        /// data HasNonStandardData checks.
        /// </summary>
        public void Copy(FFXTParameter paramSource)
        {
            FFExternalAlertDataType = paramSource.FFExternalAlertDataType;
            Name = paramSource.Name;
            RelativeIndex = paramSource.RelativeIndex;

            FFXTEnumeration enumeration;
            foreach (FFXTEnumeration enumerationSource in paramSource.EnumerationList.Values)
            {
                enumeration = new FFXTEnumeration();

                enumeration.SubCode = enumerationSource.SubCode;
                enumeration.Name = enumerationSource.Name;

                AddEnumeration(enumeration);
            }
        }

        /// <summary>
        /// Merges by name and enumerations: a name that differs ignoring case is replaced, a
        /// missing SubCode is added with its name only, and an existing one has its name replaced
        /// if it differs ignoring case. Every such change sets the result. Example: this holds 1
        /// "Hi" and the source holds 1 "HI" and 2 "Lo"; entry 1 stays, 2 is added, and the result
        /// is true.
        /// </summary>
        public bool ModifyStandardDataIfRequired(FFXTParameter paramSource)
        {
            bool changedModified = false;

            if (string.Compare(paramSource.Name, Name, true) != 0)
            {
                Name = paramSource.Name;
                changedModified = true;
            }

            FFXTEnumeration enumerationNew;
            FFXTEnumeration enumerationInList;

            foreach (FFXTEnumeration enumerationSource in paramSource.EnumerationList.Values)
            {
                if (this.EnumerationList.ContainsKey(enumerationSource.SubCode) == false)
                {
                    enumerationNew = new FFXTEnumeration();

                    enumerationNew.SubCode = enumerationSource.SubCode;
                    enumerationNew.Name = enumerationSource.Name;

                    AddEnumeration(enumerationNew);

                    changedModified = true;
                }
                else
                {
                    enumerationInList = this.EnumerationList[enumerationSource.SubCode];

                    if (string.Compare(enumerationInList.Name, enumerationSource.Name, true) != 0)
                    {
                        enumerationInList.Name = enumerationSource.Name;
                        changedModified = true;
                    }
                }

            }

            return changedModified;

        }



        #region ---- IXmlSerializable implementation

        /// <summary>
        /// ExternalAlarmTypeCode fills FFExternalAlertDataType, and DescPrim and DescSec fill the
        /// two descriptions; absent attributes keep the current values.
        /// </summary>
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("RelativeIndex"))
            {
                m_RelativeIndex = reader.AttrToUInt32("RelativeIndex");
            }

            if (reader.HasAttribute("Name"))
            {
                m_Name = reader.AttrToString("Name");
            }

            if (reader.HasAttribute("ExternalAlarmTypeCode"))
            {
                m_FFExternalAlertDataType = reader.AttrToUInt32("ExternalAlarmTypeCode");
            }

            if (reader.HasAttribute("DescPrim"))
            {
                m_DescriptionPrimary = reader.AttrToString("DescPrim");
            }

            if (reader.HasAttribute("DescSec"))
            {
                m_DescriptionSecondary = reader.AttrToString("DescSec");
            }

            if (reader.HasAttribute("Help"))
            {
                m_Help = reader.AttrToString("Help");
            }

        }

        /// <summary>
        /// Enumerations from XML pass through AddEnumeration, so a repeated Subcode is dropped with
        /// a message in LastErrorMsg.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == FFXTEnumeration.XmlElementName)
            {
                FFXTEnumeration enumeration = new FFXTEnumeration();
                reader.Import(enumeration);

                AddEnumeration(enumeration);

                return true;
            }
            return false;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("RelativeIndex", m_RelativeIndex);
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("ExternalAlarmTypeCode", m_FFExternalAlertDataType);
            writer.WriteAttr("DescPrim", m_DescriptionPrimary);
            writer.WriteAttr("DescSec", m_DescriptionSecondary);
            writer.WriteAttr("Help", m_Help);
        }

        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {

            foreach (FFXTEnumeration enumeration in this.EnumerationList.Values)
            {
                writer.Export(enumeration, FFXTEnumeration.XmlElementName);
            }
        }

        #endregion
    }
    /// <summary>
    /// Leaf entry of a parameter: a SubCode and a Name, with Help as its only non-standard part.
    /// </summary>
    public class FFXTEnumeration : IXmlSerialize
    {
        public const string XmlElementName = "FFXTEnumeration";

        #region ---  construction


        #endregion

        #region ---  Public interface

        uint m_SubCode = 0;
        string m_Name;
        string m_Help;

        public uint SubCode
        {
            get { return m_SubCode; }
            set { m_SubCode = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
            }
        }

        public string Help
        {
            get { return m_Help; }
            set { m_Help = value; }
        }

        /// <summary>
        /// Only Help counts here, so two enumerations that differ only in name are both standard.
        /// </summary>
        public bool HasNonStandardData
        {
            get
            {
                if (string.IsNullOrEmpty(Help) == false)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region ---- IXmlSerializable implementation

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("Subcode"))
            {
                m_SubCode = reader.AttrToUInt32("Subcode");
            }

            if (reader.HasAttribute("Name"))
            {
                m_Name = reader.AttrToString("Name");
            }

            if (reader.HasAttribute("Help"))
            {
                m_Help = reader.AttrToString("Help");
            }
        }

        /// <summary>
        /// Reports any child element as handled without reading anything from it.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return true;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Subcode", m_SubCode);
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("Help", m_Help);
        }

        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion
    }

    /// <summary>
    /// A unit with an ID, a name and a description, written as attributes only and never checked
    /// for non-standard data.
    /// </summary>
    public class FFXTUnit : IXmlSerialize
    {
        public const string XmlElementName = "FFXTUnit";

        #region ---  construction


        #endregion

        #region ---  Public interface

        uint m_UnitID = 0;
        string m_Name;
        string m_Description;

        public uint UnitID
        {
            get { return m_UnitID; }
            set { m_UnitID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
            }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        #endregion

        #region ---- IXmlSerializable implementation

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("UnitID"))
            {
                m_UnitID = reader.AttrToUInt32("UnitID");
            }

            if (reader.HasAttribute("Name"))
            {
                m_Name = reader.AttrToString("Name");
            }

            if (reader.HasAttribute("Description"))
            {
                m_Description = reader.AttrToString("Description");
            }
        }

        /// <summary>
        /// Reports any child element as handled without reading anything from it.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return true;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("UnitID", m_UnitID);
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("Description", m_Description);
        }

        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion
    }
}
