/*
 * Holds diagnostic message text, module descriptions and per-module point layouts in three keyed
 * tables, loads and saves them as XML, and turns a diagnostic ID plus parameters into primary and
 * alternate-language text. Messages are keyed by upper-cased module type, five-digit ID and
 * optional version; module infos by type and producer ID; point layouts by type and version.
 * GetMsgWith2ndLang finds the module info by producer ID, uses its version to find the message,
 * formats it with the parameters, then replaces $W, $B or $V markers with point names from the
 * matching layout. Each table is created lazily, so readers treat a null table as empty, and the
 * add, import and merge paths never replace an existing key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using QuataTro.Automation;
using System.Linq;
using System.Net;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// BrabeLorDiagnoticMsgDefs uses the text key multiply mapped to defined
	/// diagnostics.xml to access the language specific text.
	/// </summary>
	public class BrabeLorDiagnoticMsgDefs : IXmlSerialize, IXmlSerializable, IDiagnosticMsgDefs
	{
		#region Externals
		public const string XmlElementName = "DiagnosticMsgDefs";
        /// <summary>
        /// Label prefix for HSSL ports when a module info has fewer port names than the reported
        /// port number; port 2 then becomes "Port_S2".
        /// </summary>
        const string HSSL_PORT_LABEL_PREFIX = "Port_S";
		#endregion

        #region Internals
        /// <summary>
        /// Message definitions keyed by MakeMsgKey with MsgDef values; stays null until the first
        /// AddMsg, import or merge.
        /// </summary>
        Hashtable m_MsgDefs;
        /// <summary>
        /// Module infos keyed by MakeModKey; the add and import paths create it with
        /// case-insensitive keys.
        /// </summary>
        HybridDictionary m_ModuleDefs;
        /// <summary>
        /// Point layouts keyed by MakePntKey with BrabeLorIoModulePointInfo values; the lookup in
        /// GetMsgWith2ndLang depends on the version part matching the module info's version text.
        /// </summary>
        Hashtable m_ModulePointDefs;
        /// <summary>
        /// Replaced on import by the Device element's Type attribute, and upper-cased when set
        /// through SetDeviceTypeName.
        /// </summary>
        string m_sDeviceTypeName = "UnKnown";
        #endregion
        #region internal classes
        /// <summary>
        /// Orders MsgDef entries for export by IO type, then message ID, then version, by comparing
        /// composed strings; padding the ID to five digits makes ID 7 ("16DO_00007_") sort before
        /// ID 12 ("16DO_00012_"), whereas unpadded text would put "16DO_7" after "16DO_12".
        /// </summary>
        private class SortDiag : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                string xx = string.Format(
                    "{0}_{1:D5}_{2}",
                    ((MsgDef)x).IOType,
                    ((MsgDef)x).MsgID,
                    ((MsgDef)x).Version);
                string yy = string.Format(
                    "{0}_{1:D5}_{2}",
                    ((MsgDef)y).IOType,
                    ((MsgDef)y).MsgID,
                    ((MsgDef)y).Version);

                // String.CompareTo compares using the current culture, so the order of type names
                // follows culture rules rather than raw character codes.
                return xx.CompareTo(yy);
            }
        }
        /// <summary>
        /// One message entry, set once in the constructor and exposed only through getters, so
        /// merged tables can share the same instances without one changing another.
        /// </summary>
        private class MsgDef
        {
            private string m_IOType;
            private uint m_MsgID;
            private string m_Version;
            private string m_sMsg;
            private string m_sAltMsg;

            #region getters/setters for MsgDef members
            public MsgDef(string sIOType, uint sMsgID, string sVersion, string sMsg, string sAltMsg)
            {
                m_IOType = sIOType;
                m_MsgID = sMsgID;
                m_Version = sVersion;
                m_sMsg = sMsg;
                m_sAltMsg = sAltMsg;
            }

            public string IOType { get { return m_IOType; } }
            public uint MsgID { get { return m_MsgID; } }
            public string Version { get { return m_Version; } }
            public string Msg { get { return m_sMsg; } }
            public string AltMsg { get { return m_sAltMsg; } }
            #endregion
        }
        #endregion


        public BrabeLorDiagnoticMsgDefs() { }
        /// <summary>
        /// Merges the other instance's three tables into this empty one, sharing their entry
        /// objects, and then takes its device type name in upper case.
        /// </summary>
        public BrabeLorDiagnoticMsgDefs(BrabeLorDiagnoticMsgDefs anotherDiagMsgDefs): this()
        {
            AddToRawMsgDefsFrom(anotherDiagMsgDefs);
            SetDeviceTypeName(anotherDiagMsgDefs.DeviceTypeName);
        }
        
        // getter for diagnostic module information
        public BrabeLorDiagnosticModuleInfo[] DiagnosticModuleInfos
        {
            get
            {
                // With no module infos this returns an empty array rather than null.
                if (m_ModuleDefs == null)
                    return new BrabeLorDiagnosticModuleInfo[0];

                BrabeLorDiagnosticModuleInfo[] diagModInfos = new BrabeLorDiagnosticModuleInfo[m_ModuleDefs.Count];
                // Copies the dictionary values into a new array, so its order follows the
                // dictionary's enumeration and editing the array leaves the table unchanged.
                m_ModuleDefs.Values.CopyTo(diagModInfos, 0);
                return diagModInfos;
            }   
        }

        // getter for diagnostics point information
        public Hashtable DiagnosticModulePointInfos
        {
            // Creates the point table on first read, so this never returns null; it returns the
            // live table, so callers that add or remove entries change this object's state
            // directly.
            get
            {
                // create modules points to found module if if not already done
                if (m_ModulePointDefs == null) m_ModulePointDefs = new Hashtable();

                return m_ModulePointDefs;
            }
        }

        // getter for unique IP Addresses
        public IPAddress[] DiagnosticModuleIpAddresses
        {
            get
            {
                // Collects the address of each module that has one and whose Location is not
                // exactly "Controller", one entry per qualifying module.
                var ipAddresses = new ArrayList();
                if (m_ModuleDefs != null && m_ModuleDefs.Values != null)
                {
                    foreach (BrabeLorDiagnosticModuleInfo moduleInfo in m_ModuleDefs.Values)
                    {
                        if (moduleInfo.IpAddress != null && moduleInfo.Location != "Controller")
                            ipAddresses.Add((moduleInfo.IpAddress));
                    }
                }
                
                // Callers get null, not an empty array, when no module qualifies or no module
                // infos exist.
                if (ipAddresses.Count == 0)
                    return null;

                return (IPAddress[])ipAddresses.ToArray(typeof(IPAddress)); 
            }
        }

        //add a module info to the DiagMsgDefs, intended for pre-population of the control database
        public BrabeLorDiagnosticModuleInfo AddDiagnosticModuleInfo(string IOTypeName, uint ProdID, string displayFullName,
            string groupName, string location, IPAddress ipAddr, string hostNames, string portNames, int numberOfIoPacks, 
            string version, bool containsHSSL, bool isSoftingLinkingDevice, string pdTag, Dictionary<string, string> connectedVarInfoDictionary, bool containsHart)
        {
            // The info object is built and returned on every call, even when a module with the
            // same key already exists and this one is not stored, so the caller may then hold an
            // object that is not in the table.
            BrabeLorDiagnosticModuleInfo newDiagModInfo = new BrabeLorDiagnosticModuleInfo(IOTypeName, ProdID,
                displayFullName, groupName, location, hostNames, portNames, ipAddr, numberOfIoPacks, version, containsHSSL, isSoftingLinkingDevice, pdTag, connectedVarInfoDictionary, containsHart);

            // Case-insensitive keys, although MakeModKey already upper-cases the type part.
            if (m_ModuleDefs == null) m_ModuleDefs = new HybridDictionary(true);

            // assign and store module info using module ket
            string MODKey = MakeModKey(IOTypeName, ProdID);
            // The first definition for a type and producer ID wins: a call with ("16do", 7) after
            // ("16DO", 7) maps to the same key "16DO-0007" and is dropped.
            if (!m_ModuleDefs.Contains(MODKey))
                m_ModuleDefs.Add(MODKey, newDiagModInfo);

            return newDiagModInfo;
        }

        // add a point info for io module type and version
        public BrabeLorIoModulePointInfo AddDiagnosticModulePointInfo(string moduleType, string version)
        {
            // Built on every call; stored only when no layout exists for this type and version,
            // otherwise the returned object is not the one kept in the table.
            BrabeLorIoModulePointInfo newModPointInfo = new BrabeLorIoModulePointInfo(moduleType, version);

            if (m_ModulePointDefs == null) m_ModulePointDefs = new Hashtable();

            // assign and store module info using module ket
            string MPOKey = MakePntKey(moduleType, version);
            if (!m_ModulePointDefs.ContainsKey(MPOKey))
                m_ModulePointDefs.Add(MPOKey, newModPointInfo);

            return newModPointInfo;
        }

        // add existing a point info for io module type and version
        public bool AddModulePointInfo(BrabeLorIoModulePointInfo modulePointInfo)
        {
            // Stores the caller's own object and reports whether it was added; false means a
            // layout already existed for the same upper-cased type and version and was kept.
            if (m_ModulePointDefs == null) m_ModulePointDefs = new Hashtable();

            // assign and store module info using module ket
            string MPOKey = MakePntKey(modulePointInfo.ModuleType, modulePointInfo.Version);
            if (!m_ModulePointDefs.ContainsKey(MPOKey))
            {
                m_ModulePointDefs.Add(MPOKey, modulePointInfo);
                return true;
            }

            return false;
        }

        // return if point info exists
        public bool ContainsPointInfoForModuleType(string moduleType, string version)
        {
            // Goes through the property so the table exists; the key upper-cases the type but
            // keeps the version text as given, so ("16do", "1.0") matches ("16DO", "1.0") while
            // "1.0" and "1.00" are different keys.
            return DiagnosticModulePointInfos.Contains(MakePntKey(moduleType, version));
        }

        // square up the calls from the code behind
        public bool ContainsDiagnosticMessage(string IOTypeName, uint AlmID, string version)
        {
            // A null table means no message has been added yet, so every lookup answers false.
            if (m_MsgDefs == null) return false;
            else return m_MsgDefs.ContainsKey(MakeMsgKey(IOTypeName, AlmID, version));
        }

        // squareup the calls from the code behind
        public bool ContainsAltDiagnosticMessage(string IOTypeName, uint AlmID, string version)
        {
            if (m_MsgDefs == null) return false;
            // True only when the entry exists and its stored alternate text differs from the empty
            // string.
            if (m_MsgDefs.ContainsKey(MakeMsgKey(IOTypeName, AlmID, version)))
            {
                //Is this a string or a reference to another place to get the real string
                MsgDef md = (MsgDef)m_MsgDefs[MakeMsgKey(IOTypeName, AlmID, version)];
                if (md.AltMsg != String.Empty) return true;
                return false;
            }
            return false;
        }

        // add function to remove
        public void RemoveDiagnosticMessage(string IOTypeName, uint AlmID, string version)
        {
            // Nothing to remove from a table that was never created; Hashtable.Remove ignores keys
            // it does not hold.
            if (m_MsgDefs == null) return;
            m_MsgDefs.Remove(MakeMsgKey(IOTypeName, AlmID, version));
        }

        // add function to easily return raw msg and alt msg
        public string GetRawDiagnosticMessage(string IOTypeName, uint AlmID, string version)
        {
            // Returns the stored text with its {n} placeholders unformatted; an unknown key yields
            // the empty string, which GetMsgWith2ndLang formats to empty and treats as text not
            // found.
            if (ContainsDiagnosticMessage(IOTypeName, AlmID, version))
            {
                MsgDef md = (MsgDef)m_MsgDefs[MakeMsgKey(IOTypeName, AlmID, version)];
                return md.Msg;
            }

            return String.Empty;
        }
        /// <summary>
        /// Same lookup as GetRawDiagnosticMessage but returns the alternate text exactly as stored,
        /// which may be empty.
        /// </summary>
        public string GetRawAltDiagnosticMessage(string IOTypeName, uint AlmID, string version)
        {
            if (ContainsDiagnosticMessage(IOTypeName, AlmID, version))
            {
                MsgDef md = (MsgDef)m_MsgDefs[MakeMsgKey(IOTypeName, AlmID, version)];
                return md.AltMsg;
            }

            return String.Empty;
        }

        #region getter/setters for meta data
        //
        // getter methods and data
        //               
        /// <summary>
        /// return the device type name
        /// </summary>
        public string DeviceTypeName { get { return m_sDeviceTypeName; } }

        /// <summary>
        /// Zero covers both a table never created and an emptied one; ExportXmlElements and
        /// AddToRawMsgDefsFrom use these counts to avoid touching null tables.
        /// </summary>
        public int MsgDefCount
        {
            get
            {
                if (m_MsgDefs != null) return m_MsgDefs.Count;
                else return 0;
            }
        }

        // count of defined modules
        public int ModDefCount
        {
            get
            {
                if (m_ModuleDefs != null) return m_ModuleDefs.Count;
                else return 0;
            }
        }

        // count of defined module points
        public int PntDefCount
        {
            get
            {
                if (m_ModulePointDefs != null) return m_ModulePointDefs.Count;
                else return 0;
            }
        }
        #endregion

		/// <summary>
		/// reset to default
		/// </summary>
        public void Clear()
        {
            // Empties the tables but keeps them allocated, and leaves the device type name as it
            // was.
            if (m_MsgDefs != null) m_MsgDefs.Clear();
            if (m_ModuleDefs != null) m_ModuleDefs.Clear();
            if (m_ModulePointDefs != null) m_ModulePointDefs.Clear();
        }

        /// <summary>
        /// Overload with point-name substitution turned on.
        /// </summary>
        public string[] GetMsgWith2ndLang(string IOTypeName, uint MsgID, object[] oparams, uint producerId, ref string errorString)
        {
            return GetMsgWith2ndLang(IOTypeName, MsgID, oparams, producerId, true, ref errorString);
        }
        /// <summary>
        /// Returns two strings, [0] primary text and [1] alternate-language text, where [1] falls
        /// back to [0] when empty or when it fails to format. Error paths fill both with the same
        /// resource text and set errorString; the module-info path clears errorString when it finds
        /// text. When substitution runs, oparams[1] to oparams[3] must be boxed floats holding bit,
        /// byte and port.
        /// </summary>
        public string[] GetMsgWith2ndLang(string IOTypeName, uint MsgID, object[] oparams, uint producerId, bool substitution, ref string errorString)
        {
            // Both start empty so the later checks can tell that no text was produced.
            string[] msgString = new string[2] { "", "" };
            // These checks run before any key is built because MakeModKey calls ToUpper on the
            // type name.
            if (m_MsgDefs == null)
            {
                errorString = "Text Lookup Error- diagnostic message table is null";
                msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_TableNull;
                return msgString;
            }

            if (oparams == null)
            {
                errorString = "Text Lookup Error- null parameters";
                msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_ParamNull;
                return msgString;
            }

            if (IOTypeName == null)
            {
                errorString = "Text Lookup Error- module name is null";
                msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_NameNull;
                return msgString;
            }

            if (IOTypeName == "")
            {
                errorString = "Text Lookup Error- module name is empty";
                msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_NameEmpty;
                return msgString;
            }

            if (MsgID < 0)
            {
                errorString = string.Format("Text Lookup Error- invalid diagnostic ID ({0})", MsgID);
                msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_InvalidID;
                return msgString;
            }

            // Any exception below, such as a placeholder index beyond the length of oparams or a
            // parameter that is not a boxed float, ends in the final catch and yields the
            // NoTypeIdMsg text.
            try
            {                
                // Stays empty when no module infos are loaded, so the message key then has no
                // version part.
                string version = string.Empty;
                
                //generate module key for module lookup
                string MODKey = MakeModKey(IOTypeName, producerId);

                // try to find module info if not found just use key
                if (m_ModuleDefs != null)
                {
                    // HybridDictionary returns null for a missing key, which selects the
                    // ModuleInfoNotFound branch further down.
                    BrabeLorDiagnosticModuleInfo dmInfo = (BrabeLorDiagnosticModuleInfo)m_ModuleDefs[MODKey];
                    if (dmInfo != null)
                    {
                        // The module's version chooses the message and the point layout: type
                        // "16DO", ID 12 and version "1.0" look up "16DO_00012_1.0".
                        version = dmInfo.Version;
                        //Raw Msg
                        msgString[0] = string.Format(GetRawDiagnosticMessage(IOTypeName, MsgID, version), oparams);
                        //Alt Msg
                        try
                        {
                            // Only the alternate format is guarded here; its failure gives null,
                            // which the next check replaces with the primary text.
                            msgString[1] = string.Format(GetRawAltDiagnosticMessage(IOTypeName, MsgID, version), oparams);
                        }
                        catch { msgString[1] = null; }
                        if (msgString[1] == null || msgString[1] == string.Empty)
                        {
                            msgString[1] = msgString[0];
                        }

                        //See if there are substitutions
                        if (msgString[0].IndexOf("$VAR_NAME") >= 0)
                        {
                            // A $VAR_NAME marker in the formatted primary text turns point
                            // substitution off even when the caller asked for it.
                            substitution = false;
                        }

                        // the controller does not provide all the data necessary and 
                        // the diagnostic message does not require any special handling
                        // return with no alterations from controller supplied back to browser
                        bool processNecessary = (
                        msgString[0].IndexOf("$W") >= 0 || 
                        msgString[0].IndexOf("$B") >= 0 || 
                        msgString[0].IndexOf("$V") >= 0);
                        // Runs only when substitution is on and the formatted primary text holds
                        // $W, $B or $V; only [0] is tested, so a marker present only in the
                        // alternate text is left in place.
                        if (substitution && processNecessary)
                        { 
                            // find the appropriate point information information
                            bool hssl = false;
                            // HSSL modules take the port-aware path handling $W and $B; other
                            // modules handle only $V.
                            hssl = dmInfo.ContainsHSSL;

                            // Float parameters are rounded by adding .5 and truncating: 2.6 gives
                            // 3 and 2.4 gives 2, while -0.7 gives 0 because truncation goes toward
                            // zero. Index 1 is the bit, 2 the byte and 3 the port.
                            int port = (int)((float)oparams[3] + .5);
                            int bytePart = (int)((float)oparams[2] + .5);
                            int bitPart = (int)((float)oparams[1] + .5);

                            // Uses the version taken from the module info, so module info and
                            // point layout must carry identical version text.
                            string MPOKey = MakePntKey(IOTypeName, version);

                            // if module point info collection contains io module type and version
                            if (DiagnosticModulePointInfos.ContainsKey(MPOKey))
                            {
                                // get module point information from the collection
                                BrabeLorIoModulePointInfo pntInfo = (BrabeLorIoModulePointInfo)DiagnosticModulePointInfos[MPOKey];

                                if (hssl)
                                {
                                    // see if module are hssl module
                                    string portName = string.Empty;
                                    // A port outside 0 to 3 replaces both texts with a resource
                                    // message quoting the ID and the first four parameters; that
                                    // non-empty text then passes the final check and is returned
                                    // with errorString cleared.
                                    if (port < 0 || port > 3)
                                    {
                                        //Report the invalid port in the message
                                        msgString[0] = msgString[1] = string.Format(EgdCoeConfigResources.HSSLIOMessageErrorParm4, MsgID, oparams[0], oparams[1], oparams[2], oparams[3]);
                                    }
                                    // see if param 4 in message is > 0 & < 3
                                    else if (port >= 0 || port <= 3)
                                    {
                                        // Port 0 adds no label; ports 1 to 3 wrap both texts with
                                        // the port label through the HSSLIOMsgAndLinkId format.
                                        if (port > 0)
                                        {
                                            // Port names are counted from 1: port 2 uses
                                            // PortNames[1] when at least two names exist,
                                            // otherwise the generated "Port_S2".
                                            if (dmInfo.PortNames.Length >= port)
                                            {
                                                // use contained port name
                                                portName = dmInfo.PortNames[port - 1];
                                            }
                                            else
                                            {
                                                // use generated port names
                                                portName = HSSL_PORT_LABEL_PREFIX + port.ToString();
                                            }
                                            msgString[0] = string.Format(EgdCoeConfigResources.HSSLIOMsgAndLinkId, portName, msgString[0]);
                                            msgString[1] = string.Format(EgdCoeConfigResources.HSSLIOMsgAndLinkId, portName, msgString[1]);
                                        }

                                        // look for $W
                                        if (msgString[0].IndexOf("$W") >= 0)
                                        {
                                            // $W is tested before $B, so a text containing both
                                            // only has $W replaced.
                                            BrabeLorIoPointInfo pi = null;
                                            string[] ss = null;
                                            string connectedValueKey = String.Empty;

                                            // split the message look for additional module
                                            // description, get module description split if not null
                                            if (!string.IsNullOrEmpty(portName))
                                            {
                                                // A label such as "ELCN - ENI" splits into "ELCN"
                                                // and "ENI", and the second part selects the
                                                // sub-unit whose points are searched; generated
                                                // labels like "Port_S2" have no separator and take
                                                // the plain lookup.
                                                ss = portName.Split(new string[] { " - " }, System.StringSplitOptions.None);
                                            }

                                            // if the message indicates an additional module as in:
                                            // $P1 = ELCN ENI, found where $P1 is port 1 ELCN Port Label, and ENI is the IO Module Type.
                                            // The thinking is: if there is a reference to an additional module.
                                            if (ss != null && ss.Length > 1)
                                            {
                                                // Searches the sub-unit's points at the reported
                                                // byte with bit 0; the connected-variable key then
                                                // uses the found point's offsets, so producer 7,
                                                // sub-unit "ENI", byte 4 and bit 0 give "7_ENI_4_0".
                                                pi = pntInfo.GetPointInfo(ss[1], bytePart, 0);
                                                connectedValueKey = CreateConnectedVarKey(dmInfo.ProducerId.ToString(), ss[1], pi);
                                            }
                                            else // just look for the module IO Module Type as label
                                            {
                                                // Word markers always look at bit 0 of the byte, so
                                                // a word point has to be stored at bit 0 to be
                                                // found.
                                                pi = pntInfo.GetPointInfo(bytePart, 0);
                                                connectedValueKey = CreateConnectedVarKey(dmInfo.ProducerId.ToString(), pi);
                                            }

                                            // With no matching point, the text of the byte
                                            // parameter replaces the marker, so a byte of 4.0 is
                                            // written as "4".
                                            if (pi == null)
                                            {
                                                // when substitution is not found use byte value
                                                msgString[0] = msgString[0].Replace("$W", oparams[2].ToString());
                                                msgString[1] = msgString[1].Replace("$W", oparams[2].ToString());
                                            }
                                            else
                                            {
                                                // deal with potential connected value sub names
                                                String varName = dmInfo.GetConnectedVar(connectedValueKey);
                                                // When the module info maps the key to a variable
                                                // name, it is appended in parentheses, as in "Card
                                                // Status(Valve1)"; otherwise the bare point name is
                                                // used.
                                                String tempName = pi.PointName;
                                                if (String.IsNullOrEmpty(varName) == false)
                                                    tempName = pi.PointName + "(" + varName + ")";

                                                // setup return
                                                msgString[0] = msgString[0].Replace("$W", tempName);
                                                msgString[1] = msgString[1].Replace("$W", tempName);
                                            }
                                        }
                                        else if (msgString[0].IndexOf("$B") >= 0)
                                        {
                                            // Bit markers look up the exact byte and the rounded
                                            // bit.
                                            BrabeLorIoPointInfo pi = pntInfo.GetPointInfo(bytePart, bitPart);
                                            string connectedValueKey = CreateConnectedVarKey(dmInfo.ProducerId.ToString(), pi);

                                            if (pi == null)
                                            {
                                                // when substitution is not found use byte value
                                                float sub = (float)oparams[2] + ((float)oparams[1] / 10);
                                                msgString[0] = msgString[0].Replace("$B", sub.ToString());
                                                msgString[1] = msgString[1].Replace("$B", sub.ToString());
                                            }
                                            else
                                            {
                                                // deal with potential connected value sub names
                                                String varName = dmInfo.GetConnectedVar(connectedValueKey);
                                                String tempName = pi.PointName;
                                                if (String.IsNullOrEmpty(varName) == false)
                                                    tempName = pi.PointName + "(" + varName + ")";

                                                // setup return
                                                msgString[0] = msgString[0].Replace("$B", tempName);
                                                msgString[1] = msgString[1].Replace("$B", tempName);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        errorString = string.Format("HSSL Diagnostic Alarm {0} Param4 has invalid value: RawMsg={1}...Try synchronizing the EGD Config Server", MsgID, msgString[0]);
                                        msgString[0] = msgString[1] = string.Format(EgdCoeConfigResources.ErrorMsgDiag_HSSLParamInvalid, MsgID, msgString[0]);
                                        return msgString;
                                    }
                                }
                                // find a match on substitution symbol
                                else if (msgString[0].IndexOf("$V") >= 0)
                                {
                                    // For modules without HSSL, the rounded port parameter serves
                                    // as the bit position inside the byte.
                                    BrabeLorIoPointInfo pi = pntInfo.GetPointInfo(bytePart, port);
                                    string connectedValueKey = CreateConnectedVarKey(dmInfo.ProducerId.ToString(), pi);

                                    if (pi == null)
                                    {
                                        // when substitution is not found use byte value
                                        float sub = (float)oparams[2] + ((float)oparams[3] / 10);
                                        msgString[0] = msgString[0].Replace("$V", sub.ToString());
                                        msgString[1] = msgString[1].Replace("$V", sub.ToString());
                                    }
                                    else
                                    {
                                        // deal with potential connected value sub names
                                        String varName = dmInfo.GetConnectedVar(connectedValueKey);
                                        String tempName = pi.PointName;
                                        if (String.IsNullOrEmpty(varName) == false)
                                            tempName = pi.PointName + "(" + varName + ")";

                                        // setup return
                                        msgString[0] = msgString[0].Replace("$V", tempName);
                                        msgString[1] = msgString[1].Replace("$V", tempName);
                                    }
                                }
                            }
                            else
                            {
                                // Reached when no layout matches the type and version;
                                // processNecessary is already true inside this branch, so the
                                // missing layout is reported and both texts carry the
                                // ModulePointInfoNotFound resource.
                                if (processNecessary)
                                {
                                    errorString = string.Format("Cannot retrieve point description: Module point information dictionary not found: ID = {0}, PK = {1}, RawMsg = {2}...Try synchronizing the EGD Config Server", MsgID, MPOKey, msgString[0]);
                                    msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_ModulePointInfoNotFound;
                                    return msgString;
                                }
                            }
                        }

                        // Any non-empty primary text counts as found, including resource texts
                        // placed by the HSSL port check above.
                        if (msgString[0] != String.Empty && msgString[0] != null)
                        {
                            errorString = "";
                            return msgString;
                        }
                        // did not retrieve message if id does not exist
                        if (!ContainsDiagnosticMessage(IOTypeName, 0, version))
                        {
                            // Empty primary text means the ID was not found or its text is empty;
                            // whether an entry with ID 0 exists for this type and version decides
                            // between the unknown-module and unknown-ID errors.
                            errorString = string.Format("Text Lookup Error: module {0} not found...Try synchronizing the EGD Config Server", IOTypeName);
                            msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_NoModule;
                            return msgString;
                        }
                        errorString = string.Format("Text Lookup Error: ID {0} not found for module {1}...Try synchronizing the EGD Config Server", MsgID, IOTypeName);
                        msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_NoModuleID;
                        return msgString;
                    }
                    else
                    {
                        // Module infos exist but none has this type and producer ID; the key, such
                        // as "16DO-0007", is quoted in errorString.
                        errorString = string.Format("Cannot retrieve alarm description: Module diagnostic information dictionary not found: ID = {0}, MK = {1}, RawMsg = {2}...Try synchronizing the EGD Config Server", MsgID, MODKey, msgString[0]);
                        msgString[0] = msgString[1] = EgdCoeConfigResources.ErrorMsgDiag_ModuleInfoNotFound;
                        return msgString;
                    }
                }
                else // no module defs present
                {
                    //Raw Msg
                    msgString[0] = string.Format(GetRawDiagnosticMessage(IOTypeName, MsgID, version), oparams);
                    //Alt Msg
                    try
                    {
                        // Without module infos the key has no version, so only unversioned
                        // messages are found, no substitution happens and errorString keeps
                        // whatever the caller passed in.
                        msgString[1] = string.Format(GetRawAltDiagnosticMessage(IOTypeName, MsgID, version), oparams);
                    }
                    catch { msgString[1] = null; }
                    if (msgString[1] == null || msgString[1] == string.Empty)
                    {
                        msgString[1] = msgString[0];
                    }
                    return msgString;
                }

            }
            catch
            {
                // The error text goes into errorString and into both returned strings.
                errorString = string.Format(EgdCoeConfigResources.ErrorMsgDiag_NoTypeIdMsg, IOTypeName, MsgID);
                msgString[0] = msgString[1] = errorString;
                return msgString;
            }
        }

        #region get/make key values

        #region connected io variable key
        /// <summary>
        /// Builds the key for the module info's connected-variable lookup from producer ID,
        /// optional sub-unit and the found point's byte and bit offsets, as in "7_4_3"; a null
        /// point gives the empty string.
        /// </summary>
        private string CreateConnectedVarKey(string producerID, BrabeLorIoPointInfo p)
        {
            return CreateConnectedVarKey(producerID, null, p);
        }
        private string CreateConnectedVarKey(string producerID, string subUnit, BrabeLorIoPointInfo p)
        {
            if (p == null)
                return string.Empty;

            if (string.IsNullOrEmpty(subUnit))
                return producerID + "_" + p.ByteOffset + "_" + p.BitOffset;
            else
                return producerID + "_" + subUnit + "_" + p.ByteOffset + "_" + p.BitOffset;
        }
        #endregion

        #endregion
        
        /// <summary>
        /// Does no lookup: returns a fixed notice as the message and leaves errorString untouched.
        /// </summary>
        [Obsolete("Do not call this method...It is obsolete")]
        public string GetMsg(string IOTypeName, uint AlmID, object[] oparams, ref string errorString)
        {
            string myMsg;

            myMsg = "This method is obsolete... use GetMsg(...) that contains producerID in its signature";

            return myMsg;
        }

        /// <summary>
        /// Get Message
        /// </summary>
        /// <param name="IOTypeName">module type name</param>
        /// <param name="AlmID">message ID to lookup</param>
        /// <param name="oparams">substitution parameters</param>
        /// <param name="producerID">module id</param>
        /// <param name="alternateLanguageSelected">second language is selected</param>
        /// <param name="errorString">error description</param>
        /// <returns>diagnostic message</returns>
        public string GetMsg(string IOTypeName, uint AlmID, object[] oparams, uint producerID, bool alternateLanguageSelected, ref string errorString)
        {
            // Each call runs the full lookup with substitution on and returns one of the two
            // texts.
            if (alternateLanguageSelected)
                return GetMsgWith2ndLang(IOTypeName, AlmID, oparams, producerID, ref errorString)[1];
            else
                return GetMsgWith2ndLang(IOTypeName, AlmID, oparams, producerID, ref errorString)[0];
        }

        /// <summary>
        /// Xml serialization methods.
        /// </summary>
        /// <param name="reader">IXmlTextReaderEx Object</param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // No attributes are read; all data comes from child elements.
            return;

        }

        /// <summary>
        /// Handles three element names, Device with its DiagAlm entries, DiagModuleInfo and
        /// IoModulePointInfo, and returns false for any other name.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            //
            // <Device> DeviceType
            //
            if (reader.Name == "Device")
			{
                //Initialize the DeviceTypeName
                m_sDeviceTypeName = reader.AttrToString("Type");

                //Initialize the userDiagnosticMessage list
				for (string sElement = reader.FirstChild(); sElement != null; sElement = reader.NextChild())
				{
                    // DiagAlm entries may be grouped under a DiagAlms element
                    if (reader.Name == "DiagAlms")
                    {
                        // DiagAlm entries are accepted directly under Device or inside a DiagAlms
                        // group; export writes the grouped form.
                        for (string sAlm = reader.FirstChild(); sAlm != null; sAlm = reader.NextChild())
                        {
                            if (reader.Name == "DiagAlm")
                                ImportDiagAlm(reader);
                        }
                    }
                    // This is the each DiagAlm
                    else if (reader.Name == "DiagAlm")
                    {
                        ImportDiagAlm(reader);
                    }
                }

                return true;
            }            
            //
            // <DiagModuleInfo>
            //            
            else if (reader.Name == "DiagModuleInfo")
            {
                // The module info reads its own content through reader.Import; its Name and
                // ProducerId then form the key, and a later element with the same key is ignored.
                BrabeLorDiagnosticModuleInfo modInfo = new BrabeLorDiagnosticModuleInfo();
                reader.Import(modInfo);

                // create module info defs if nulll
                if (m_ModuleDefs == null) m_ModuleDefs = new HybridDictionary(true);

                // add module info keyed by io module and producer id
                string MODkey = MakeModKey(modInfo.Name, modInfo.ProducerId);
                if (!m_ModuleDefs.Contains(MODkey)) m_ModuleDefs.Add(MODkey, modInfo);

                return true;
            }           
            //
            // <IoModulePointInfo>
            // <IoModulePointInfo>
            //    <Module Type="16DO" Version="0.0.0.1">
            //       <PData Name="Card Status" Byte="0" Bit="0" />
            //       <PData Name="Communications Failure" Byte="0" Bit="1" />
            //    </Module>
            //    <Module Type="16DO" Version="0.0.0.2">
            //       <PData Name="Card Status" Byte="0" Bit="0" />
            //       <PData Name="Communications Failure" Byte="0" Bit="1" />
            //    </Module>
            // </IoModulePointInfo>
            //            
            else if (reader.Name == "IoModulePointInfo")
            {
                // Point layouts can arrive over several IoModulePointInfo elements; the table is
                // created once and shared across them.
                if (m_ModulePointDefs == null) m_ModulePointDefs = new Hashtable();

                for (string sElement = reader.FirstChild(); sElement != null; sElement = reader.NextChild())
                {
                    // this is the module
                    if (reader.Name == "Module")
                    {
                        // create the module point info
                        string type = reader.AttrToString("Type");
                        string version = reader.AttrToString("Version");
                        // A new layout is filled with every PData child before the key check, so a
                        // duplicate is parsed and then discarded.
                        BrabeLorIoModulePointInfo modPointInfo = new BrabeLorIoModulePointInfo(type, version);

                        // add io module to collection of module infos
                        for (string sPoint = reader.FirstChild(); sPoint != null; sPoint = reader.NextChild())
                        {
                            // this is the point info
                            if (reader.Name == "PData")
                            {
                                // create a new point info
                                string pointName = reader.AttrToString("Name");
                                int pointByteoffset = reader.AttrToInt32("Byte");
                                int pointBitoffset = reader.AttrToInt32("Bit");
                                // SubUnit is optional; points without it get the empty string, and
                                // export omits the attribute in that case.
                                string subUnit = string.Empty;
                                if (reader.HasAttribute("SubUnit"))
                                {
                                    subUnit = reader.AttrToString("SubUnit");
                                }
                                BrabeLorIoPointInfo pointInfo = new BrabeLorIoPointInfo(pointName, pointByteoffset, pointBitoffset, subUnit);

                                // add it
                                modPointInfo.AddPointInfo(pointInfo);
                            }
                        }

                        // add modPointInfo to point defs using io module_version as key
                        string key = MakePntKey(type, version);
                        // The first layout for a type and version wins.
                        if (!m_ModulePointDefs.ContainsKey(key)) m_ModulePointDefs.Add(key, modPointInfo);
                    }
                }

                return true;
            }            

            return false;
        }

        /// <summary>
        /// Missing attributes keep the defaults, ID 0 and empty text and version; an empty version
        /// makes the message key unversioned.
        /// </summary>
        private void ImportDiagAlm(IXmlTextReaderEx reader)
        {
            string sIoType = "";
            uint iMsgID = 0;
            string sMsg = "";
            string sAltMsg = "";
            string sVersion = "";

            // IOType is read unconditionally; for the ID, AlmID wins over MsgID when both are
            // present, and export writes AlmID.
            sIoType = reader.AttrToString("IOType");

            //adjust for the new column AlmID
            if (reader.HasAttribute("AlmID"))
                iMsgID = reader.AttrToUInt32("AlmID");
            else if (reader.HasAttribute("MsgID"))
                iMsgID = reader.AttrToUInt32("MsgID");

            if (reader.HasAttribute("Msg"))
                sMsg = reader.AttrToString();

            if (reader.HasAttribute("AltMsg"))
                sAltMsg = reader.AttrToString();

            if (reader.HasAttribute("Version"))
                sVersion = reader.AttrToString();

            // Goes through AddMsg, so a repeated type, ID and version keeps the text first read.
            AddMsg(sIoType, iMsgID, sMsg, sAltMsg, sVersion);
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            return;
        }

        /// <summary>
        /// Writes Device with its sorted DiagAlms, closes Device, then IoModulePointInfo, then one
        /// DiagModuleInfo per module; ImportXmlElement reads each of these back by element name.
        /// </summary>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            writer.WriteStartElement("Device");
            writer.WriteAttr("Type", DeviceTypeName);

            // first log messages if msg defs have been prepopulated
            if (MsgDefCount > 0)
            {
                //sort it before writing, making hash set into array list
                ArrayList sortList = new ArrayList();

                // add message defs to be sorted
                foreach (DictionaryEntry de in m_MsgDefs)
                {
                    // Entries are copied into a list because a Hashtable has no order, and the
                    // comparer gives a stable type, ID and version order in the file.
                    sortList.Add((MsgDef)de.Value);
                }

                // create a comparer for sorting message defs
                IComparer myComparer = new SortDiag();

                // sort the defs
                sortList.Sort(myComparer);

                //for each entry, insert:
                writer.WriteStartElement("DiagAlms");
                foreach (MsgDef md in sortList)
                {
                    writer.WriteStartElement("DiagAlm");
                    writer.WriteAttr("IOType", md.IOType);
                    // Version is written even when empty, and an empty Version reads back as an
                    // unversioned key.
                    writer.WriteAttr("AlmID", md.MsgID);
                    writer.WriteAttr("Version", md.Version);
                    // write out raw msg and alt status when its pre populated
                    if (md.Msg != null && md.Msg.Length > 0)
                    {
                        // AltMsg is written only together with a non-empty Msg, so an alternate
                        // text stored under an empty primary text is not saved.
                        writer.WriteAttr("Msg", md.Msg);

                        if (md.AltMsg != null && md.AltMsg.Length > 0)
                        {
                            writer.WriteAttr("AltMsg", md.AltMsg);
                        }
                    }

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // Device is closed even when no messages exist, so the file still holds a Device
            // element carrying only Type.
            writer.WriteEndElement();

            if (PntDefCount > 0)
            {
                // each module defintion point definition
                writer.WriteStartElement("IoModulePointInfo");

                // for each module point definition
                foreach (DictionaryEntry item in m_ModulePointDefs)
                    {
                        // Entries of any other type are skipped; the live table is reachable
                        // through DiagnosticModulePointInfos, so it may contain other objects.
                        BrabeLorIoModulePointInfo mpi = item.Value as BrabeLorIoModulePointInfo;
                        if (mpi != null)
                        {
                            writer.WriteStartElement("Module");

                            // write module type and version attrivutes
                            writer.WriteAttr("Type", mpi.ModuleType);
                            writer.WriteAttr("Version", mpi.Version);

                            // for each point info in collection
                            foreach (BrabeLorIoPointInfo pi in mpi.PointInfos)
                            {
                                // write point info name, byte offset, bot offset
                                writer.WriteStartElement("PData");
                                writer.WriteAttr("Name", pi.PointName);
                                writer.WriteAttr("Byte", pi.ByteOffset);
                                writer.WriteAttr("Bit", pi.BitOffset);

                                if (!string.IsNullOrEmpty(pi.SubUnit))
                                {
                                    writer.WriteAttr("SubUnit", pi.SubUnit);
                                }

                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement();
                        }
                    }

                // end tag of module point defintions
                writer.WriteEndElement();
            }

            // write out the module defs after
            if (m_ModuleDefs != null && m_ModuleDefs.Count > 0)
            {
                foreach (BrabeLorDiagnosticModuleInfo di in m_ModuleDefs.Values)
                {
                    // Each module info writes its own content under a DiagModuleInfo element, the
                    // name ImportXmlElement looks for.
                    writer.Export(di, "DiagModuleInfo");
                }
            }
        }

        // add message info the msg defs
        public void AddMsg(string IOTypeName, uint AlmID, string RawMsg, string RawAltMsg, string version)
        {
            try
            {
                // Created here on the first message so earlier callers of the table can treat null
                // as empty.
                if (m_MsgDefs == null) m_MsgDefs = new Hashtable();
                string MSGKey = MakeMsgKey(IOTypeName, AlmID, version);
                // A key already present is skipped silently, so the first text for a type, ID and
                // version stays.
                if (!m_MsgDefs.ContainsKey(MSGKey))
                    m_MsgDefs.Add(MSGKey, new MsgDef(IOTypeName, AlmID, version, RawMsg, RawAltMsg));
            }
            catch (TalbeDex)
            {
                // A TalbeDex raised inside is replaced by a new one carrying the duplicate-ID
                // resource text and the ID.
                throw new TalbeDex(CommonExceptionResources.DuplicateAlarmID, AlmID);
            }
        }
        public void AddMsg(string IOTypeName, uint AlmID, string RawMsg)
        {
            // Stores an unversioned entry with no alternate text.
            AddMsg(IOTypeName, AlmID, RawMsg, String.Empty, String.Empty);
        }
        /// <summary>
        /// The type is upper-cased and the ID padded to five digits: ("16do", 12, "") gives
        /// "16DO_00012", and with version "1.0" gives "16DO_00012_1.0".
        /// </summary>
        public string MakeMsgKey(string IOTypeName, uint AlmID, string version)
        {
            if (version == String.Empty)
                return string.Format("{0}_{1:D5}", IOTypeName.ToUpper(), AlmID);
            else
                return string.Format("{0}_{1:D5}_{2}", IOTypeName.ToUpper(), AlmID, version);
        }
        /// <summary>
        /// Producer ID padded to at least four digits: ("16do", 7) gives "16DO-0007", while 12345
        /// gives "16DO-12345".
        /// </summary>
        public string MakeModKey(string moduleType, uint producerID)
        {
            return string.Format("{0}-{1:D4}", moduleType.ToUpper(), producerID);
        }
        public string MakePntKey(string moduleType, string version)
        {
            return string.Format("{0}_{1}", moduleType.ToUpper(), version);
        }
        public void SetDeviceTypeName(string DeviceTypeName)
        {
            // Upper-cases the given name, so a null argument throws.
            m_sDeviceTypeName = DeviceTypeName.ToUpper();
        }

        // combine two specs into one
        public void AddToRawMsgDefsFrom(BrabeLorDiagnoticMsgDefs anotherDiagMsgDefs)
        {
            // add in message info
            if (anotherDiagMsgDefs == null) return;

            // Only copies when the other instance has entries, which also skips its null tables.
            if (anotherDiagMsgDefs.MsgDefCount > 0)
            {
                if (m_MsgDefs == null) m_MsgDefs = new Hashtable();

                // Reads the other instance's private table directly; keys already here win, and
                // added values are the same object references, not copies.
                foreach (DictionaryEntry de in anotherDiagMsgDefs.m_MsgDefs)
                {
                    if (!m_MsgDefs.ContainsKey(de.Key))
                    {
                        m_MsgDefs.Add(de.Key, de.Value);
                    }
                }
            }

            if (anotherDiagMsgDefs != null && anotherDiagMsgDefs.ModDefCount > 0)
            {
                // Created without the case-insensitive flag; the copied keys came from MakeModKey
                // and are already upper-cased.
                if (m_ModuleDefs == null) m_ModuleDefs = new HybridDictionary();

                foreach (DictionaryEntry de in anotherDiagMsgDefs.m_ModuleDefs)
                {
                    if (!m_ModuleDefs.Contains(de.Key))
                    {
                        m_ModuleDefs.Add(de.Key, de.Value);
                    }
                }
            }

            if (anotherDiagMsgDefs != null && anotherDiagMsgDefs.PntDefCount > 0)
            {
                if (m_ModulePointDefs == null) m_ModulePointDefs = new Hashtable();

                // Layouts are shared with the other instance, so adding points to one later shows
                // in both.
                foreach (DictionaryEntry de in anotherDiagMsgDefs.m_ModulePointDefs)
                {
                    if (!m_ModulePointDefs.ContainsKey(de.Key))
                    {
                        m_ModulePointDefs.Add(de.Key, de.Value);
                    }
                }
            }
        }
	}
}
