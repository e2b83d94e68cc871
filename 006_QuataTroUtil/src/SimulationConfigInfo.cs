/*
 * Decrypts a device configuration file, parses its XML and keeps per-model lookup tables for
 * device type, minimum period, protocol, variables and network address. Load reads the file
 * through a Rijndael decryptor into an XmlDocument, then clears all tables with Init and fills
 * them from each Device element. The getters only read these tables; each returns a fixed fallback
 * when a model name is absent. All tables are rebuilt on each successful Load, so the getters see
 * data from the most recent file that got past decryption and XML loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml;

namespace QuataTro.Util
{
#pragma warning disable 1591
    public class SimulationConfigInfo : QuataTro.Automation.ISimulationConfigInfo
    {
        /// <summary>
        /// Keyed by model name; each value maps a variable's base name (array suffix removed) to
        /// its ModelVariable.
        /// </summary>
        private Dictionary<string, Dictionary<string, QuataTro.Automation.IVariable>> _ModelVariables;
        private Dictionary<string, IPAddress> _ModelIPAddresses;
        private Dictionary<string, IPAddress> _ModelSubnetMasks;
        private Dictionary<string, string> _ModelNetworkNames;
        private Dictionary<string, QuataTro.Automation.ModelType> _ModelTypes;
        /// <summary>
        /// Holds only periods that parsed as integers; missing or non-numeric Period attributes
        /// leave no entry.
        /// </summary>
        private Dictionary<string, int> _MinimumPeriods;
        private Dictionary<string, string> _ModelProtocols;
        private string _LoadedFile;

        /// <summary>
        /// Init runs here so the getters find empty tables instead of null before any Load.
        /// </summary>
        public SimulationConfigInfo()
        {
            Init();
        }

        /// <summary>
        /// Loads a Simulation config file such as the ControlLogic.odb.
        /// </summary>
        /// <param name="filePath">Path to the Simulation DB file</param>
        /// <returns>True if the file was successfully loaded; otherwise, false.</returns>
        /// <remarks>
        /// Not all of the file is parsed; just all of the Models and their IP addresses are enumerated
        /// </remarks>
        public bool Load(string filePath)
        {
            // Opened with FileShare.Read so other readers may keep the file open while it is
            // decrypted.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Both arrays are 16 bytes, matching the 128-bit block size Rijndael uses here for the
            // IV.
            byte[] Key64 = new byte[16]; // KEY_PLACEHOLDER
            byte[] IV64 = new byte[16]; // IV_PLACEHOLDER
            RijndaelManaged tDecrMgr = new RijndaelManaged();
            CryptoStream tDecryptor = new CryptoStream(fs, tDecrMgr.CreateDecryptor(Key64, IV64), CryptoStreamMode.Read);
            XmlDocument tDecryptedDoc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities referenced
            // by the decrypted text.
            tDecryptedDoc.XmlResolver = null;
            tDecryptedDoc.Load(tDecryptor);
            tDecryptor.Close();
            fs.Close();
            
            XmlNamespaceManager DOMnsmgr = new XmlNamespaceManager(tDecryptedDoc.NameTable);
            DOMnsmgr.AddNamespace("ots", "http://ixvazo.com/OTS/");

            // Called only after the document has loaded, so a file that fails to decrypt or parse
            // throws above and the tables from the previous Load stay intact.
            Init();
            XmlNodeList Models = tDecryptedDoc.DocumentElement.SelectNodes("ots:Device", DOMnsmgr);
            if (Models != null)
            {
                foreach (XmlNode Model in Models)
                {
                    string ModelName = Model.Attributes["Name"].Value;
                    string ModelType = Model.Attributes["DeviceType"].Value;
                    // DeviceType is upper-cased first, so it must match an upper-case member name;
                    // an unmatched name makes Enum.Parse throw and stops the whole Load.
                    QuataTro.Automation.ModelType enumType = (QuataTro.Automation.ModelType)Enum.Parse(typeof(QuataTro.Automation.ModelType), ModelType.ToUpperInvariant());

                    // Add throws on a repeated model Name, so each Device must have a distinct
                    // Name.
                    _ModelTypes.Add(ModelName, enumType);

                    if (Model.Attributes["Period"] != null)
                    {
                        int iPeriod;
                        if (int.TryParse(Model.Attributes["Period"].Value, out iPeriod))
                        {
                            _MinimumPeriods.Add(ModelName, iPeriod);
                        }
                    }
                    if (Model.Attributes["Protocol"] != null)
                    {
                        _ModelProtocols.Add(ModelName, Model.Attributes["Protocol"].Value);
                    }

                    XmlNodeList ModelVariableNodeList = Model.SelectNodes("ots:Variable", DOMnsmgr);
                    if (ModelVariableNodeList != null)
                    {
                        var Variables = new Dictionary<string, QuataTro.Automation.IVariable>(ModelVariableNodeList.Count);
                        foreach (XmlNode MNode in ModelVariableNodeList)
                        {
                            var v = new ModelVariable();

                            string varName = MNode.Attributes["Name"].Value;
                            // Splits an array suffix from the name: "Flow[10]" becomes name "Flow"
                            // with ArrayLength 10; if the text in brackets is not an integer, the
                            // full name including brackets is kept.
                            if (varName.EndsWith("]") && varName.Contains("["))
                            {
                                int startIdx = varName.IndexOf('[');
                                int endIdx = varName.LastIndexOf(']');
                                string arrLen = varName.Substring(startIdx+1, endIdx-startIdx-1);
                                // Two dimensions: "Temp[3,4]" gives startIdx 4 and endIdx 8, so
                                // arrLen is "3,4", RowCnt 3, ColCnt 4, ArrayLength 3 and name
                                // "Temp".
                                if (arrLen.Contains(","))
                                {
                                    string[] dims = arrLen.Split(',');
                                    // Any other comma count skips this variable entirely; it is
                                    // not added to Variables.
                                    if (dims == null || dims.Length != 2) continue;
                                    int rowCnt = 0;
                                    if (int.TryParse(dims[0], out rowCnt))
                                        v.RowCnt = rowCnt;
                                    int colCnt = 0;
                                    if (int.TryParse(dims[1], out colCnt))
                                        v.ColCnt = colCnt;
                                    v.IsMultidimensional = true;
                                    // The name is stripped even if either dimension failed to
                                    // parse, leaving that count at 0.
                                    varName = varName.Substring(0, startIdx);
                                    v.ArrayLength = rowCnt;
                                }
                                else
                                {
                                    if (int.TryParse(arrLen, out int arrayLength))
                                    {
                                        varName = varName.Substring(0, startIdx);
                                        v.ArrayLength = arrayLength;
                                    }
                                }
                            }
                            v.Name = varName;
                            v.DataType = (QuataTro.Automation.DataType)MNode.Attributes["DataType"].Value;
                            if (MNode.Attributes["Description"]!=null)
                            {
                                v.Description = MNode.Attributes["Description"].Value;
                            }
                            if (MNode.Attributes["AltDescription"] != null)
                            {
                                v.DescriptionAlt = MNode.Attributes["AltDescription"].Value;
                            }
                            if (MNode.Attributes["Unit"] != null)
                            {
                                v.Units = MNode.Attributes["Unit"].Value;
                            }
                            if (MNode.Attributes["RangeHigh"]!=null)
                            {
                                double double1;
                                if (double.TryParse(MNode.Attributes["RangeHigh"].Value, out double1))
                                {
                                    v.DisplayHigh = double1;
                                }
                            }
                            if (MNode.Attributes["RangeLow"] != null)
                            {
                                double double2;
                                if (double.TryParse(MNode.Attributes["RangeLow"].Value, out double2))
                                {
                                    v.DisplayLow = double2;
                                }
                            }
                            if (MNode.Attributes["Access"] != null)
                            {
                                var accessStr = MNode.Attributes["Access"].Value;
                                // Unlike DeviceType, Access is parsed as written, so its case must
                                // match the enum member; an unknown value throws.
                                var access = (QuataTro.Automation.Access) Enum.Parse(typeof(QuataTro.Automation.Access), accessStr);
                                v.Access = access;
                            }
                            // The indexer is used, so a repeated variable name within one model
                            // replaces the earlier entry rather than throwing.
                            Variables[v.Name] = v;
                        }
                        _ModelVariables[ModelName] = Variables;
                    }

                    XmlNode NetNode = Model.SelectSingleNode("ots:Address", DOMnsmgr);
                    if (NetNode != null)
                    {
                        var ipStr = NetNode.Attributes["IPAddress"].Value;
                        // Unparsable address text is skipped; the getter then falls back to
                        // IPAddress.None.
                        if (IPAddress.TryParse(ipStr, out IPAddress ip) == true)
                        {
                            _ModelIPAddresses.Add(ModelName, ip);
                        }

                        // Both IPAddress and SubnetMask attributes are read without null checks,
                        // so an Address element lacking either one makes Load throw.
                        var subnetMaskStr = NetNode.Attributes["SubnetMask"].Value;
                        if (IPAddress.TryParse(subnetMaskStr, out ip) == true)
                        {
                            _ModelSubnetMasks.Add(ModelName, ip);
                        }

                        if (NetNode.Attributes["NetworkName"] != null)
                        {
                            string networkName = NetNode.Attributes["NetworkName"].Value;
                            _ModelNetworkNames.Add(ModelName, networkName);
                        }
                    }
                }
            }
            // Set last because Init cleared it; reaching here returns true, while failures in the
            // steps above surface as exceptions.
            _LoadedFile = filePath;
            return true;
        }

        public string FilePath => _LoadedFile;

        private void Init()
        {
            _ModelVariables = new Dictionary<string, Dictionary<string, QuataTro.Automation.IVariable>>();
            _ModelIPAddresses = new Dictionary<string, IPAddress>();
            _ModelSubnetMasks = new Dictionary<string, IPAddress>();
            _ModelNetworkNames = new Dictionary<string, string>();
            _ModelTypes = new Dictionary<string, QuataTro.Automation.ModelType>();
            _MinimumPeriods = new Dictionary<string, int>();
            _ModelProtocols = new Dictionary<string, string>();
            _LoadedFile = null;
        }

        /// <summary>
        /// Built from the variable table, not from _ModelTypes, so it lists only models that
        /// received a variable dictionary; a fresh list is returned each call.
        /// </summary>
        public List<string> ModelNames => new List<string>(_ModelVariables.Keys);

        public IPAddress GetIPAddress(string modelName)
        {
            if (_ModelIPAddresses.ContainsKey(modelName))
                return _ModelIPAddresses[modelName];
            return IPAddress.None;
        }
        public IPAddress GetSubnetMask(string modelName)
        {
            if (_ModelSubnetMasks.ContainsKey(modelName))
                return _ModelSubnetMasks[modelName];
            return IPAddress.None;
        }
        /// <summary>
        /// Falls back to ModelType.Unknown when the model name was not loaded.
        /// </summary>
        public QuataTro.Automation.ModelType GetModelType(string modelName)
        {
            if (_ModelTypes.ContainsKey(modelName))
                return _ModelTypes[modelName];
            return QuataTro.Automation.ModelType.Unknown;
        }
        /// <summary>
        /// Returns the stored dictionary itself, so callers that modify it change this object's
        /// data; null means the model has no variable table.
        /// </summary>
        public IDictionary<string, QuataTro.Automation.IVariable> GetVariables(string modelName)
        {
            if (_ModelVariables.ContainsKey(modelName))
                return _ModelVariables[modelName];
            return null;
        }

        public string GetNetworkName(string modelName)
        {
            if (_ModelNetworkNames.ContainsKey(modelName))
                return _ModelNetworkNames[modelName];
            return string.Empty;
        }

        /// <summary>
        /// Int32.MaxValue signals no usable period, so callers taking a minimum over models are
        /// unaffected by models without one.
        /// </summary>
        public int GetMinimumPeriod(string modelName)
        {
            if (_MinimumPeriods.ContainsKey(modelName))
                return _MinimumPeriods[modelName];
            return Int32.MaxValue;
        }

        /// <summary>
        /// An empty string means the Device had no Protocol attribute or the model is unknown.
        /// </summary>
        public string GetProtocol(string modelName)
        {
            if (_ModelProtocols.ContainsKey(modelName))
                return _ModelProtocols[modelName];
            return string.Empty;
        }
    }
}
#pragma warning restore 1591
