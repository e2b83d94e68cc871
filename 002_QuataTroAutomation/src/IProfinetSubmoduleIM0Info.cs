/*
 * Addresses a PROFINET submodule by API, slot and subslot, together with its module and submodule
 * ident numbers.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IProfinetSubmoduleIM0Info
    {
        UInt32 APINumber { get; }
        UInt16 SlotNo { get; }
        UInt16 SubslotNo { get; }
        UInt32 ModuleIdentNo { get; }
        UInt32 SubModuleIdentNo { get; }
    }
}
