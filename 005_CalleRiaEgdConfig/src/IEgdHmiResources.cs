/*
 * A collection of HMI resources keyed by name; entries are added as objects or by name, removed
 * either way, enumerated, and copied from another collection.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;


    public interface IEgdHmiResources
    {
        IEgdHmiResource this[string name] { get; }

        IEgdHmiResource Add(IEgdHmiResource hmiResource);

        IEgdHmiResource Add(string name);

        void Clear();

        bool Contains(string name);

        void Remove(string name);

        void Remove(IEgdHmiResource hmiResource);

        int Count { get; }

        IEnumerator GetEnumerator();

        void Copy(IEgdHmiResources other);
    }
}
