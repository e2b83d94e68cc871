using System.Runtime.Serialization;



using QuataTro.Automation;


namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Abstract base class that contains EGD config extensions.
    /// </summary>
    /// <remarks>
    /// <para>Derived from this class to enable the classes to use the EGD Config extensions.</para>
    /// </remarks>
    [DataContract]
    public abstract class EgdCoeExtesionableBase
         : IHasConfigExtensions
    {
        //---------------------------------
        //---------- Protected Members
        //---------------------------------
        protected EgdCoeConfigExtensionCollection m_ConfigExtensions;

        //---------------------------------
        //---------- Public Members
        //---------------------------------

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EgdCoeExtesionableBase()
        {
            //Don't allocate config extensions in the constructor.
            m_ConfigExtensions = null;
        }

        /// <summary>
        /// Contructor that allows you to specify which object this one is a copy of.
        /// </summary>
        /// <param name="other">The object that is being copied.</param>
        public EgdCoeExtesionableBase(EgdCoeExtesionableBase other)
        {
            // Only takes over extensions when other has at least one; otherwise the collection
            // stays null. other must not be null.
            Copy(other);
        }

        /// <summary>
        /// Allows you to copy EGD config extensions from one object to another.
        /// </summary>
        /// <param name="src">The object to copy the config extensions from.</param>
        /// <param name="dest">The object to copy the config extensions to.</param>
        public static void CopyConfigExceptions(IHasConfigExtensions src, EgdCoeExtesionableBase dest)
        {
            // dest must not be null; src is read through IHasConfigExtensions, so any implementer
            // can be the source.
            dest.Copy(src);
        }

        /// <summary>
        /// Copies the extension collection from an IHasConfigExtensions object to this one.
        /// </summary>
        /// <param name="other">The other object from wich to copy the ConfigExtensions.</param>
        protected void Copy(IHasConfigExtensions other)
        {
            // A source with no extensions leaves this object's collection untouched rather than
            // clearing it. When it has some, a fresh collection replaces the old one, so entries
            // held before are dropped.
            if (other.HasConfigExtensions)
            {
                m_ConfigExtensions = new EgdCoeConfigExtensionCollection();
                m_ConfigExtensions.Copy(other.ConfigExtensions);
            }
        }
        /// <summary>
        /// A value indicating whether this object has EGD config extensions.
        /// </summary>
        public bool HasConfigExtensions
        {
            get
            {
                // Checked first so this property never allocates, unlike ConfigExtensions.
                if (m_ConfigExtensions == null)
                {
                    return false;
                }
                else if (m_ConfigExtensions.Count == 0)
                {
                    // An empty collection, such as one created just by reading ConfigExtensions,
                    // counts as having none.
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The EGD config extensions collection.
        /// </summary>
        public IEgdConfigExtensionCollection ConfigExtensions
        {
            get
            {
                // Allocated lazily on first read, so callers can add without a null check; the
                // empty collection still leaves HasConfigExtensions false.
                if (m_ConfigExtensions == null)
                {
                    m_ConfigExtensions = new EgdCoeConfigExtensionCollection();
                }
                return m_ConfigExtensions;
            }
        }

        /// <summary>
        /// Imports an XML element and any child elements into a Config Extensions object.
        /// </summary>
        /// <param name="reader">The XML reader object that provides the element and element's child elements.</param>
        /// <returns>True if it was able to import the Element, false if not.</returns>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Only EGDConfigExtension elements are consumed; any other name returns false so the
            // caller can handle it.
            if (reader.Name == "EGDConfigExtension")
            {
                EgdCoeConfigExtension configExtension
                    = new EgdCoeConfigExtension();
                // Attributes are read before the inner import, which passes this extension's
                // ExtensionCode and Company to the override.
                configExtension.ImportXmlAttributes(reader);
                EgdCoeConfigExtension importedExtension = ImportEgdConfigExtension(configExtension, reader);
                // A null result means a derived class discarded it: nothing is stored, so it is
                // not written on export either.
                if (importedExtension != null)
                {
                    if (m_ConfigExtensions == null)
                    {
                        m_ConfigExtensions = new EgdCoeConfigExtensionCollection();
                    }
                    m_ConfigExtensions.Add(importedExtension);
                }
                // The next extension follows on the same line, so it is imported here by
                // recursion; each chained extension adds one level of recursion.
                if (configExtension.m_NextExtensionIsOnSameLine)
                {
                    // Signals that there is not a newline between the start of the next extension element.
                    configExtension.m_NextExtensionIsOnSameLine = false;
                    // The recursive result is ignored; this call returns true either way.
                    ImportXmlElement(reader);
                }
                // True even when the extension was discarded, because the element was still
                // handled.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Configuration method to handle the inner XML element of an extension.
        /// </summary>
        /// <param name="extensionCode">The extension Code of the current ConfigExtension element.</param>
        /// <remarks>
        /// Classes that derive from this class can implement this method to handle their own ConfigExtensions.
        /// </remarks>
        /// <param name="companyName">The extension company of the current ConfigExtension element.</param>
        /// <param name="reader">The XmlePathReader that knows how to read the config file.</param>
        /// <param name="discardConfigExtension">set this to true if you see config extensions that you want to discard.</param>
        /// <returns>True if the inner XML was handled, false if the extension should read it itself.</returns>
        protected virtual bool EgdCoeConfigExtensionInnerXmlImport(
            string extensionCode, string companyName,
            IXmlTextReaderEx reader,
            out bool discardConfigExtension)
        {
            // Default: not handled and not discarded, so the extension reads its own inner XML and
            // is kept.
            discardConfigExtension = false;
            return false;
        }

        /// <summary>
        /// Allows extensions to optionally load extensions.
        /// </summary>
        /// <param name="extension">The extension being loaded.</param>
        /// <param name="reader">A connection to the underlying XML reader.</param>
        /// <returns>extension or null if no further processing is desired.</returns>
        protected virtual EgdCoeConfigExtension ImportEgdConfigExtension(
            EgdCoeConfigExtension extension,
            IXmlTextReaderEx reader)
        {
            bool discardConfigExtension;
            // Allow descending classes to handle this inner XML element.
            if (!EgdCoeConfigExtensionInnerXmlImport(
                extension.ExtensionCode, extension.Company, reader, out discardConfigExtension))
            {
                // Handle the inner XML elements individually
                extension.ImportInnerXml(reader);
            }
            // The discard flag is honoured even when the override returned false, after the
            // extension has already read its inner XML.
            if (discardConfigExtension)
            {
                return null;
            }
            return extension;
        }


        /// <summary>
        /// Exports relevent portions for this object as attributes.
        /// </summary>
        /// <param name="writer">A sequential XML writer interface.</param>
        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // This one doesn't know about any Attributes, so don't do anything.
        }

        /// <summary>
        /// Configuration method to handle the inner XML element of an extension.
        /// </summary>
        /// <param name="extensionCode">The extension Code of the current ConfigExtension element.</param>
        /// <remarks>
        /// Classes that derive from this class can implement this method to handle their own ConfigExtensions.
        /// </remarks>
        /// <param name="companyName">The extension company of the current ConfigExtension element.</param>
        /// <param name="writer">The XML writer that knows how to write the configuration to a file.</param>
        /// <returns>True if the inner XML was written, false if the extension should write it itself.</returns>
        protected virtual bool EgdCoeConfigExtensionInnerXmlExport(
            string extensionCode, string companyName,
            IXmlTextWriterEx writer)
        {
            // Default lets each extension write its own inner XML.
            return false;
        }

        /// <summary>
        /// Exports the EgdConfigExtenions collection as EGDConfigExtension elements.
        /// </summary>
        /// <param name="writer">The XML writer that receives the elements.</param>
        protected virtual void ExportConfigExtensions(IXmlTextWriterEx writer)
        {
            // Null writes no elements; an empty collection also writes none.
            if (m_ConfigExtensions != null)
            {
                // Each extension becomes one element: attributes first, as XML needs them before
                // child content, then inner XML from the override or the extension itself.
                foreach (EgdCoeConfigExtension extension in m_ConfigExtensions)
                {
                    // Export the element
                    writer.WriteStartElement("EGDConfigExtension");

                    // Export the atributes
                    extension.ExportXmlAttributes(writer);

                    // Handle the inner XML exporting.
                    if (!EgdCoeConfigExtensionInnerXmlExport(
                        extension.ExtensionCode, extension.Company,
                        writer))
                    {
                        // Allow the extension to handle its own inner XML.
                        extension.ExportInnerXml(writer);
                    }

                    // Closes the element whichever side wrote the inner XML, keeping start and end
                    // paired.
                    writer.WriteEndElement(); // EGDConfigExtension
                }
            }
        }

        /// <summary>
        /// Exports the configuration as XML elements to the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer</param>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // This one can export extended configuration.
            ExportConfigExtensions(writer);
        }
    }
}
