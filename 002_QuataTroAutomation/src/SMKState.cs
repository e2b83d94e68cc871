/*
 * Four states, with OPERATIONAL as zero and therefore the default value.
 */
namespace QuataTro.Automation
{
	public enum SMKState
	{
		OPERATIONAL = 0,
		UNINITIALIZED = 1,
		INITIALIZED = 2,
		UNKNOWN = 3
	}
}
