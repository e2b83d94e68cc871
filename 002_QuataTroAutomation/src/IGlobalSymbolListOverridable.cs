/*
 * Lets a caller get or set a temporary global symbol list.
 */
namespace QuataTro.Automation
{
    public interface IGlobalSymbolListOverridable
    {
        IGlobalSymbolList TemporaryGlobalList { get; set; }
    }
}
