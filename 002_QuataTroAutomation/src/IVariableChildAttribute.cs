/*
 * Exposes a read-only Parent of type IVariable for a child attribute.
 */
namespace QuataTro.Automation
{
	public interface IVariableChildAttribute
	{
		IVariable Parent{ get; }
	}
}
