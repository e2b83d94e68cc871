/*
 * Holds HMI resources keyed by name and reads and writes them as XML, following the same pattern
 * as the alarm feature list. Resources enter through Add, Copy or import of "HmiResource"
 * elements, and each path goes through Add(IEgdHmiResource), which keeps the first entry for a
 * name. Export writes each resource and then the base configuration extensions.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    //IXmlSerialize HMI Resource Dictionary
    public class EgdHmiResources : EgdCoeExtesionableBase,
        IEgdHmiResources,
        IXmlSerialize
    {
        static EgdHmiResources()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdHmiResources), EgdHmiResources.XmlElementName);
        }
        public EgdHmiResources()
        {
            // The parameterless HybridDictionary compares keys case-sensitively, so unlike the
            // alarm features, "Pump" and "pump" are separate resources here.
            m_HmiResources = new HybridDictionary();
        }

        #region Actual member data

        IDictionary m_HmiResources;

        #endregion

        #region IEgdHmiResources Members

        public IEgdHmiResource this[String name]
        {
            get
            {
                // HybridDictionary returns null for a missing key, and the as-cast also yields
                // null for a value that is not an IEgdHmiResource.
                return m_HmiResources[name] as IEgdHmiResource;
            }
        }

        #endregion

        #region IExtendableHmiResources Members

        public IEnumerator GetEnumerator()
        {
            return m_HmiResources.Values.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return m_HmiResources.Count;
            }
        }

        public void Remove(IEgdHmiResource hmiResource)
        {
            String key = hmiResource.Name;
            Remove(key);
        }

        public void Remove(String name)
        {
            if (m_HmiResources.Contains(name))
            {
                m_HmiResources.Remove(name);
            }
        }

        public bool Contains(String name)
        {
            return m_HmiResources.Contains(name);
        }

        public void Clear()
        {
            m_HmiResources.Clear();
        }

        public IEgdHmiResource Add(IEgdHmiResource hmiResource)
        {
            // A resource whose name is already present is not stored, but the argument is still
            // returned.
            if (!m_HmiResources.Contains(hmiResource.Name))
            {
                m_HmiResources.Add(hmiResource.Name, hmiResource);
            }
            return hmiResource;
        }

        public IEgdHmiResource Add(String name)
        {
            // The new resource is returned even when an existing entry with that name kept it from
            // being stored.
            IEgdHmiResource newHmiResource = new EgdHmiResource(name);
            Add(newHmiResource);
            return newHmiResource;
        }

        public void Copy(IEgdHmiResources other)
        {
            m_HmiResources.Clear();
            foreach (IEgdHmiResource hmiResource in other)
            {
                Add(hmiResource);
            }
        }

        #endregion

        #region IXmlSerialize Members

        public const String XmlElementName = "HmiResources";

        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (base.ImportXmlElement(reader))
            {
                return true;
            }
            // Reached only when the base did not handle the element. The empty name is replaced by
            // the import before Add keys the resource.
            if (reader.Name == "HmiResource")
            {
                EgdHmiResource hmiResource =
                    new EgdHmiResource("");
                reader.Import(hmiResource);
                this.Add(hmiResource);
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

        public const String XmlConfigExtensionCode = "MasterHmiResources";

        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            if (this.Count > 0)
            {
                // Resources are written in the dictionary's enumeration order, without the sorting
                // used for alarm features.
                foreach (EgdHmiResource hmiResource in this)
                {
                    writer.Export(hmiResource,
                        "HmiResource");
                }
            }

            ExportConfigExtensions(writer);
        }

        #endregion

    }
}
