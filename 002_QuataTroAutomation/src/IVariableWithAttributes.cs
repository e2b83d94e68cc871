/*
 * Gives child attribute variables as an array, one looked up by attribute name, and a flag for
 * having any.
 */
namespace QuataTro.Automation
{
	public interface IVariableWithAttributes
	{
		IVariable[] ChildAttributeVariables { get; }

		IVariable GetChildAttributeVariable(string attributeName);

		bool HasChildAttributeVariables { get; }

	}
}
