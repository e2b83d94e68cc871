/*
 * Keeps BrabeLorRecorderClass objects keyed by name, and reads and writes them as a
 * RecorderClasses XML element with one Class child per entry. ImportXml scans the reader's
 * children, builds each class from its Class element and stores it through Add. ExportXml writes
 * the wrapper element and exports each stored value. Add ignores a name already present, so the
 * first entry with a given name wins, during import too.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    public class BrabeLorRecorderInfo : IXmlAble
    {
        public const string XmlElementName = "RecorderClasses";

        /// <summary>
        /// Registering the type against RecorderClasses here ties that XML root name to this class
        /// before the first instance or static member is used.
        /// </summary>
        static BrabeLorRecorderInfo()
        {
            QuataTro.Util.XmlReflectionUty.RegisterXmlRootElementType(typeof(CalleRia.EgdConfig.BrabeLorRecorderInfo), XmlElementName);
        }

        /// <summary>
        /// Values are enumerated in dictionary order, which need not match insertion order once
        /// HybridDictionary grows into a hashtable.
        /// </summary>
        private IDictionary m_RecorderClasses;

        public BrabeLorRecorderInfo()
            : base()
        {
            m_RecorderClasses = new HybridDictionary();
        }
        /// <summary>
        /// A missing name yields null rather than throwing.
        /// </summary>
        public BrabeLorRecorderClass this[string name]
        {
            get
            {
                return m_RecorderClasses[name] as BrabeLorRecorderClass;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_RecorderClasses.Values.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return m_RecorderClasses.Count;
            }
        }

        public void Remove(BrabeLorRecorderClass recorderClass)
        {
            string name = recorderClass.Name;
            Remove(name);
        }

        /// <summary>
        /// Removing an absent name does nothing.
        /// </summary>
        public void Remove(string name)
        {
            if (m_RecorderClasses.Contains(name))
            {
                m_RecorderClasses.Remove(name);
            }
        }

        public bool Contains(string name)
        {
            return m_RecorderClasses.Contains(name);
        }

        public void Clear()
        {
            m_RecorderClasses.Clear();
        }

        /// <summary>
        /// With a duplicate name the stored entry stays and the argument is still returned, though
        /// it is not stored.
        /// </summary>
        public BrabeLorRecorderClass Add(BrabeLorRecorderClass recorderClass)
        {
            if (!m_RecorderClasses.Contains(recorderClass.Name))
            {
                m_RecorderClasses.Add(recorderClass.Name, recorderClass);


            }
            return recorderClass;
        }

        /// <summary>
        /// If the name already exists, the returned object is not the one in the collection.
        /// </summary>
        public BrabeLorRecorderClass Add(string name)
        {
            BrabeLorRecorderClass recorderClass = new BrabeLorRecorderClass(name);
            Add(recorderClass);
            return recorderClass;
        }

        #region IXmlAble 成员
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            for (string name = reader.FirstChild(); name != null; name = reader.NextChild())
            {
                if (name == "Class")
                {
                    // The entry is keyed by whatever Name holds after ImportXml, not by this empty
                    // start value.
                    BrabeLorRecorderClass recorderClass = new BrabeLorRecorderClass("");
                    recorderClass.ImportXml(reader);
                    Add(recorderClass);
                }
                else
                {
                    reader.SkipUnrecognizedElement();
                }
            }
            return true;
        }
        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }
        /// <summary>
        /// The wrapper element is written even when the collection is empty.
        /// </summary>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            writer.WriteStartElement(XmlElementName);
            if (Count > 0)
            {
                foreach (BrabeLorRecorderClass recorderClass in this)
                {
                    writer.Export(recorderClass, "Class");
                }
            }
            writer.WriteEndElement();
        }
        public object ImportXml(IXmlTextReaderEx reader)
        {
            ImportXmlAttributes(reader);
            ImportXmlElement(reader);
            return this;
        }
        public void ExportXml(IXmlTextWriterEx writer)
        {
            ExportXmlAttributes(writer);
            ExportXmlElements(writer);
        }
        #endregion
    }
}
