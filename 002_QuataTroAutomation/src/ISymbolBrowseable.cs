/*
 * Reports whether the implementer can be browsed.
 */
namespace QuataTro.Automation
{
    public interface ISymbolBrowseAble 
    {
        bool IsBrowseable { get; }
    }
}
