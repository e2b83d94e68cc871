/*
 * Represents the change between two EGD symbol tables as three name-keyed sets of added, modified
 * and deleted symbols, with device-level info blocks carried alongside. A delta comes from
 * comparing a current table with a previous one (CalcDifferences), from folding an older and a
 * newer delta into one spanning both (AccumulateDelta), or from XML through ImportXml.
 * MergeNewSymbolTableFromDelta applies the sets to a previous table in place: deletions first,
 * then modifications, then additions. ExportXml writes the same element names that ImportXml
 * reads, so a written delta reads back into the same sets and info blocks.
 */
using System;
using System.Collections.Generic;

using QuataTro.Automation;
using QuataTro.Util;

using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Class for representing the differences between two symbol tables (could be created from two symbol tables (.egdcfg) or
    /// constructed from combining two deltas (.egdcfgd)
    /// </summary>
    public class EgdSymbolTableDelta : EgdSymbolTableBase
    {
        public const string XmlElementName = "EgdSymbolTableDelta";

        /// <summary>
        /// Baseline time the delta applies against. It is taken from the previous table's
        /// ConfigTime, from the older delta when accumulating, or from the PrevConfigTimeSecs
        /// attribute, and stays null when none of these supplies it.
        /// </summary>
        protected EgdTimeSpec m_PreviousConfigTime;

        /// <summary>
        /// Only the two-table constructor assigns this, so a delta built by merging or by the
        /// parameterless constructor reports Unknown.
        /// </summary>
        protected EgdConfigDocType m_DocType = EgdConfigDocType.Unknown;

        /// <summary>
        /// The maps compare keys ignoring case under the invariant culture, so names that differ
        /// only in case count as one symbol and occupy one entry per map.
        /// </summary>
        private IDictionary<string, EgdSymbol> m_AddedSymbols;
        private IDictionary<string, EgdSymbol> m_ModifiedSymbols;
        private IDictionary<string, EgdSymbol> m_DeletedSymbols;

        /// <summary>
        /// Device info is built lazily by EgdSymbolTableGeDeviceInfo from a config extension; the
        /// other three blocks travel with the delta through Copy, CalcDifferences, merge and XML.
        /// </summary>
        protected BrabeLorDeviceInfo m_GeDeviceInfo;
        protected BrabeLorRecorderInfo m_GeRecorderInfo;
        protected BrabeLorDspDeviceInfo m_GeDspDeviceInfo;
        protected BrabeLorDiagnoticMsgDefs m_GeDiagnosticMsgDefs;

        /// <summary>
        /// Either table may be null. The sets are computed only when both are given; otherwise they
        /// start empty. Copy runs before the maps are created, which works because Copy does not
        /// use them.
        /// </summary>
        public EgdSymbolTableDelta(EgdSymbolTable currentSymbols, EgdSymbolTable prevSymbols)
        {
            if (currentSymbols != null)
            {
                m_DocType = currentSymbols.DocType;
                // The delta's base properties come from the current table, so the delta describes
                // the newer side.
                Copy(currentSymbols);
            }
            if (prevSymbols != null)
            {
                if (currentSymbols == null)
                {
                    m_DocType = prevSymbols.DocType;
                }
                // Records the previous table's ConfigTime as the baseline the delta applies to.
                m_PreviousConfigTime = new EgdTimeSpec(prevSymbols.ConfigTime);
            }
            m_AddedSymbols = new Dictionary<string, EgdSymbol>(StringComparer.InvariantCultureIgnoreCase);
            m_ModifiedSymbols = new Dictionary<string, EgdSymbol>(StringComparer.InvariantCultureIgnoreCase);
            m_DeletedSymbols = new Dictionary<string, EgdSymbol>(StringComparer.InvariantCultureIgnoreCase);

            // Fresh info objects are created here so a delta built without a BrabeLorSymbolTable
            // still has objects to import into and export. CalcDifferences, which runs afterwards,
            // replaces them when the current table is a BrabeLorSymbolTable.
            m_GeRecorderInfo = new BrabeLorRecorderInfo();
            m_GeDspDeviceInfo = new BrabeLorDspDeviceInfo();
            m_GeDiagnosticMsgDefs = new BrabeLorDiagnoticMsgDefs();

            if ( currentSymbols != null && prevSymbols != null )
            {
                CalcDifferences(currentSymbols, prevSymbols);
            }
        }

        /// <summary>
        /// Produces an empty delta with no baseline time; ImportXml can fill it.
        /// </summary>
        public EgdSymbolTableDelta() : this( null, (EgdSymbolTable)null )
        {
        }

        /// <summary>
        /// Build from the intermittent merging of two deltas
        /// </summary>
        /// <param name="oldestDelta"></param>
        /// <param name="newerDelta"></param>
        public EgdSymbolTableDelta( EgdSymbolTableDelta oldestDelta, EgdSymbolTableDelta newerDelta ) : this(null, (EgdSymbolTable)null)
        {
            // The chained constructor has already created the empty maps that AccumulateDelta
            // fills. Both deltas are read directly, so neither may be null, and oldestDelta is the
            // one that applies first.
            AccumulateDelta( oldestDelta, newerDelta );
        }

        #region "Parsed Properties"

        // PreviousConfigTime used in delta comparison
        public EgdTimeSpec PreviousConfigTime
        {
            get { return (m_PreviousConfigTime); }
            set { m_PreviousConfigTime = value; }
        }

        public IDictionary<string, EgdSymbol> AddedSymbols
        {
            get { return (m_AddedSymbols); }
        }

        public IDictionary<string, EgdSymbol> ModifiedSymbols
        {
            get { return (m_ModifiedSymbols); }
        }

        public IDictionary<string, EgdSymbol> DeletedSymbols
        {
            get { return (m_DeletedSymbols); }
        }

        public override EgdConfigDocType DocType
        {
            get
            {
                return ( m_DocType );
            }
        }

        #endregion

        // EgdSymbolTableGeDeviceInfo
        public BrabeLorDeviceInfo EgdSymbolTableGeDeviceInfo
        {
            // Built on first read and then cached. The first extension with the matching company
            // and extension code is parsed into it, and later reads return the same object even if
            // the extensions change. If nothing matches or parsing throws, the result is an empty
            // BrabeLorDeviceInfo, and the error is only traced.
            get
            {
                if (m_GeDeviceInfo == null)
                {
                    m_GeDeviceInfo = new BrabeLorDeviceInfo();
                    if (HasConfigExtensions)
                    {
                        foreach (IEgdConfigExtension cfgExt in ConfigExtensions)
                        {
                            if (cfgExt.Company == "http://devinfo.example" &&
                                cfgExt.ExtensionCode == "ProdDevInfo")
                            {
                                // found it
                                try
                                {
                                    XmlReaderEventHandler readEvent = new XmlReaderEventHandler(OnCfgExtensionReaderEvent);
                                    XmlDocReader.ReadString(cfgExt.InnerXml, null, m_GeDeviceInfo);
                                }
                                catch (Exception e)
                                {
                                    CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for symbol table description.  Exeception was:  " + e.ToString());
                                }
                                // Stops at the first matching extension, whether or not parsing
                                // succeeded.
                                break;
                            }
                        }
                    }
                }
                return (m_GeDeviceInfo);
            }
        }

        // OnCfgExtensionReaderEvent
        private void OnCfgExtensionReaderEvent(object obj, IXmlReaderEventArgs args)
        {
            // A NotStarted event is marked as not an error; events with any other reason keep the
            // flag the reader set.
            if (args.Reason == XmlEventReason.NotStarted)
            {
                args.IsError = false;
            }
        }

        // GeRecorderInfo used for comparison
        public BrabeLorRecorderInfo GeRecorderInfo
        {
            get { return( m_GeRecorderInfo ); }
        }

        // GeDspDeviceInfo used for comparison
        public BrabeLorDspDeviceInfo GeDspDeviceInfo
        {
            get { return (m_GeDspDeviceInfo); }
        }

        // GeDiagnoticMsgDefs used for comparison
        public BrabeLorDiagnoticMsgDefs GeDiagnoticMsgDefs
        {
            get { return( m_GeDiagnosticMsgDefs ); }
        }

        // CalcDifferences
        public void CalcDifferences(EgdSymbolTable currentSymbols, EgdSymbolTable prevSymbols)
        {
            // The info blocks are taken by reference from the current table and are shared with
            // it.
            if (currentSymbols is BrabeLorSymbolTable)
            {
                m_GeDiagnosticMsgDefs = (currentSymbols as BrabeLorSymbolTable).GeDiagnoticMsgDefs;
                m_GeDspDeviceInfo = (currentSymbols as BrabeLorSymbolTable).GeDspDeviceInfo;
                m_GeRecorderInfo = (currentSymbols as BrabeLorSymbolTable).GeRecorderInfo;
            }

            // Clearing first lets CalcDifferences be called again on the same delta to recompute
            // from scratch.
            m_AddedSymbols.Clear();
            m_ModifiedSymbols.Clear();
            m_DeletedSymbols.Clear();

            // Example: current {A, B2} and previous {B, C} give Added {A}, Modified {B2} when B2
            // differs from B by Equals, and Deleted {C}. A symbol that is equal in both tables
            // goes into no set.
            foreach (EgdSymbol currentSym in currentSymbols)
            {
                EgdSymbol prevSym = (EgdSymbol)prevSymbols[currentSym.Name];

                // A null lookup is treated as the name being absent from the previous table.
                if (null == prevSym)
                {
                    m_AddedSymbols.Add(currentSym.Name, currentSym);
                }
                else if (false == currentSym.Equals(prevSym))
                {
                    m_ModifiedSymbols.Add(currentSym.Name, currentSym);
                }
            }

            foreach (EgdSymbol prevSym in prevSymbols)
            {
                if (!currentSymbols.Contains(prevSym.Name))
                {
                    // Deleted entries hold the previous table's symbol object, so the delta
                    // records what was removed.
                    m_DeletedSymbols.Add(prevSym.Name, prevSym);
                }
            }
        }

        // Copy
        protected override void Copy(EgdSymbolTableBase other)
        {
            // The delta-specific info is copied only when the source is itself a delta; for any
            // other table only the base part applies.
            base.Copy(other);

            EgdSymbolTableDelta deltaTable = other as EgdSymbolTableDelta;
            if (deltaTable != null)
            {
                // copy GE specific info that is not already copied in the base
                m_GeDiagnosticMsgDefs = deltaTable.GeDiagnoticMsgDefs;
                m_GeDspDeviceInfo = deltaTable.m_GeDspDeviceInfo;
                m_GeRecorderInfo = deltaTable.m_GeRecorderInfo;
            }
        }

        /// <summary>
        /// Produces the net change from the state before oldestDelta to the state after newerDelta.
        /// Header properties and info blocks come from the newer delta, and the baseline time comes
        /// from the older one. Example: A added then deleted leaves no entry; B deleted then
        /// re-added unchanged leaves no entry; C modified twice is listed as modified with the
        /// newer version.
        /// </summary>
        private void AccumulateDelta( EgdSymbolTableDelta oldestDelta, EgdSymbolTableDelta newerDelta )
        {
            // copy newset delta properties into this new table
            Copy(newerDelta);
            // The merged delta ends at the newer delta's config time.
            ConfigTime.SetTime( newerDelta.ConfigTime );

            // The baseline comes from the older delta, so the result spans both deltas.
            m_PreviousConfigTime = new EgdTimeSpec( oldestDelta.m_PreviousConfigTime );

            // Symbols the older delta added are dropped if the newer delta deletes them; otherwise
            // they stay as added, with the newer content when the newer delta modified them.
            foreach (EgdSymbol oldestAddedSym in oldestDelta.AddedSymbols.Values )
            {
                if ( false == newerDelta.DeletedSymbols.ContainsKey( oldestAddedSym.Name ) )
                {
                    if (newerDelta.ModifiedSymbols.ContainsKey(oldestAddedSym.Name))
                    {
                        // a modified symbol takes precedence over an added symbol
                        m_AddedSymbols.Add(oldestAddedSym.Name, newerDelta.ModifiedSymbols[oldestAddedSym.Name] );
                    }
                    else
                    {
                        m_AddedSymbols.Add(oldestAddedSym.Name, oldestAddedSym);
                    }
                }
            }

            foreach ( EgdSymbol oldestModifiedSym in oldestDelta.ModifiedSymbols.Values )
            {
                // A newer modification overrides an older one. An older modification is kept only
                // if the older delta did not also list the name as added.
                if ( false == newerDelta.DeletedSymbols.ContainsKey( oldestModifiedSym.Name ) )
                {
                    if (newerDelta.ModifiedSymbols.ContainsKey(oldestModifiedSym.Name))
                    {
                        // an update to a previously updated symbol
                        m_ModifiedSymbols[oldestModifiedSym.Name] = newerDelta.ModifiedSymbols[oldestModifiedSym.Name];
                    }
                    else if (oldestDelta.AddedSymbols.ContainsKey(oldestModifiedSym.Name) == false)
                    {
                        m_ModifiedSymbols.Add(oldestModifiedSym.Name, oldestModifiedSym);
                    }
                }
            }

            foreach (EgdSymbol oldestDeletedSym in oldestDelta.DeletedSymbols.Values)
            {
                // no point in creating a modified-symbol entry if doing so would cause the symbol to stay undefined on the receiver
                // (i.e. - only add the modified symbol entry if this is an update to a symbol in the underlying symbol table)
                if (newerDelta.AddedSymbols.ContainsKey(oldestDeletedSym.Name)) 
                {
                    // if the symbol was deleted and then added back, it is a modified symbol
                    EgdSymbol newerSymbol = newerDelta.AddedSymbols[ oldestDeletedSym.Name ];
                    // Equal content after a delete and re-add means no net change, so no entry is
                    // made.
                    if ( false == oldestDeletedSym.Equals( newerSymbol ) )
                    {
                        m_ModifiedSymbols.Add(oldestDeletedSym.Name, newerSymbol );
                    }
                }
                else
                {
                    // A symbol deleted by the older delta and not brought back by the newer delta
                    // stays deleted, holding the older delta's symbol.
                    m_DeletedSymbols.Add(oldestDeletedSym.Name, oldestDeletedSym);
                }
            }

            foreach (EgdSymbol newerAddedSym in newerDelta.AddedSymbols.Values)
            {
                // we only need to add this symbol if the older delta did not delete it
                if ( false == oldestDelta.DeletedSymbols.ContainsKey( newerAddedSym.Name ) )
                {
                    // Names the older delta deleted were already handled above, either as modified
                    // or as no change.
                    m_AddedSymbols.Add(newerAddedSym.Name, newerAddedSym);
                }
            }

            foreach (EgdSymbol newerModifiedSym in newerDelta.ModifiedSymbols.Values)
            {
                if (m_ModifiedSymbols.ContainsKey(newerModifiedSym.Name) == false)
                {
                    m_ModifiedSymbols.Add(newerModifiedSym.Name, newerModifiedSym);
                }
            }

            foreach (EgdSymbol newerDeletedSym in newerDelta.DeletedSymbols.Values)
            {
                // A name the older delta added and the newer delta deleted never reached the
                // receiver, so nothing is recorded for it.
                if (oldestDelta.AddedSymbols.ContainsKey(newerDeletedSym.Name) == false)
                {
                    m_DeletedSymbols.Add(newerDeletedSym.Name, newerDeletedSym);
                }
            }
        }

        // MergeNewSymbolTableFromDelta
        // Updates the previous table with the changes (added, modified, and
        // deleted symbols) represented by this symbol table delta and returns it.
        public EgdSymbolTable MergeNewSymbolTableFromDelta( EgdSymbolTable previousTable )
        {
            // set priorum table to common host properties
            previousTable.Name = Name;
            // ProducerId and ConfigTime are overwritten with the delta's values, so after merging
            // the table carries the newer header. previousTable is dereferenced directly and must
            // not be null.
            previousTable.ProducerId = ProducerId;
            previousTable.ConfigTime.SetTime( ConfigTime );
            previousTable.ClearConfigExtensionMemberReferences();

            // append new or updated config extensions
            foreach (EgdCoeConfigExtension cfgExt in ConfigExtensions)
            {
                // Extensions are matched by Company plus ExtensionCode. A match is replaced by the
                // delta's instance, an unmatched extension is appended, and extensions the delta
                // does not carry stay in the table.
                EgdCoeConfigExtension oldCfg = null;

                foreach (EgdCoeConfigExtension previousCfg in previousTable.ConfigExtensions )
                {
                    if (previousCfg.Company == cfgExt.Company && previousCfg.ExtensionCode == cfgExt.ExtensionCode )
                    {
                        oldCfg = previousCfg;
                        // Only the first match is replaced; if the previous table holds several
                        // with the same key, the later ones remain.
                        break;
                    }
                }
                if (oldCfg != null)
                {
                    // if an old cfg extension by this name exits, remove it
                    previousTable.ConfigExtensions.Remove(oldCfg);
                }
                // add new config extension
                previousTable.ConfigExtensions.Add(cfgExt);
            }

            // The info blocks are handed over by reference, and only when the target is a
            // BrabeLorSymbolTable.
            if (previousTable is BrabeLorSymbolTable)
            {
                BrabeLorSymbolTable brabeLorSymTable = previousTable as BrabeLorSymbolTable;

                brabeLorSymTable.GeDiagnoticMsgDefs = m_GeDiagnosticMsgDefs;
                brabeLorSymTable.GeDspDeviceInfo = m_GeDspDeviceInfo;
                brabeLorSymTable.GeRecorderInfo = m_GeRecorderInfo;
            }

            // remove any symbols from symbol table if deleted in the update
            foreach (EgdSymbol symbol in m_DeletedSymbols.Values)
            {
                // Deletions run first, so a name that is both deleted and added in the same delta
                // ends up present.
                if (previousTable.Contains(symbol.Name))
                {
                    previousTable.Remove(symbol.Name);
                }
            }
            // modify existing symbols and/or add any new symbols
            foreach (EgdSymbol symbol in m_ModifiedSymbols.Values)
            {
                // Modified and added symbols are both applied as remove-then-add, so the delta's
                // symbol ends up in the table whether or not the name was there before.
                if (previousTable.Contains(symbol.Name))
                {
                    previousTable.Remove(symbol.Name);
                }
                previousTable.Add(symbol);
            }
            foreach (EgdSymbol symbol in m_AddedSymbols.Values)
            {
                // Additions run last, so when a name is in both the modified and the added set,
                // the added version is the one left in the table.
                if (previousTable.Contains(symbol.Name))
                {
                    previousTable.Remove(symbol.Name);
                }
                previousTable.Add(symbol);
            }

            return (previousTable);
        }

        // ImportXml Element method
        public override object ImportXml(IXmlTextReaderEx reader)
        {
            // Reads the root attributes, then walks the children. A Device child carries the name,
            // the producer id and the sections; any other child goes to the base importer or is
            // skipped.
            ImportXmlAttributes(reader);

            for (string element = reader.FirstChild(); element != null; element = reader.NextChild())
            {
                if (reader.Name == "Device")
                {
                    // Name stays as it was when the Device element has no Name attribute;
                    // ProducerId is read without a presence check.
                    if (reader.HasAttribute("Name"))
                    {
                        Name = reader.AttrToString();
                    }
                    ProducerId = reader.AttrToUInt32("ProducerId");
                    for (string element2 = reader.FirstChild(); element2 != null; element2 = reader.NextChild())
                    {
                        if (element2 == "FormatSpecificationSetList")
                        {
                            // A present FormatSpecificationSetList replaces any earlier set list
                            // with a new one.
                            m_FormatSpecificationSets = new EgdFormatSpecificationSetList();
                            m_FormatSpecificationSets.ImportXmlAttributes(reader);
                            for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                            {
                                m_FormatSpecificationSets.ImportXmlElement(reader);
                            }
                        }
                        else if (element2 == "AddedSymbols")
                        {
                            // Each section clears its set before reading, so a section that is
                            // missing leaves the set as it was and a present section replaces it.
                            m_AddedSymbols.Clear();
                            for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                            {
                                if (element3 == "Var")
                                {
                                    EgdSymbol symbol = new EgdSymbol();
                                    symbol.ImportXml(reader);

                                    // Dictionary.Add throws on a name repeated within a section,
                                    // with names compared ignoring case.
                                    m_AddedSymbols.Add(symbol.Name, symbol);
                                }
                            }
                        }
                        else if (element2 == "ModifiedSymbols")
                        {
                            m_ModifiedSymbols.Clear();
                            for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                            {
                                if (element3 == "Var")
                                {
                                    EgdSymbol symbol = new EgdSymbol();
                                    symbol.ImportXml(reader);

                                    m_ModifiedSymbols.Add(symbol.Name, symbol);
                                }
                            }
                        }
                        else if (element2 == "DeletedSymbols")
                        {
                            m_DeletedSymbols.Clear();
                            for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                            {
                                if (element3 == "Var")
                                {
                                    EgdSymbol symbol = new EgdSymbol();
                                    symbol.ImportXml(reader);

                                    m_DeletedSymbols.Add(symbol.Name, symbol);
                                }
                            }
                        }
                        else if (element2 == "GeRecorderInfo")
                        {
                            // With the lighter-memory flag set, the section's children are stepped
                            // over and the info object keeps its current contents.
                            if (BrabeLorSymbolTable.GeSymbolTableAvoidNonDeviceAndSymbolImportsForLighterMemory == true)
                            {
                                for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                                {
                                    // skip the child elements without importing them
                                }
                            }
                            else
                            {
                                reader.Import(m_GeRecorderInfo);
                            }
                        }
                        else if (element2 == "BrabeLorDspDeviceInfo")
                        {
                            if (BrabeLorSymbolTable.GeSymbolTableAvoidNonDeviceAndSymbolImportsForLighterMemory == true)
                            {
                                for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                                {
                                    // skip the child elements without importing them
                                }
                            }
                            else
                            {
                                reader.Import(m_GeDspDeviceInfo);
                            }
                        }
                        else if (element2 == "DiagnosticMsgDefs")
                        {
                            if (BrabeLorSymbolTable.GeSymbolTableAvoidNonDeviceAndSymbolImportsForLighterMemory == true)
                            {
                                for (string element3 = reader.FirstChild(); element3 != null; element3 = reader.NextChild())
                                {
                                    // skip the child elements without importing them
                                }
                            }
                            else
                            {
                                reader.Import(m_GeDiagnosticMsgDefs);
                            }
                        }
                        else if (!base.ImportXmlElement(reader))
                        {
                            reader.SkipUnrecognizedElement();
                        }
                    }
                }
                else if (!base.ImportXmlElement(reader))
                {
                    reader.SkipUnrecognizedElement();
                }
            }
            // Returns this delta itself.
            return (this);
        }

        public override void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            base.ImportXmlAttributes(reader);

            // When the attribute is absent, any earlier value, including one taken from a previous
            // table, stays as it was.
            if (reader.HasAttribute("PrevConfigTimeSecs"))
            {
                // deltas may have this attribute missing in cases like standard file update (new device added)
                m_PreviousConfigTime = new EgdTimeSpec(reader.AttrToUInt32(), 0);
            }
        }

        // ExportXml Element method
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
            // The attribute is left out when m_PreviousConfigTime is unassigned, as after the
            // parameterless constructor or an import without PrevConfigTimeSecs.
            if (m_PreviousConfigTime != null)
            {
                writer.WriteAttr("PrevConfigTimeSecs", m_PreviousConfigTime.Seconds);
            }
        }

        // ExportXml Element method
        public override void ExportXml(IXmlTextWriterEx writer)
        {
            // Writes the root attributes, then one Device element mirroring what ImportXml reads.
            // An empty set produces no section at all.
            ExportXmlAttributes(writer);

            writer.WriteStartElement("Device");
            writer.WriteAttr("Name", Name);
            writer.WriteAttr("ProducerId", ProducerId);
            if (HasFormatSpecs)
            {
                writer.Export(m_FormatSpecificationSets, "FormatSpecificationSetList");
            }

            if (m_AddedSymbols.Count > 0)
            {
                writer.WriteStartElement("AddedSymbols");
                // symbols have to be exported in the correct order [by LSB1...LSBn]
                EgdSymbol[] symbols = new EgdSymbol[m_AddedSymbols.Values.Count];
                m_AddedSymbols.Values.CopyTo(symbols, 0);
                // Array.Sort uses EgdSymbol's own comparison, so the written order does not depend
                // on dictionary order.
                System.Array.Sort<EgdSymbol>(symbols);
                foreach (EgdSymbol symbol in symbols)
                {
                    writer.WriteStartElement("Var");
                    symbol.ExportXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (m_ModifiedSymbols.Count > 0)
            {
                writer.WriteStartElement("ModifiedSymbols");
                // symbols have to be exported in the correct order [by LSB1...LSBn]
                EgdSymbol [] symbols = new EgdSymbol[m_ModifiedSymbols.Values.Count];
                m_ModifiedSymbols.Values.CopyTo( symbols, 0 );
                System.Array.Sort<EgdSymbol>(symbols);
                foreach (EgdSymbol symbol in symbols)
                {
                    writer.WriteStartElement("Var");
                    symbol.ExportXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (m_DeletedSymbols.Count > 0)
            {
                writer.WriteStartElement("DeletedSymbols");
                // symbols have to be exported in the correct order [by LSB1...LSBn]
                EgdSymbol [] symbols = new EgdSymbol[m_DeletedSymbols.Values.Count];
                m_DeletedSymbols.Values.CopyTo(symbols, 0);
                System.Array.Sort<EgdSymbol>(symbols);
                foreach (EgdSymbol symbol in symbols)
                {
                    writer.WriteStartElement("Var");
                    symbol.ExportXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Each info block is written whenever it is non-null, even if empty, under the element
            // name ImportXml checks for.
            if (m_GeRecorderInfo != null)
            {
                writer.Export(m_GeRecorderInfo, "GeRecorderInfo");
            }
            if (m_GeDspDeviceInfo != null)
            {
                writer.Export(m_GeDspDeviceInfo, "BrabeLorDspDeviceInfo");
            }
            if (m_GeDiagnosticMsgDefs != null)
            {
                writer.Export(m_GeDiagnosticMsgDefs, "DiagnosticMsgDefs");
            }
            writer.WriteEndElement();

            // Config extensions are written after the Device element closes, at the same level as
            // Device.
            base.ExportConfigExtensions(writer);
        }
    }
}
