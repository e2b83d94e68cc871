/*
 * Supplies a string comparer for ordering property names.
 */
using System.Collections.Generic;

namespace QuataTro.Automation
{
    public interface IPropertySorter
    {
        IComparer<string> GetPropertyComparer();
    }
}
