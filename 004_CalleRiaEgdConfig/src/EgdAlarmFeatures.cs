/*
 * Keeps a set of alarm features keyed by name and reads and writes it as XML. Features come in
 * through Add, Copy or XML import, and each path goes through Add(IAlarmFeature), so all of them
 * share the same duplicate-name rule. Lookup, removal and the two equality passes all go by the
 * feature name. Export writes features sorted by name and then hands off to the base for
 * configuration extensions; import lets the base claim an element first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    //No properties xml-serialized, but there is the alarm feature list below:
    public class EgdAlarmFeatures : EgdCoeExtesionableBase,
        IAlarmFeatureList,
        IEnumerable<IAlarmFeature>,
        IXmlSerialize
    {
        /// <summary>
        /// Registers this type under the "AlarmFeatures" root element name once, before first use
        /// of the class, so the XML reflection utility can map that element back to this type.
        /// </summary>
        static EgdAlarmFeatures ()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdAlarmFeatures), EgdAlarmFeatures.XmlElementName);
        }
        public EgdAlarmFeatures()
        {
            // Keys compare case-insensitively with the invariant culture, so "Pump" and "PUMP"
            // name the same feature and the second is not added.
            m_AlarmFeatures = new Dictionary<String, IAlarmFeature>(StringComparer.InvariantCultureIgnoreCase);
        }

        #region Actual member data

        IDictionary<String, IAlarmFeature> m_AlarmFeatures;

        #endregion

        #region IAlarmFeatureList Members

        public IAlarmFeature this[String name]
        {
            get
            {
                IAlarmFeature alarmFeature;
                // TryGetValue leaves the out value null when the name is absent, so a missing name
                // yields null rather than an exception.
                m_AlarmFeatures.TryGetValue(name, out alarmFeature);
                return alarmFeature;
            }
        }

        public IAlarmFeature Add(IAlarmFeature alarmFeature)
        {
            // A feature whose name is already present is ignored, and the existing entry is kept.
            // The argument is returned either way, so the caller cannot tell from the result
            // whether it was stored.
            if (!m_AlarmFeatures.ContainsKey(alarmFeature.Name))
            {
                m_AlarmFeatures.Add(alarmFeature.Name, alarmFeature);
            }
            return alarmFeature;
        }

        public IAlarmFeature Add(String name)
        {
            // The new feature is returned even when an entry with that name already exists and
            // this one was therefore not stored.
            IAlarmFeature newAlarmFeature = new EgdAlarmFeature(name);
            Add(newAlarmFeature);
            return newAlarmFeature;
        }

        public void Clear()
        {
            m_AlarmFeatures.Clear();
        }

        public bool Contains(String name)
        {
            return m_AlarmFeatures.ContainsKey(name);
        }

        public void Remove(String name)
        {
            if (m_AlarmFeatures.ContainsKey(name))
            {
                m_AlarmFeatures.Remove(name);
            }
        }

        public void Remove(IAlarmFeature alarmFeature)
        {
            String name = alarmFeature.Name;
            Remove(name);
        }

        public int Count
        {
            get
            {
                return m_AlarmFeatures.Count;
            }
        }

        public void Copy(IAlarmFeatureList other)
        {
            // The old contents are dropped first, and then each feature of the other list is added
            // by reference, so both lists hold the same feature objects.
            m_AlarmFeatures.Clear();
            foreach (IAlarmFeature alarmFeature in other)
            {
                Add(alarmFeature);
            }
        }

        public Color[] ColorsInOrder    //Not implemented, but not necessary for a features list
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool Equals(IAlarmFeatureList alarmFeatures)
        {
            // A count mismatch rejects the lists early. The two loops then check each name and
            // each per-name Equals in both directions. For example, lists {A,B} and {A,C} have
            // equal counts but fail because B is not found in the other list.
            if (alarmFeatures == null || Count != alarmFeatures.Count)
            {
                return false;
            }
            foreach (EgdAlarmFeature feature in this)
            {
                if (!alarmFeatures.Contains(feature.Name))
                {
                    return false;
                }
                if (!feature.Equals(alarmFeatures[feature.Name]))
                {
                    return false;
                }
            }
            foreach (EgdAlarmFeature feature in alarmFeatures)
            {
                if (!Contains(feature.Name))
                {
                    return false;
                }
                if (!feature.Equals(this[feature.Name]))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region Class-specific public member functions
        public System.Collections.ICollection Features
        {
            get
            {
                // Returns a fresh list of the current values, so changing the returned collection
                // does not change this feature list.
                return new System.Collections.Generic.List<IAlarmFeature>(
                    m_AlarmFeatures.Values);
            }
        }
        public string[] AlarmFeatureNames
        {
            get
            {
                List<string> list = new List<string>();
                foreach (IAlarmFeature feature in m_AlarmFeatures.Values)
                {
                    list.Add(feature.Name);
                }
                return list.ToArray();
            }
        }
        #endregion

        #region IEnumerable<AlarmFeature> Members

        public IEnumerator<IAlarmFeature> GetEnumerator()
        {
            return m_AlarmFeatures.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IXmlSerialize Members
        //IXmlSerialize Alarm Feature List

        public new const String XmlElementName = "AlarmFeatures";


        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // The base gets the element first, so elements it handles, such as configuration
            // extensions, never reach the "AlarmFeature" case.
            if (base.ImportXmlElement(reader))
            {
                return true;
            }
            if (reader.Name == "AlarmFeature")
            {
                // The feature starts with an empty name and is filled by the import. It is added
                // afterwards, so it is keyed by the name that was read.
                EgdAlarmFeature alarmFeature =
                    new EgdAlarmFeature("");
                reader.Import(alarmFeature);
                this.Add(alarmFeature);
                return true;
            }
            else
                return false;
        }

        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
        }

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            if (this.Count > 0)
            {
                // The sorted copy uses the default string ordering, so the output order follows
                // the names and not the order in which the features were inserted.
                SortedDictionary<string, IAlarmFeature> sorted = new SortedDictionary<string, IAlarmFeature>(m_AlarmFeatures);
                foreach (EgdAlarmFeature alarmFeature in sorted.Values)
                {
                    writer.Export(alarmFeature,
                        "AlarmFeature");
                }
            }

            // Extensions are written even when no features exist.
            ExportConfigExtensions(writer);
        }

        #endregion
    }
}
