/*
 * Returns OPC UA server names for a given machine name.
 */
namespace QuataTro.Automation
{
    public interface IOpcUaServerEnum
    {
        string[] GetOPCServerNames(string machineName);
    }
}
