/*
 * Enumerates HMI resource names as strings, while the name indexer returns an IHmiResource object;
 * it also supports add, remove, clear, count and membership tests.
 */
using System.Collections.Generic;
using System.Collections;

namespace QuataTro.Automation
{
    public interface ILogonSecurityHmiResourceList : IEnumerable<string>
    {
        IHmiResource this[string name] { get; }
        void Add(string resourceName);
        void Remove(string resourceName);
        int Count { get; }
        void Clear();
        bool Contains(string hmiResourceName);
    }
}
