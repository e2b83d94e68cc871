/*
 * Keeps an ordered list of config extensions in the CollectionBase inner list, with typed add,
 * remove, copy and array export, and compares two collections by content. Every add path ends in
 * List.Add, so items keep insertion order and duplicates are allowed. Equals pairs extensions by
 * Company and ExtensionCode, then requires the same InnerXml.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalleRia.EgdConfig
{
    #region Class EgdCoeConfigExtensionCollection
    [Serializable]
    public class EgdCoeConfigExtensionCollection : CollectionBase, IEgdConfigExtensionCollection
    {
        #region Constructor and Copy constructor.
        public EgdCoeConfigExtensionCollection()
        {
        }

        public EgdCoeConfigExtensionCollection(IEgdConfigExtensionCollection other)
        {
            Copy(other);
        }
        #endregion Constructor and Copy constructor.

        public IEgdConfigExtension Add(string company, string extensionCode)
        {
            // The local is typed as the interface so the next call binds to the
            // Add(IEgdConfigExtension) overload.
            IEgdConfigExtension extension = new EgdCoeConfigExtension(company, extensionCode);
            Add(extension);
            return extension;
        }
        public IEgdConfigExtension Add(IEgdConfigExtension extension)
        {
            List.Add(extension);
            return extension;
        }
        public void Add(EgdCoeConfigExtension extension)
        {
            List.Add(extension);
        }
        public void Remove(IEgdConfigExtension extension)
        {
            List.Remove(extension);
        }

        public void CopyTo(IEgdConfigExtension[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Appends rather than replaces, so copying a two-item collection into a one-item one gives
        /// three items.
        /// </summary>
        public void Copy(IEgdConfigExtensionCollection other)
        {
            foreach (IEgdConfigExtension extension in other)
            {
                Add(extension);
            }
        }

        public IEgdConfigExtension[] ToArray()
        {
            // Sized to Count so CopyTo from index 0 fills it exactly; an empty collection yields a
            // zero-length array.
            IEgdConfigExtension[] others = new IEgdConfigExtension[List.Count];
            CopyTo(others, 0);
            return others;
        }
        public override bool Equals(object obj)
        {
            EgdCoeConfigExtensionCollection other = obj as EgdCoeConfigExtensionCollection;

            // Equal counts are required because the loop below only checks that each item here has
            // a partner in other.
            if (other == null || other.Count != Count)
            {
                return false;
            }

            foreach (EgdCoeConfigExtension extension in this)
            {
                bool isFound = false;
                foreach (EgdCoeConfigExtension otherExtension in other)
                {
                    // Only the first item in other with the same Company and ExtensionCode is
                    // compared; if its InnerXml differs, the result is false even if a later item
                    // would match.
                    if (extension.Company == otherExtension.Company && extension.ExtensionCode == otherExtension.ExtensionCode)
                    {
                        isFound = true;
                        if (extension.InnerXml != otherExtension.InnerXml)
                        {
                            return false;
                        }
                        break;
                    }
                }
                if (!isFound)
                {
                    return false;
                }
            }

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    #endregion Class EgdCoeConfigExtensionCollection
}
