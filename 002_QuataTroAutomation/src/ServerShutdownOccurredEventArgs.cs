/*
 * Carries the machine and server names of a server whose shutdown is being reported.
 */
namespace QuataTro.Automation
{
    public class ServerShutdownOccurredEventArgs
    {
        public string MachineName;
        public string ServerName;

        public ServerShutdownOccurredEventArgs(string machineName, string serverName)
        {
            MachineName = machineName;
            ServerName = serverName;
        }
    }
}
