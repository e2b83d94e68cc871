using System.Net;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Interface wrapper for IEgdDeviceIPInfo objects.
    /// </summary>
    public interface IEgdDeviceIPInfo : IEgdUdpIpNode
    {
        /// <summary>Returns true if device is a legacy v3.0.0 classic device.</summary>
        bool IsLegacyClassicDevice { get; }

        /// <summary>Returns the numeric device class id for the device, if present.
        /// If there is no device class, the return value is 0.
        /// </summary>
        uint DeviceClass { get; }

        /// <summary>
        /// Returns the index of the IPEndPoint to use for IN EGD binding/unbinding.  Initial value is 0 (the first
        /// IPEndPoint), however, this value may be dynamically changed at run time by Egd binding failures.
        /// </summary>
        int BestIPEndPointIndex { get; set; }

        /// <summary>
        /// Returns the IPEndPoint to use for IN EGD binding/unbinding. If host name is used,
        /// network address is 0 since QuataTro does not handle a hostname as the binding address. This
        /// information is coming from the LantetecUtilities object.
        /// </summary>
        IPEndPoint BestIPEndPoint { get; }
    }
}
