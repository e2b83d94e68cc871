/*
 * Header fields of a PROFINET alarm entry: index, device number, API, priority, alarm type, slot
 * and subslot, specifier, and module and submodule ident numbers.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IProfinetAlarmEntryHeader
    {
        UInt32 Index { get; }
        UInt32 DeviceNumber { get; }
        UInt32 Api { get; }
        UInt16 Priority { get; }
        UInt16 AlarmType { get; }
        UInt16 SlotNumber { get; }
        UInt16 SubSlotNumber { get; }
        UInt16 AlarmSpecifier { get; }
        UInt32 ModuleIdentNumber { get; }
        UInt32 SubModuleIdentNumber { get; }
    }
}
