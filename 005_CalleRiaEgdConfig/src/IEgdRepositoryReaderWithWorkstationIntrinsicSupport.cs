/*
 * Adds one query to the extended reader: an address for a network monitor, with the network and
 * workstation names returned through out parameters.
 */
namespace CalleRia.EgdConfig
{
    using QuataTro.Automation;

    public interface IEgdRepositoryReaderWithWorkstationIntrinsicSupport : IEgdRepositoryReaderEx, IEgdRepositoryReader, IHasLastError, IEgdRepositoryReaderWithPrivateFormatSpecSets, IWorkstationproductIntrinsicSupport
    {
        string GetBestAddressForNetworkMonitor(out string foundNetName, out string workstationName);
    }
}
