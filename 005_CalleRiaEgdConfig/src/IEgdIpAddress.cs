/*
 * One address entry of a node: address and host name on a named network, with subnet mask, command
 * and configuration ports.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;


    public interface IEgdIPAddress : IHasConfigExtensions
    {
        string Address { get; set; }

        string HostName { get; set; }

        string NetworkName { get; set; }

        string SubnetMask { get; set; }

        uint CommandPort { get; set; }

        uint ConfigurationPort { get; set; }

        string ConfigurationAbsPath { get; set; }

        bool Matches(IEgdIPAddress other);
    }
}
