/*
 * Delegate type taking a single IsOsmApalEventArgs and returning nothing, with no sender
 * parameter.
 */
namespace QuataTro.Automation
{
	public delegate void IsOsmApalEventHandler(IsOsmApalEventArgs args);
}
