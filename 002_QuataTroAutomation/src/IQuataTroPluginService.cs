/*
 * Lets one service return further services by their string type name.
 */
namespace QuataTro.Automation
{
    public interface IQuataTroPluginService
    {
        IQuataTroPluginService GetService( string serviceType );
    }
}
