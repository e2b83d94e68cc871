/*
 * Lets a diagram resolve symbols by name and fetch navigation menu entries as string collections.
 */
using System.Collections.Specialized;

namespace QuataTro.Automation
{
    public interface IDiagramHost
    {
        ISymbol LookupSymbolName(string symbolName);
        StringCollection[] GetNavigationMenu();
    }
}
