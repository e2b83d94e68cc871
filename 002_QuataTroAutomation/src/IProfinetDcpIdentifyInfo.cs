/*
 * PROFINET device identity data: MAC address as text; IP address, subnet mask and gateway as
 * 32-bit integers; vendor and device IDs; and name, station type and role strings.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IProfinetDcpIdentifyInfo
    {
        string MacAddress { get; }
        UInt32 IPAddress { get; }
        UInt32 SubnetMask { get; }
        UInt32 GatewayAddress { get; }
        UInt16 VendorId { get;}
        UInt16 DeviceId { get; }
        string DeviceName { get; }
        string TypeOfStation { get; }
        string Role { get; }
    }
}
