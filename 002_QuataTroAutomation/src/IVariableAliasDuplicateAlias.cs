/*
 * Pairs one alias name with an array of parent variable names.
 */
namespace QuataTro.Automation
{
    public interface IVariableAliasDuplicateAlias
    {
        string AliasName { get; }
        string[] ParentVariables { get; }
    }
}
