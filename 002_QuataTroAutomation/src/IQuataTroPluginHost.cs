/*
 * Gives plugins a root data object and services looked up by string type.
 */
namespace QuataTro.Automation
{
    public interface IQuataTroPluginHost
    {      
        object RootDataObject
        {
          get;
        }
        object GetService( string serviceType, object requestingPlugin );
    }
}
