/*
 * Adds a SetValue overload that also takes the variable's name.
 */
namespace QuataTro.Automation
{
    // Wraps UdpLImitedLiveServerList's SetValue function.
    public interface ILiveServerList2
    {
        bool SetValue( ILiveServerVar var, object newDataValue, out string errorText, string variableName );
    }
}
