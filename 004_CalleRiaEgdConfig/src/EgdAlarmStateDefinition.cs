/*
 * Keeps alarm state definitions in a dictionary keyed by their names, and each definition maps
 * alarm parameters to one item per parameter. Both levels move to and from XML through the
 * IXmlSerialize callbacks. On import the list turns every child element into a new definition,
 * passes it to reader.Import to be filled, and stores it under the name it then carries. The
 * definition's own callbacks read that name from an attribute and each item from a child element.
 * Export mirrors this with one AlarmStateDefinition element per definition, each holding
 * AlarmStateDefinitionItem elements. Every new definition starts with ten pre-filled parameter
 * items, which imported or copied items replace by parameter key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// 
    /// </summary>
    public class EgdAlarmStateDefinitionsList : IEgdAlarmStateDefinitionsList, IXmlSerialize
    {

        #region IXmlSerialize Members

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // The element name is not checked, so every child element under the list is read as a
            // definition.
            EgdAlarmStateDefinition alarmStateDef = new EgdAlarmStateDefinition();
            reader.Import(alarmStateDef);
            // The definition is stored only after import because its name, the dictionary key, is
            // known only then. A name already in the list makes Dictionary.Add throw
            // ArgumentException.
            m_AlarmStateDefinitons.Add(alarmStateDef.AlarmStateDefinitionName, alarmStateDef);
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Each stored value is cast to EgdAlarmStateDefinition, so a definition of another
            // IEgdAlarmStateDefinition type added through Add makes this loop throw
            // InvalidCastException. Output order follows the dictionary's enumeration, not any
            // sort.
            foreach (EgdAlarmStateDefinition alarmStateDef in this.m_AlarmStateDefinitons.Values)
            {
                writer.WriteStartElement("AlarmStateDefinition");
                writer.Export(alarmStateDef);
                writer.WriteEndElement();
            }
        }



        /// <summary>
        /// 
        /// </summary>
        public const string XmlElementName = "AlarmStateDefinitionsList";

        /// <summary>
        /// 
        /// </summary>
        public const string XmlConfigExtensionCode = "MasterAlarmStateDefinitionsList";

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IEgdAlarmStateDefinition> GetEnumerator()
        {
            // Enumerates the live values, so adding or removing definitions during enumeration
            // makes the enumerator throw InvalidOperationException on its next step.
            return m_AlarmStateDefinitons.Values.GetEnumerator();
        }

        /// <summary>
        /// Non-generic form required by IEnumerable; it delegates to the generic enumerator, so
        /// both walk the same values.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IAlarmStateDefinitionsList Members

        /// <summary>
        /// 
        /// </summary>
        public string[] AlarmStateDefinitionNames
        {
            get 
            {
                 // An empty list yields null rather than a zero-length array, so callers must test
                 // for null before reading Length.
                 if(m_AlarmStateDefinitons.Count == 0)
                        return null;

                // Names are copied into a fresh array, so changing the array does not change the
                // list; the order matches the dictionary's key enumeration.
                string[] names = new string[m_AlarmStateDefinitons.Count];
                m_AlarmStateDefinitons.Keys.CopyTo(names, 0);
            
                return names;
            }
        }

        #endregion


        /// <summary>
        /// Sole store of the list. The key is the definition's AlarmStateDefinitionName at the
        /// moment it was added, so renaming a definition later does not move its key.
        /// </summary>
        private IDictionary<string, IEgdAlarmStateDefinition> m_AlarmStateDefinitons = new Dictionary<string, IEgdAlarmStateDefinition>();
        
        /// <summary>
        /// 
        /// </summary>
        public EgdAlarmStateDefinitionsList()
        {
        }

       
        #region IAlarmStateDefinitionsList Members


        /// <summary>
        /// 
        /// </summary>
        public IEgdAlarmStateDefinition this[string name]
        {
            get
            {
                // A missing name returns null instead of throwing KeyNotFoundException; a null
                // name still throws ArgumentNullException from ContainsKey.
                if (m_AlarmStateDefinitons.ContainsKey(name) == false)
                    return null;
                return m_AlarmStateDefinitons[  name ];
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public IEgdAlarmStateDefinition Add(string name)
        {
            // Adding by name is idempotent: asking twice for "Boiler" returns the same definition
            // object the second time and creates nothing new.
            if (m_AlarmStateDefinitons.ContainsKey(name))
                return m_AlarmStateDefinitons[name];

            // The new definition comes with the ten default parameter items from its constructor.
            EgdAlarmStateDefinition definition = new EgdAlarmStateDefinition(name);
            m_AlarmStateDefinitons.Add(name, definition);
            return definition;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public void Remove(string name) 
        {
            // A name that is not present is ignored, so removing an unknown name changes nothing.
            if (m_AlarmStateDefinitons.ContainsKey(name))
            {
                m_AlarmStateDefinitons.Remove(name);
            }
        }

        #endregion

        #region IDictionary<string,IAlarmStateDefinition> Members

        /// <summary>
        /// 
        /// </summary>
        public int Count
        {
            get { return m_AlarmStateDefinitons.Count; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool IsReadOnly
        {
            // Always false: the list can be changed through Add, Remove, Clear and Create.
            get { return false; }
        }

        #endregion

        #region ICollection<IAlarmStateDefinition> Members


        /// <summary>
        /// 
        /// </summary>
        /// <param name="alarmStateDefinition"></param>
        public void Add(IEgdAlarmStateDefinition  alarmStateDefinition)
        {
          // A duplicate name is dropped silently, so the first definition added under a name is
          // kept. Unlike the import path and Create, this never throws for duplicates.
          if (  m_AlarmStateDefinitons.ContainsKey(alarmStateDefinition.AlarmStateDefinitionName) == true)
              return;
          m_AlarmStateDefinitons.Add( alarmStateDefinition.AlarmStateDefinitionName , alarmStateDefinition );
        }

        /// <summary>
        /// 
        /// </summary>
        public void Clear()
        {
            m_AlarmStateDefinitons.Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="alarmStateDef"></param>
        /// <returns></returns>
        public bool Contains(IEgdAlarmStateDefinition alarmStateDef)
        {
            // Membership is by name only, so a different object carrying an existing name counts
            // as contained.
            return m_AlarmStateDefinitons.ContainsKey(alarmStateDef.AlarmStateDefinitionName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public bool Contains(string Name )
        {
            return m_AlarmStateDefinitons.ContainsKey(Name);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="alarmStateDefList"></param>
        public void Create(IAlarmStateDefinitionsList alarmStateDefList)
        {
            // Source definitions are converted one by one. The list is not cleared first, so this
            // adds to whatever is already there.
            foreach (IAlarmStateDefinition alarmStateDef in alarmStateDefList)
            {

                EgdAlarmStateDefinition definition = new EgdAlarmStateDefinition(alarmStateDef.AlarmStateDefinitionName);

                foreach (IAlarmStateDefinitionItem alarmItem in alarmStateDef.AlarmParameterDictionary.Values)
                {
                    // Only the parameter key and both alarm states are carried over from each
                    // source item.
                    EgdAlarmStateDefinitionItem definitonItem = new EgdAlarmStateDefinitionItem(alarmItem.AlarmParameterName);
                    definitonItem.AlarmState = alarmItem.AlarmState;
                    definitonItem.SecondAlarmState = alarmItem.SecondAlarmState;

                    // Overwrites the default item in that parameter slot, so parameters the source
                    // does not mention keep their pre-filled defaults.
                    definition.SetAlarmParameterValues(alarmItem.AlarmParameterName, definitonItem);

                }

                // Dictionary.Add throws ArgumentException if the name is already present. That
                // happens with earlier content or with two source entries of the same name, and
                // definitions copied before that point stay in the list.
                m_AlarmStateDefinitons.Add(definition.AlarmStateDefinitionName, definition);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(IEgdAlarmStateDefinition[] array, int arrayIndex)
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="alarmStateDefinition"></param>
        /// <returns></returns>
        public bool Remove(IEgdAlarmStateDefinition alarmStateDefinition)
        {
            // Finds the object among the values with a linear search by equality, then removes the
            // entry stored under the object's current name.
            if (m_AlarmStateDefinitons.Values.Contains(alarmStateDefinition))
            {
                m_AlarmStateDefinitons.Remove(alarmStateDefinition.AlarmStateDefinitionName);
            }

            return true;
        }

        #endregion

    }

    /// <summary>
    /// 
    /// </summary>
    public class EgdAlarmStateDefinition : IEgdAlarmStateDefinition, IXmlSerialize
    {

        #region Fields
        /// <summary>
        /// 
        /// </summary>
        public const string XmlElementName = "AlarmStateDefinition";

        /// <summary>
        /// Starts empty, so a definition read from XML without the name attribute still has a
        /// non-null name.
        /// </summary>
        private string m_AlarmStateDefName = "";

        /// <summary>
        /// 
        /// </summary>
        public string AlarmStateDefinitionName
        {
            get 
            {
                return m_AlarmStateDefName;
            }
            set
            {
                m_AlarmStateDefName = value; 
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="alrmParameter"></param>
        /// <param name="alarmStateDefData"></param>
        public void SetAlarmParameterValues(AlarmParameter alrmParameter, IEgdAlarmStateDefinitionItem alarmStateDefData)
        {
            // Indexer assignment replaces an existing item for the parameter or adds a new slot.
            // Unlike the Add calls in InitializeParameterData, it never throws on an existing key.
            m_AlarmParamDataDict[alrmParameter] = alarmStateDefData;
        }

        /// <summary>
        /// Field initializers run before constructor bodies, so this dictionary already exists when
        /// either constructor calls InitializeParameterData, even though it is declared further
        /// down.
        /// </summary>
        private IDictionary<AlarmParameter, IEgdAlarmStateDefinitionItem> m_AlarmParamDataDict = new Dictionary<AlarmParameter, IEgdAlarmStateDefinitionItem>();

        #endregion

        /// <summary>
        /// 
        /// </summary>
        public EgdAlarmStateDefinition() {  InitializeParameterData(); }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public EgdAlarmStateDefinition(string name)
        {  
            AlarmStateDefinitionName = name;
            // Both constructors end with the same ten default items; only the name differs.
            InitializeParameterData();

        }

        private void InitializeParameterData()
        {

            // Pre-fills one default item for each listed parameter, ten in all. Dictionary.Add is
            // fine here because the dictionary is new and each key appears once, but a second call
            // on the same instance would throw on the first key.
            EgdAlarmStateDefinitionItem bitByteParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.BIT_BYTE);
            m_AlarmParamDataDict.Add(AlarmParameter.BIT_BYTE, bitByteParameterDefn);

            EgdAlarmStateDefinitionItem bitShortParameterdefn = new EgdAlarmStateDefinitionItem(AlarmParameter.BIT_SHORT);
            m_AlarmParamDataDict.Add(AlarmParameter.BIT_SHORT, bitShortParameterdefn);

            EgdAlarmStateDefinitionItem lngIntBitParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.BIT_INT);
            m_AlarmParamDataDict.Add(AlarmParameter.BIT_INT, lngIntBitParameterDefn);

            EgdAlarmStateDefinitionItem byteMinParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.BYTE_MIN);
            m_AlarmParamDataDict.Add(AlarmParameter.BYTE_MIN, byteMinParameterDefn);

            EgdAlarmStateDefinitionItem byteMaxParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.BYTE_MAX);
            m_AlarmParamDataDict.Add(AlarmParameter.BYTE_MAX, byteMaxParameterDefn);

            EgdAlarmStateDefinitionItem byteSpreadParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.BYTE_SPREAD);
            m_AlarmParamDataDict.Add(AlarmParameter.BYTE_SPREAD, byteSpreadParameterDefn);

            EgdAlarmStateDefinitionItem shortMinParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.SHORT_MIN);
            m_AlarmParamDataDict.Add(AlarmParameter.SHORT_MIN, shortMinParameterDefn);

            EgdAlarmStateDefinitionItem shortMaxParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.SHORT_MAX);
            m_AlarmParamDataDict.Add( AlarmParameter.SHORT_MAX , shortMaxParameterDefn);

            EgdAlarmStateDefinitionItem shortSpreadParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.SHORT_SPREAD );
            m_AlarmParamDataDict.Add(AlarmParameter.SHORT_SPREAD , shortSpreadParameterDefn);

            EgdAlarmStateDefinitionItem lngIntMinParameterDefn = new EgdAlarmStateDefinitionItem(AlarmParameter.INT_MIN );
            m_AlarmParamDataDict.Add(AlarmParameter.INT_MIN , lngIntMinParameterDefn);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Only the name is read from attributes; if the attribute is absent, the name keeps
            // its previous value.
            if (reader.HasAttribute("AlarmStateDefinitionName"))
            {
                AlarmStateDefinitionName = reader.AttrToString();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Every child element is read as an item, whatever its element name. The item's own
            // import sets AlarmParameterName, and the indexer then replaces the pre-filled item
            // with that key. For example, an imported BYTE_MIN item replaces the default BYTE_MIN
            // one, leaving nine defaults plus the imported item.
            EgdAlarmStateDefinitionItem alarm = new EgdAlarmStateDefinitionItem();
            reader.Import(alarm);
            m_AlarmParamDataDict[alarm.AlarmParameterName] = alarm;
            return true;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // The name is always written, even when it is empty.
            writer.WriteAttr("AlarmStateDefinitionName", AlarmStateDefinitionName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // All items are written, including untouched defaults, so a re-import yields the same
            // keys. Each item is cast to EgdAlarmStateDefinitionItem, so another item type stored
            // through SetAlarmParameterValues or AlarmParameterDictionary throws
            // InvalidCastException here.
            foreach (EgdAlarmStateDefinitionItem definitionItem in m_AlarmParamDataDict.Values)
            {

                writer.WriteStartElement("AlarmStateDefinitionItem");
                writer.Export(definitionItem);
                writer.WriteEndElement();
            }

        }

        /// <summary>
        /// 
        /// </summary>
        public void Clear()
        {
            // Also removes the pre-filled defaults, leaving an empty map until items are set
            // again.
            m_AlarmParamDataDict.Clear();
        }

        #region IDictionary<IAlarmParameter,IAlarmStateDefinitionItem> Members
        /// <summary>
        /// 
        /// </summary>
        public IDictionary<QuataTro.Automation.AlarmParameter, IEgdAlarmStateDefinitionItem> AlarmParameterDictionary
        {
            get 
            {
                // Returns the internal dictionary itself, so callers' changes go straight into
                // this definition and into its exported XML.
                return m_AlarmParamDataDict;
            }
        }

        #endregion
    }

}
