/*
 * Submodule IM0 request parameters: record index, target IP, vendor and device IDs, API, slot,
 * subslot and instance.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IProfinetSubmoduleIM0ReqData
    {
        UInt16 RdoIndex { get; }
        UInt32 IPAddress { get; }
        UInt16 VendorID { get; }
        UInt16 DeviceID { get; }
        UInt32 ApiNumber { get; }
        UInt16 SlotNo { get; }
        UInt16 SubSlotNo { get; }
        UInt16 Instance { get; }
    }
}
