/*
 * A destination an exchange is sent to, by IP address, host name and network; Copy takes an
 * IEgdIPAddress as its source.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;



    public interface IEgdProducerDestination : IHasConfigExtensions
    {
        string IPAddress { get; set; }

        string HostName { get; set; }

        string NetworkName { get; set; }

        void Copy(IEgdIPAddress destAddr);

        bool Matches(IEgdProducerDestination other);
    }
}
