/*
 * Holds an in-memory summary of a configuration: per-node entries keyed by producer id and name,
 * each with a set of document entries keyed by document type and carrying optional configuration
 * and modification times. ImportXml reads the summary's attributes and NodeSummary children, then
 * lifts a node carried inside one specific config extension out into a separate global-documents
 * node. ExportXml writes the same shape back and, by default, moves the producer-id-0 node (or the
 * separate global node) back into that extension, so the two calls round-trip. Each node
 * collection guards its list with its SyncRoot and drops its name cache on every change.
 */
namespace CalleRia.EgdConfig
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using EgdCfgClientLibrary;
    using QuataTro.Automation;
    using QuataTro.Util;

    /// <summary>
    /// Egd Configuration Summary
    /// </summary>
    [Serializable]
    public class EgdCoeConfigurationSummary : EgdCoeExtesionableBase,
            IEgdConfigurationSummary,
            IStandardEgdXmlDocument,
            IHasConfigExtensions,
            IXmlAble,
            IXmlSerializable
    {
        /// <summary>
        /// Registers the root element name once per type, before any instance exists, so an XML
        /// reader can map that element name to this class.
        /// </summary>
        static EgdCoeConfigurationSummary()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdCoeConfigurationSummary), XmlElementName);
        }

        /// <summary>
        /// Initializes a new instance of the EgdCoeConfigurationSummary class.
        /// </summary>
        public EgdCoeConfigurationSummary()
        {
            // The node collection must exist before Clear runs, because Clear empties it; Clear
            // also sets the spec version and stamps the config time with the current local time.
            m_IncludeGlobalDocumentsInMainXml = false;
            m_NodeSummaries = new NodeSummaryCollection();
            Clear();
            return;
        }

        /// <summary>
        /// Initializes a new instance of the EgdCoeConfigurationSummary class.
        /// </summary>
        public EgdCoeConfigurationSummary(EgdCoeConfigurationSummary other)
        {
            // The global-documents node is not copied here, so a copy built this way only finds
            // global documents through a producer-id-0 entry in its node list.
            m_IncludeGlobalDocumentsInMainXml = other.m_IncludeGlobalDocumentsInMainXml;
            m_EgdSpecVersion = other.m_EgdSpecVersion;
            // This copies the time object's reference, so the copy and the source share one time
            // object: ImportXml sets Seconds on it in place and that change shows in both, while
            // the ConfigTime setter swaps in a new object and separates them.
            m_ConfigTime = other.m_ConfigTime;
            // The collection copy constructor wraps every node in a new NodeSummary, so nodes
            // added to or removed from the copy do not affect the source's list.
            m_NodeSummaries = new NodeSummaryCollection(other.m_NodeSummaries);
            return;
        }

        public const String XmlNamespace = "http://geindustrial.com/EGD";
        public const String XmlElementName = "ConfigurationSummary";

        protected string m_EgdSpecVersion;
        private EgdTimeSpec m_ConfigTime;
        private NodeSummaryCollection m_NodeSummaries;
        private bool m_IncludeGlobalDocumentsInMainXml;

        /// <summary>
        /// Clear.
        /// </summary>
        public void Clear()
        {
            // Clear resets state without rebuilding the collection, so references handed out
            // through NodeSummaries stay valid after a Clear.
            m_EgdSpecVersion = "3.04";
            m_ConfigTime = new EgdTimeSpec(DateTime.Now);
            m_NodeSummaries.Clear();
            return;
        }

        /// <summary>
        /// DocType.
        /// </summary>
        public EgdConfigDocType DocType
        {
            get
            {
                return EgdConfigDocType.ConfigurationSummary;
            }
        }

        /// <summary>
        /// EgdSpecVersion.
        /// </summary>
        public string EgdSpecVersion
        {
            get
            {
                return m_EgdSpecVersion;
            }
        }

        /// <summary>
        /// ProducerId.
        /// </summary>
        public uint ProducerId
        {
            get
            {
                // A summary document is not tied to one producer, so the producer id is always 0
                // and MustHaveProducerId is always false.
                return 0;
            }
        }

        /// <summary>
        /// MustHaveProducerId.
        /// </summary>
        public bool MustHaveProducerId
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ConfigTime.
        /// </summary>
        public IEgdTimeSpec ConfigTime
        {
            get
            {
                return m_ConfigTime;
            }
            set
            {
                // Builds a new time from the value's seconds and nanoseconds, so later changes to
                // the caller's object are not seen here; a null value throws here.
                m_ConfigTime = new EgdTimeSpec(value.Seconds, value.Nanoseconds);
                return;
            }
        }

        /// <summary>
        /// NodeSummaries.
        /// </summary>
        public IEgdNodeSummaryCollection NodeSummaries
        {
            get
            {
                return m_NodeSummaries;
            }
        }

        /// <summary>
        /// Producer id 0 is reserved for global documents: such requests go to the separate global
        /// node rather than the list, and any other id is found or appended unnamed in the list.
        /// </summary>
        public IEgdNodeSummary EnsureExists(uint producerId)
        {
            IEgdNodeSummary ns;
            if (0 == producerId)
            {
                // If the list already has a producer-id-0 entry, GlobalDocumentsSummary returns it
                // and no separate node is created.
                ns = GlobalDocumentsSummary;
                if (null == ns)
                {
                    // The new global node is kept in its own field, not in m_NodeSummaries, so
                    // NodeSummaries.Count and enumeration do not include it.
                    ns = m_GlobalDocumentsSummary = new NodeSummary("GlobalDocuments", 0);
                }
                return ns;
            }
            return NodeSummaries.EnsureExists(producerId);
        }

        private NodeSummary m_GlobalDocumentsSummary;
        /// <summary>
        /// Gets the node summary that contains the master symbol table and node datasets doc summaries.
        /// </summary>
        public IEgdNodeSummary GlobalDocumentsSummary
        {
            get
            {
                // The separate global node wins; only when it is unset does the lookup fall back
                // to a list entry with producer id 0, and it returns null when neither exists.
                IEgdNodeSummary gbls = m_GlobalDocumentsSummary;
                if (null == gbls)
                {
                    gbls = NodeSummaries[0];
                }
                return gbls;
            }
        }

        /// <summary>
        /// Gets the master symbol table document summary.
        /// </summary>
        public IEgdNodeDocumentSummary MasterSymbolTableSumary
        {
            get
            {
                IEgdNodeSummary gbls = GlobalDocumentsSummary;
                if (null == gbls)
                {
                    return null;
                }
                // The document-type indexer returns null for a missing type, so this property is
                // null both when there is no global node and when that node lacks the document.
                IEgdNodeDocumentSummary mst = gbls.Documents[EgdConfigDocType.MasterSymbolTable];
                return mst;
            }
        }

        /// <summary>
        /// Validate.
        /// </summary>
        public IEgdValidationResult[] Validate()
        {
            // Only the spec version string is checked; node and document entries are not validated
            // here, and an empty array means no problems were found.
            var results = new System.Collections.ArrayList();

            ValidateMethods.EGDSpecVersion(m_EgdSpecVersion, results);

            return (IEgdValidationResult[])results.ToArray(typeof(IEgdValidationResult));
        }

        /// <summary>
        /// IncludeGlobalDocumentsInMainXml
        /// </summary>
        private bool IncludeGlobalDocumentsInMainXml
        {
            get
            {
                return m_IncludeGlobalDocumentsInMainXml;
            }
            set { m_IncludeGlobalDocumentsInMainXml = value; }
        }

        public object ImportXml(IXmlTextReaderEx reader)
        {
            // ConfigTimeSecs is read without a presence check, while ConfigTimeNSecs is optional;
            // when that attribute is absent, the nanoseconds keep whatever value m_ConfigTime held
            // before the import.
            m_EgdSpecVersion = reader.AttrToString("EGDSpecVersion");
            // Sets the field's current time object in place, so m_ConfigTime must be non-null
            // before import; the default constructor ensures this through Clear.
            m_ConfigTime.Seconds = reader.AttrToUInt32("ConfigTimeSecs");
            if (reader.HasAttribute("ConfigTimeNSecs"))
            {
                m_ConfigTime.Nanoseconds = reader.AttrToInt32();
            }
            // Children are walked in document order; NodeSummary and EGDConfigExtension elements
            // are consumed, and anything else is skipped so unknown content does not stop the
            // import.
            for (string nTag = reader.FirstChild(); null != nTag; nTag = reader.NextChild())
            {
                if (reader.Name == "NodeSummary")
                {
                    var ns = new NodeSummary();
                    // The reader fills the node through its IXmlSerialize members, and the
                    // internal Add stores this exact instance without the name or producer-id
                    // duplicate checks.
                    reader.Import(ns);
                    m_NodeSummaries.Add(ns);
                }
                else if (reader.Name == "EGDConfigExtension")
                {
                    ImportXmlElement(reader);
                }
                else
                {
                    reader.SkipUnrecognizedElement();
                }
            }
            // After all children are read, the extension list is searched for the one company and
            // extension code that ExportXml uses to carry the global-documents node.
            if (HasConfigExtensions)
            {
                IEgdConfigExtension ext = null;
                foreach (IEgdConfigExtension ie in ConfigExtensions)
                {
                    // Both strings must match exactly (ordinal, case-sensitive), and only the
                    // first matching extension is used.
                    if (0 == string.CompareOrdinal(ie.Company, "http://pdweb.salem.ge.com")
                        && 0 == string.CompareOrdinal(ie.ExtensionCode, "ConfigSummaryGlobalDocuments"))
                    {
                        ext = ie;
                        break;
                    }
                }
                if (null != ext)
                {
                    var ns = new NodeSummary();
                    // The extension's inner XML is parsed as a NodeSummary; only if that succeeds
                    // is the extension removed, so a failed parse leaves the extension in place
                    // for re-export.
                    if (XmlDocReader.ReadString(ext.InnerXml, null, ns) is NodeSummary im)
                    {
                        ConfigExtensions.Remove(ext);
                        // The parsed node becomes the separate global node, which
                        // GlobalDocumentsSummary and EnsureExists(0) return in preference to any
                        // producer-id-0 list entry.
                        m_GlobalDocumentsSummary = im;
                    }
                }
            }
            return this;
        }

        public void ExportXml(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
            // The stored spec version is overwritten before writing, so an imported version string
            // is replaced in both the output and this object.
            m_EgdSpecVersion = "3.04";
            writer.WriteAttr("EGDSpecVersion", m_EgdSpecVersion);
            writer.WriteAttr("ConfigTimeSecs", m_ConfigTime.Seconds);
            writer.WriteAttr("ConfigTimeNSecs", m_ConfigTime.Nanoseconds);
            writer.WriteAttr("xmlns", XmlNamespace);
            // Inlines the separate global node as a plain NodeSummary only when globals belong in
            // the main XML and the list has no producer-id-0 entry, so it is not written twice.
            if (IncludeGlobalDocumentsInMainXml && null == m_NodeSummaries[0] && null != m_GlobalDocumentsSummary)
            {
                writer.Export(m_GlobalDocumentsSummary, "NodeSummary");
            }
            NodeSummary ns2 = null;
            // The cast is valid because every Add overload stores a NodeSummary; with globals kept
            // out of the main XML, a producer-id-0 entry is held back, and if several exist only
            // the last is kept.
            foreach (NodeSummary ns in m_NodeSummaries)
            {
                if (!IncludeGlobalDocumentsInMainXml && 0 == ns.ProducerId)
                {
                    ns2 = ns;
                    continue;
                }
                writer.Export(ns, "NodeSummary");
            }
            // Other config extensions are written before the global-documents extension, so the
            // global one comes last among the children.
            ExportXmlElements(writer);
            if (!IncludeGlobalDocumentsInMainXml)
            {
                if (null == ns2)
                {
                    // The held-back list entry takes priority; the separate global node is used
                    // only when the list had no producer-id-0 entry.
                    ns2 = m_GlobalDocumentsSummary;
                }
                if (null != ns2)
                {
                    // The company and code must match the pair ImportXml searches for, or the
                    // global node would be read back as an ordinary extension.
                    var ext = new EgdCoeConfigExtension("http://pdweb.salem.ge.com", "ConfigSummaryGlobalDocuments");
                    writer.WriteStartElement("EGDConfigExtension");
                    ext.ExportXmlAttributes(writer);
                    writer.Export(ns2, "NodeSummary");
                    writer.WriteEndElement();
                }
            }
            return;
        }

        #region InnerClasses

        /// <summary>
        /// Collection of node summaries.
        /// </summary>
        public class NodeSummaryCollection :
            IEgdNodeSummaryCollection,
            ICollection
        {
            /// <summary>
            /// Nodes live in an ArrayList whose SyncRoot is the lock for every change; the name
            /// dictionary is a lazily built cache that each change resets to null.
            /// </summary>
            public NodeSummaryCollection()
            {
                m_NodeSummaries = new System.Collections.ArrayList();
                return;
            }

            /// <summary>
            /// The source is locked only while its list is snapshotted; each snapshot entry then
            /// goes through the public Add, which wraps it in a new NodeSummary.
            /// </summary>
            public NodeSummaryCollection(NodeSummaryCollection other)
                : this()
            {
                // Only the duplicate-name flag is taken from the source; the duplicate producer-id
                // flag keeps its default of false in the copy.
                m_AllowDuplicateNames = other.AllowDuplicateNames;
                var sync = other.SyncRoot;
                lock (sync)
                {
                    var otherSummaries = other.m_NodeSummaries.ToArray();
                    foreach (IEgdNodeSummary ns in otherSummaries)
                    {
                        Add(ns);
                    }
                }
                return;
            }

            public bool AllowDuplicateNames
            {
                get
                {
                    return m_AllowDuplicateNames;
                }
                set
                {
                    m_AllowDuplicateNames = value;
                }
            }

            public bool AllowDuplicateProducerIds
            {
                get
                {
                    return m_AllowDuplicateProdIds;
                }
                set
                {
                    m_AllowDuplicateProdIds = value;
                }
            }

            /// <summary>
            /// A linear scan under the lock that returns the first node whose producer id matches,
            /// or null when there is none.
            /// </summary>
            public IEgdNodeSummary this[uint producerId]
            {
                get
                {
                    var syncObj = m_NodeSummaries.SyncRoot;
                    lock (syncObj)
                    {
                        foreach (IEgdNodeSummary ns in m_NodeSummaries)
                        {
                            if (ns.ProducerId == producerId)
                            {
                                return ns;
                            }
                        }
                    }
                    return null;
                }
            }

            /// <summary>
            /// Name lookup ignores case. When every node has a non-empty name, the first call
            /// builds a case-insensitive dictionary and later calls use it until the next Add,
            /// Remove or Clear.
            /// </summary>
            public IEgdNodeSummary this[string nodeName]
            {
                get
                {
                    var syncObj = m_NodeSummaries.SyncRoot;
                    lock (syncObj)
                    {
                        IEgdNodeSummary ns = null;
                        if (null != m_NodeSummariesByName)
                        {
                            // A missing name leaves ns null, so a cache hit and a cache miss both
                            // return without scanning the list.
                            m_NodeSummariesByName.TryGetValue(nodeName, out ns);
                            return ns;
                        }
                        // With duplicate names the dictionary keeps the last one added, and the
                        // scan also sets ns to the last match, so both paths return the same node.
                        bool hasNoName = false;
                        var nByName = new System.Collections.Generic.Dictionary<string, IEgdNodeSummary>(StringComparer.InvariantCultureIgnoreCase);
                        foreach (IEgdNodeSummary chk in m_NodeSummaries)
                        {
                            // One unnamed node turns the cache off for this pass: nByName becomes
                            // null, so a null is stored back and each later lookup scans the list
                            // again.
                            if (string.IsNullOrEmpty(chk.Name))
                            {
                                hasNoName = true;
                                nByName = null;
                            }
                            // Case-insensitive comparison; for example a lookup of "PLC1" matches
                            // a node named "plc1".
                            if (0 == string.Compare(chk.Name, nodeName, true))
                            {
                                ns = chk;
                            }
                            if (!hasNoName)
                            {
                                nByName[chk.Name] = chk;
                            }
                            else
                            {
                                // Once caching is off, the scan can stop at the first match
                                // because no dictionary is being filled.
                                if (null != ns)
                                {
                                    break;
                                }
                            }
                        }
                        // Set while still holding the lock, so a reader never sees a half-built
                        // dictionary; a null value here means "scan next time".
                        m_NodeSummariesByName = nByName;
                        return ns;
                    }
                }
            }

            /// <summary>
            /// Checks both duplicate rules before adding. Names are allowed to repeat by default
            /// and producer ids are not; a null or empty name and producer id 0 are never checked.
            /// </summary>
            public IEgdNodeSummary Add(string nodeName, uint producerId)
            {
                if (!AllowDuplicateNames && null != nodeName && nodeName.Length > 0
                    && Contains(nodeName))
                {
                    throw new Exception("Duplicate Node Name \"" + nodeName + "\".");
                }
                if (!m_AllowDuplicateProdIds && 0 != producerId
                    && Contains(producerId))
                {
                    // The producer id is shown as address text in the message, followed by its
                    // decimal value in parentheses.
                    var prodIdText = IPAddressEx.IpAddressToNetworkOrderString(producerId);
                    throw new Exception("Duplicate Producer ID '" + prodIdText + "' (" + producerId.ToString() + ").");
                }
                NodeSummary ns = new NodeSummary(nodeName, producerId);
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.Add(ns);
                    // Dropping the cache after each insert keeps later name lookups from returning
                    // stale results.
                    m_NodeSummariesByName = null;
                }
                return ns;
            }

            /// <summary>
            /// Stores a new NodeSummary built from the argument, so later changes to the caller's
            /// object are not seen; unlike Add(name, id), no duplicate checks are made.
            /// </summary>
            public IEgdNodeSummary Add(IEgdNodeSummary nodeSummary)
            {
                IEgdNodeSummary ns = new NodeSummary(nodeSummary);
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.Add(ns);
                    m_NodeSummariesByName = null;
                }
                return ns;
            }

            /// <summary>
            /// Stores the given instance itself, with no copy and no duplicate checks; ImportXml
            /// uses this to keep the node the reader just filled.
            /// </summary>
            internal IEgdNodeSummary Add(NodeSummary nodeSummary)
            {
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.Add(nodeSummary);
                    m_NodeSummariesByName = null;
                }
                return nodeSummary;
            }

            /// <summary>
            /// The lookup and the add each take the lock separately, so the pair is not one atomic
            /// step; a new node has a null name, so its Name reads as the producer id.
            /// </summary>
            public IEgdNodeSummary EnsureExists(uint producerId)
            {
                var ns = this[producerId];
                if (null == ns)
                {
                    // For producer id 0 this adds a list entry, while the outer summary's
                    // EnsureExists(0) creates a separate node instead.
                    ns = Add(null, producerId);
                }
                return ns;
            }

            public void Clear()
            {
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.Clear();
                    m_NodeSummariesByName = null;
                }
                return;
            }

            /// <summary>
            /// Goes through the name indexer, so it ignores case and may build the name cache as a
            /// side effect.
            /// </summary>
            public bool Contains(string nodeName)
            {
                if (this[nodeName] != null)
                {
                    return true;
                }
                return false;
            }

            public bool Contains(uint producerId)
            {
                if (this[producerId] != null)
                {
                    return true;
                }
                return false;
            }

            public void CopyTo(IEgdNodeSummary[] array, int index)
            {
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.CopyTo(array, index);
                }
                return;
            }

            public void CopyTo(Array array, int index)
            {
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.CopyTo(array, index);
                }
                return;
            }

            public int Count
            {
                get
                {
                    return m_NodeSummaries.Count;
                }
            }

            /// <summary>
            /// Returns the ArrayList's own enumerator, so adding or removing nodes while
            /// enumerating makes the enumerator throw on its next step.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator()
            {
                return m_NodeSummaries.GetEnumerator();
            }

            public bool IsSynchronized
            {
                get
                {
                    return m_NodeSummaries.IsSynchronized;
                }
            }

            public object SyncRoot
            {
                get
                {
                    return m_NodeSummaries.SyncRoot;
                }
            }

            /// <summary>
            /// Removes by the ArrayList's equality, so the argument must be the stored instance;
            /// objects passed to Add(IEgdNodeSummary) were copied and will not match.
            /// </summary>
            public void Remove(IEgdNodeSummary nodeSummary)
            {
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.Remove(nodeSummary);
                    m_NodeSummariesByName = null;
                }
                return;
            }

            public IEgdNodeSummary[] ToArray()
            {
                IEgdNodeSummary[] nss;
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    nss = (IEgdNodeSummary[])m_NodeSummaries.ToArray(typeof(IEgdNodeSummary));
                }
                return nss;
            }

            /// <summary>
            /// Orders nodes by ascending producer id through NodeSummary.CompareTo; node names have
            /// no effect on the order.
            /// </summary>
            public void Sort()
            {
                var syncObj = m_NodeSummaries.SyncRoot;
                lock (syncObj)
                {
                    m_NodeSummaries.Sort();
                }
                return;
            }

            private ArrayList m_NodeSummaries;
            private Dictionary<string, IEgdNodeSummary> m_NodeSummariesByName;
            private bool m_AllowDuplicateProdIds;
            /// <summary>
            /// Duplicate names are allowed unless a caller turns this off; duplicate non-zero
            /// producer ids are rejected by default.
            /// </summary>
            private bool m_AllowDuplicateNames = true;
        }

        /// <summary>
        /// Node summary.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("NodeSummary Name={Name} ProducerId={ProducerId}")]
        public class NodeSummary :
            EgdCoeExtesionableBase,
            IEgdNodeSummary,
            IHasConfigExtensions,
            IXmlSerialize,
            IXmlSerializable,
            IComparable
        {
            public const String XmlElementName = "NodeSummary";

            /// <summary>
            /// Leaves every field null, as needed before a reader fills the node; ProducerId stays
            /// 0 until ProducerId is read.
            /// </summary>
            internal NodeSummary()
            {
                return;
            }

            /// <summary>
            /// Initializes a new instance of the NodeSummary class.
            /// </summary>
            public NodeSummary(string nodeName, uint producerId)
                : this()
            {
                m_Name = nodeName;
                m_ProducerId = producerId;
                m_Documents = null;
            }

            /// <summary>
            /// Initializes a new instance of the NodeSummary class.
            /// </summary>
            public NodeSummary(IEgdNodeSummary other)
                : this()
            {
                // Reads through the Name getter, so copying an unnamed node with producer id 5
                // gives a copy whose name is the text "5".
                m_Name = other.Name;
                m_ProducerId = other.ProducerId;
                // The collection name is copied only from another NodeSummary, because it is read
                // from that object's private field.
                if (other is NodeSummary otherNode)
                {
                    m_Collection = otherNode.m_Collection;
                }
                if (other.HasDocuments)
                {
                    // Document entries are cloned rather than shared, so changing the copy's
                    // documents leaves the source unchanged.
                    m_Documents = other.Documents.DeepClone();
                }
                if (other.HasConfigExtensions)
                {
                    // Extensions are added through the lazily created ConfigExtensions list, and
                    // only when the source actually has some.
                    this.ConfigExtensions.Copy(other.ConfigExtensions);
                }
                return;
            }

            /// <summary>
            /// Name.
            /// </summary>
            public string Name
            {
                get
                {
                    if (!HasName)
                    {
                        // A node with no name reports its producer id as text, so Name is never
                        // empty; HasName tells the two cases apart.
                        return m_ProducerId.ToString();
                    }
                    return m_Name;
                }
                set
                {
                    m_Name = value;
                }
            }

            public bool HasName
            {
                get
                {
                    return (null != m_Name && m_Name.Length > 0);
                }
            }

            /// <summary>
            /// ProducerId.
            /// </summary>
            public uint ProducerId
            {
                get
                {
                    return m_ProducerId;
                }
                set
                {
                    m_ProducerId = value;
                }
            }

            /// <summary>
            /// Collection.
            /// </summary>
            public string Collection
            {
                // Returns an empty string when no collection is set; HasCollection is the way to
                // tell "unset" from "set to empty".
                get
                {
                    if (null == m_Collection)
                    {
                        return string.Empty;
                    }
                    return m_Collection;
                }
                set
                {
                    m_Collection = value;
                }
            }

            public bool HasCollection
            {
                get
                {
                    if (null == m_Collection)
                    {
                        return false;
                    }
                    return true;
                }
            }

            public bool HasDocuments
            {
                get
                {
                    // The Documents getter creates an empty collection on first read, so this
                    // checks the field directly and reports false for a missing or empty
                    // collection without creating one.
                    return (null != m_Documents && m_Documents.Count > 0);
                }
            }

            /// <summary>
            /// Documents.
            /// </summary>
            public IEgdNodeDocumentSummaryCollection Documents
            {
                get
                {
                    // Created on first access, so reading Documents always returns a collection
                    // and ImportXmlElement can add to it straight away.
                    if (null == m_Documents)
                    {
                        m_Documents = new NodeDocumentSummaryCollection();
                    }
                    return m_Documents;
                }
            }

            /// <summary>
            /// Orders by producer id only; two nodes with the same id compare as equal whatever
            /// their names are.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is IEgdNodeSummary ns)
                {
                    return this.ProducerId.CompareTo(ns.ProducerId);
                }
                throw new ArgumentException("object is not a IEgdNodeSummary");
            }

            #region IXmlSerialize members

            //  IXmlSerialize 
            public void ImportXmlAttributes(IXmlTextReaderEx reader)
            {
                // Name is optional; when it is absent the field stays null and Name falls back to
                // the producer id.
                if (reader.HasAttribute("Name"))
                {
                    this.Name = reader.AttrToString();
                }
                // ProducerId is read without a presence check, unlike the other attributes.
                this.ProducerId = reader.AttrToUInt32("ProducerId");
                // EgdCollection is used in preference to Collection when both are present; export
                // writes only EgdCollection.
                if (reader.HasAttribute("EgdCollection"))
                {
                    m_Collection = reader.AttrToString();
                }
                else if (reader.HasAttribute("Collection"))
                {
                    m_Collection = reader.AttrToString();
                }
                return;
            }

            //  IXmlSerialize 
            public override bool ImportXmlElement(IXmlTextReaderEx reader)
            {
                // The base class handles the elements it knows first; a true result means the
                // element was consumed, and false tells the reader it was not recognised.
                if (base.ImportXmlElement(reader))
                {
                    return true;
                }
                if (reader.Name == "Document")
                {
                    var docTypeText = reader.AttrToString("DocType");
                    EgdConfigDocType docType;
                    // Two spellings are mapped by hand; any other DocType text is parsed as an
                    // enum name without regard to case.
                    if (0 == string.CompareOrdinal("Summary", docTypeText))
                    {
                        docType = EgdConfigDocType.ConfigurationSummary;
                    }
                    else if (0 == string.CompareOrdinal("ImplementationProfile", docTypeText))
                    {
                        docType = EgdConfigDocType.EGDProfile;
                    }
                    else
                    {
                        try
                        {
                            docType = (EgdConfigDocType)Enum.Parse(typeof(EgdConfigDocType), docTypeText, true);
                        }
                        catch
                        {
                            // An unknown document type is reported as handled, so that Document
                            // element is dropped quietly instead of stopping the import.
                            return true;
                        }
                    }
                    // Each time is built only from the attributes present; if neither its seconds
                    // nor its nanoseconds attribute is present, the time becomes null rather than
                    // zero.
                    var cfgTime = new EgdTimeSpec();
                    bool hasTime = false;
                    if (reader.HasAttribute("ConfigTimeSecs"))
                    {
                        cfgTime.Seconds = reader.AttrToUInt32();
                        hasTime = true;
                    }
                    if (reader.HasAttribute("ConfigTimeNSecs"))
                    {
                        cfgTime.Nanoseconds = reader.AttrToInt32();
                        hasTime = true;
                    }
                    if (!hasTime)
                    {
                        cfgTime = null;
                    }
                    var modTime = new EgdTimeSpec();
                    hasTime = false;
                    if (reader.HasAttribute("ModTimeSecs"))
                    {
                        modTime.Seconds = reader.AttrToUInt32();
                        hasTime = true;
                    }
                    if (reader.HasAttribute("ModTimeNSecs"))
                    {
                        modTime.Nanoseconds = reader.AttrToInt32();
                        hasTime = true;
                    }
                    if (!hasTime)
                    {
                        modTime = null;
                    }
                    // Add throws a ConfigStatusException when this node already holds the same
                    // document type, so a repeated DocType fails the import.
                    this.Documents.Add(docType, cfgTime, modTime);
                    return true;
                }
                return false;
            }

            //  IXmlSerialize 
            public override void ExportXmlAttributes(IXmlTextWriterEx writer)
            {
                base.ExportXmlAttributes(writer);
                // Writes the raw field, not the Name property, so an unnamed node is not given its
                // producer id as a name in the output.
                writer.WriteAttr("Name", m_Name);
                writer.WriteAttr("ProducerId", m_ProducerId);
                // The collection attribute is written only when the field is non-null; an empty
                // string is still written.
                if (null != m_Collection)
                {
                    writer.WriteAttr("EgdCollection", m_Collection);
                }
                return;
            }

            //  IXmlSerialize 
            public override void ExportXmlElements(IXmlTextWriterEx writer)
            {
                if (null != m_Documents)
                {
                    var dco = new ArrayList(m_Documents.ToArray());
                    dco.Sort();
                    foreach (IEgdNodeDocumentSummary d in m_Documents)
                    {
                        // Each document becomes one Document element whose DocType is the enum
                        // name; parsing that name on import gives back the same type.
                        writer.WriteStartElement("Document");
                        writer.WriteAttr("DocType", d.DocType);
                        if (null != d.CfgTime)
                        {
                            // Zero parts are left out one by one; on import a missing part keeps
                            // the new time's default, and a time that is zero in both parts is
                            // stored as null.
                            if (0 != d.CfgTime.Seconds)
                            {
                                writer.WriteAttr("ConfigTimeSecs", d.CfgTime.Seconds);
                            }
                            if (0 != d.CfgTime.Nanoseconds)
                            {
                                writer.WriteAttr("ConfigTimeNSecs", d.CfgTime.Nanoseconds);
                            }
                        }
                        if (null != d.ModifiedTime)
                        {
                            if (0 != d.ModifiedTime.Seconds)
                            {
                                writer.WriteAttr("ModTimeSecs", d.ModifiedTime.Seconds);
                            }
                            if (0 != d.ModifiedTime.Nanoseconds)
                            {
                                writer.WriteAttr("ModTimeNSecs", d.ModifiedTime.Nanoseconds);
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
                // Document elements go out before the base class's elements, such as config
                // extensions.
                base.ExportXmlElements(writer);
                return;
            }

            private string m_Name;
            private uint m_ProducerId;
            private string m_Collection;
            private IEgdNodeDocumentSummaryCollection m_Documents;

            #endregion
        }

        public class NodeDocumentSummaryCollection :
            IEgdNodeDocumentSummaryCollection,
            ICollection
        {
            public NodeDocumentSummaryCollection()
            {
                // HybridDictionary keyed by the document-type enum, so each node holds at most one
                // entry per type.
                m_Documents = new System.Collections.Specialized.HybridDictionary();
                return;
            }

            public NodeDocumentSummaryCollection(IEgdNodeDocumentSummaryCollection other)
                : this()
            {
                IEgdNodeDocumentSummary[] docs = other.ToArray();
                foreach (IEgdNodeDocumentSummary d in docs)
                {
                    // Every entry is rebuilt as a new NodeDocumentSummary, which is what makes
                    // DeepClone a deep copy of the entries.
                    AddDoc(new NodeDocumentSummary(d));
                }
                return;
            }

            private NodeDocumentSummary GetDoc(EgdConfigDocType docType)
            {
                // The dictionary returns null for a missing key, so GetDoc and the indexer return
                // null instead of throwing.
                return (NodeDocumentSummary)m_Documents[docType];
            }

            private void AddDoc(NodeDocumentSummary doc)
            {
                // The dictionary's Add throws on an existing key; the public Add checks Contains
                // first so callers get a ConfigStatusException instead.
                m_Documents.Add(doc.DocType, doc);
            }

            /// <summary>
            /// IEgdNodeDocumentSummary[EgdConfigDocType docType].
            /// </summary>
            public IEgdNodeDocumentSummary this[EgdConfigDocType docType]
            {
                get
                {
                    return GetDoc(docType);
                }
            }

            /// <summary>
            /// Add.
            /// Adds a document.
            /// Throws an error if the doc type already exists.
            /// </summary>
            public IEgdNodeDocumentSummary Add(EgdConfigDocType docType,
                IEgdTimeSpec cfgTime, IEgdTimeSpec modTime)
            {
                // A duplicate type is reported as an XML parse error status, since import is the
                // path that adds documents through this method.
                if (Contains(docType))
                {
                    string err = string.Format(
                        EgdCoeConfigResources.ErrorMsg_DuplicateDocumentType,
                        docType);
                    throw new ConfigStatusException(
                        new ConfigStatus(
                            ConfigStatusCode.XML_PARSE_ERROR, err));
                }
                NodeDocumentSummary doc = new NodeDocumentSummary(docType, cfgTime, modTime);
                AddDoc(doc);
                return doc;
            }

            /// <summary>
            /// Update.
            /// Updates a document.  Creates it if it doesn't exist.
            /// </summary>
            public IEgdNodeDocumentSummary Update(EgdConfigDocType docType,
                 IEgdTimeSpec cfgTime, IEgdTimeSpec modTime)
            {

                // Update replaces both times; passing null or a zero time for one of them clears
                // it rather than keeping the old value.
                NodeDocumentSummary origDoc = GetDoc(docType);
                if (null == origDoc)
                {
                    return Add(docType, cfgTime, modTime);
                }
                origDoc.Update(cfgTime, modTime);
                return origDoc;
            }

            /// <summary>
            /// UpdateCfgTime.
            /// Updates the configuration time.  Creates the document if it doesn't exist.
            /// </summary>
            public IEgdNodeDocumentSummary UpdateCfgTime(EgdConfigDocType docType, IEgdTimeSpec cfgTime)
            {
                // Changes only the configuration time, leaving the modification time as it was; a
                // missing document is created with no modification time.
                NodeDocumentSummary origDoc = GetDoc(docType);
                if (null == origDoc)
                {
                    return Add(docType, cfgTime, null);
                }
                origDoc.CfgTime = cfgTime;
                return origDoc;
            }

            /// <summary>
            /// UpdateModifiedTime.
            /// Updates the modified time.  Creates the document if it doesn't exist.
            /// </summary>
            public IEgdNodeDocumentSummary UpdateModifiedTime(EgdConfigDocType docType, IEgdTimeSpec modTime)
            {
                // The mirror of UpdateCfgTime: only the modification time changes, and a new
                // document gets no configuration time.
                NodeDocumentSummary origDoc = GetDoc(docType);
                if (null == origDoc)
                {
                    return Add(docType, null, modTime);
                }
                origDoc.ModifiedTime = modTime;
                return origDoc;
            }

            /// <summary>
            /// Clear.
            /// </summary>
            public void Clear()
            {
                m_Documents.Clear();
                return;
            }

            /// <summary>
            /// Contains.
            /// </summary>
            public bool Contains(EgdConfigDocType docType)
            {
                return m_Documents.Contains(docType);
            }

            /// <summary>
            /// CopyTo.
            /// </summary>
            public void CopyTo(IEgdNodeDocumentSummary[] array, int index)
            {
                m_Documents.Values.CopyTo(array, index);
                return;
            }

            /// <summary>
            /// CopyTo.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                m_Documents.Values.CopyTo(array, index);
                return;
            }

            /// <summary>
            /// Count.
            /// </summary>
            public int Count
            {
                get
                {
                    return m_Documents.Count;
                }
            }

            /// <summary>
            /// GetEnumerator.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator()
            {
                return m_Documents.Values.GetEnumerator();
            }

            /// <summary>
            /// IsSynchronized.
            /// </summary>
            public bool IsSynchronized
            {
                get
                {
                    return m_Documents.IsSynchronized;
                }
            }

            /// <summary>
            /// SyncRoot.
            /// </summary>
            public object SyncRoot
            {
                get
                {
                    return m_Documents.SyncRoot;
                }
            }

            /// <summary>
            /// Remove.
            /// </summary>
            public void Remove(EgdConfigDocType docType)
            {
                m_Documents.Remove(docType);
                return;
            }

            /// <summary>
            /// ToArray.
            /// </summary>
            public IEgdNodeDocumentSummary[] ToArray()
            {
                // The array is sized from Count before copying, so it holds exactly the current
                // entries; entry order follows the dictionary, not document type.
                IEgdNodeDocumentSummary[] docs = new IEgdNodeDocumentSummary[m_Documents.Count];
                m_Documents.Values.CopyTo(docs, 0);
                return docs;
            }

            /// <summary>
            /// Returns a separate collection with new entry objects, so changes to the clone never
            /// reach this collection.
            /// </summary>
            public IEgdNodeDocumentSummaryCollection DeepClone()
            {
                return new NodeDocumentSummaryCollection(this);
            }

            private System.Collections.Specialized.HybridDictionary m_Documents;
        }

        /// <summary>
        /// NodeDocumentSummary.
        /// </summary>
        public class NodeDocumentSummary :
             IEgdNodeDocumentSummary,
             IComparable
        {
            public NodeDocumentSummary(EgdConfigDocType docType)
                : this(docType, null, null)
            {

            }

            /// <summary>
            /// Both times go through their property setters, so null or all-zero times are stored
            /// as null and other times are stored as new objects.
            /// </summary>
            public NodeDocumentSummary(EgdConfigDocType docType, IEgdTimeSpec cfgTime,
                IEgdTimeSpec modTime)
            {
                m_DocType = docType;
                CfgTime = cfgTime;
                ModifiedTime = modTime;
                return;
            }

            public NodeDocumentSummary(IEgdNodeDocumentSummary other)
            {
                m_DocType = other.DocType;
                CfgTime = other.CfgTime;
                ModifiedTime = other.ModifiedTime;
                return;
            }

            /// <summary>
            /// Both times are replaced together; a null argument clears that time.
            /// </summary>
            public void Update(IEgdTimeSpec cfgTime, IEgdTimeSpec modTime)
            {
                CfgTime = cfgTime;
                ModifiedTime = modTime;
                return;
            }

            /// <summary>
            /// DocType.
            /// </summary>
            public EgdConfigDocType DocType
            {
                get
                {
                    return m_DocType;
                }
            }

            /// <summary>
            /// CfgTime.
            /// </summary>
            public IEgdTimeSpec CfgTime
            {
                get
                {
                    return m_CfgTime;
                }
                set
                {
                    // Null and a zero time are treated the same: both leave the stored time null,
                    // so a stored time is never all zero.
                    if (null == value)
                    {
                        m_CfgTime = null;
                        return;
                    }
                    if (0 == value.Seconds && 0 == value.Nanoseconds)
                    {
                        m_CfgTime = null;
                        return;
                    }
                    // Builds a new time from the value instead of keeping the caller's object, so
                    // later changes to the argument are not seen.
                    m_CfgTime = new EgdTimeSpec(value);
                    return;
                }
            }

            /// <summary>
            /// ModifiedTime.
            /// </summary>
            public IEgdTimeSpec ModifiedTime
            {
                get
                {
                    return m_ModTime;
                }
                set
                {
                    if (null == value)
                    {
                        m_ModTime = null;
                        return;
                    }
                    if (0 == value.Seconds && 0 == value.Nanoseconds)
                    {
                        m_ModTime = null;
                        return;
                    }
                    m_ModTime = new EgdTimeSpec(value);
                    return;
                }
            }

            /// <summary>
            /// Returns true only when both sides are set, non-zero and equal in seconds and
            /// nanoseconds; for example stored 100 s 0 ns against client 100 s 0 ns matches, and
            /// client 0 s 0 ns never does.
            /// </summary>
            public bool DoesConfigTimeMatch(IEgdTimeSpec clientsConfigTime)
            {
                if (null == clientsConfigTime)
                {
                    return false;
                }
                // A zero client time counts as "unknown" and never matches, even when the stored
                // time is also unset.
                if (clientsConfigTime.Seconds == 0 && clientsConfigTime.Nanoseconds == 0)
                {
                    return false;
                }
                if (null == m_CfgTime)
                {
                    return false;
                }
                if (m_CfgTime.Seconds == 0 && m_CfgTime.Nanoseconds == 0)
                {
                    return false;
                }
                // Both fields must be equal; for example 100 s 5 ns against 100 s 6 ns does not
                // match.
                if (m_CfgTime.Seconds != clientsConfigTime.Seconds)
                {
                    return false;
                }
                if (m_CfgTime.Nanoseconds != clientsConfigTime.Nanoseconds)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Same rules as DoesConfigTimeMatch, applied to the modification time.
            /// </summary>
            public bool DoesModifiedTimeMatch(IEgdTimeSpec clientsModTime)
            {
                if (null == clientsModTime)
                {
                    return false;
                }
                if (clientsModTime.Seconds == 0 && clientsModTime.Nanoseconds == 0)
                {
                    return false;
                }
                if (null == m_ModTime)
                {
                    return false;
                }
                if (m_ModTime.Seconds == 0 && m_ModTime.Nanoseconds == 0)
                {
                    return false;
                }
                if (m_ModTime.Seconds != clientsModTime.Seconds)
                {
                    return false;
                }
                if (m_ModTime.Nanoseconds != clientsModTime.Nanoseconds)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Orders by enum name as text, not by numeric enum value, so the order is alphabetical
            /// by document type name.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is IEgdNodeDocumentSummary nds)
                {
                    return DocType.ToString().CompareTo(nds.DocType.ToString());
                }
                throw new ArgumentException("object is not a INodeDocumentSummary");
            }

            private EgdConfigDocType m_DocType;
            /// <summary>
            /// Null stands for "no time"; the setters never store a time that is zero in both
            /// parts.
            /// </summary>
            private IEgdTimeSpec m_CfgTime;
            private IEgdTimeSpec m_ModTime;
        }

        #endregion
    }
}
