/*
 * Holds an array of IVariableAliasDuplicateAlias entries plus a HasDuplicates flag.
 */
namespace QuataTro.Automation
{
    public interface IVariableAliasDuplicates
    {
        IVariableAliasDuplicateAlias[] Duplicates { get; }
        bool HasDuplicates { get; }
    }
}
