/*
 * A three-way edit permission answer; Yes is 0, so it is the default value.
 */
namespace QuataTro.Automation
{
    public enum Modifiable
	{
		Yes,
		No,
		PermissionNeeded
	}
}
