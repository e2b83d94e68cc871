/*
 * Returns OPC DA server names for a given machine name.
 */
namespace QuataTro.Automation
{
    public interface IOpcDaServerEnum
    {
        string[] GetOPCServerNames(string machineName);
    }
}
