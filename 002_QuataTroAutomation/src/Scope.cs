/*
 * Implicitly numbered scopes, from Local at 0 through LocalAndMemoryMapped at 4.
 */
namespace QuataTro.Automation
{
    public enum Scope
	{
		Local,
		Global,
		Device,
		Shared,
		LocalAndMemoryMapped
	}
}
