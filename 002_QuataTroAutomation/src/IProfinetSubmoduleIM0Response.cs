/*
 * Submodule IM0 reply: order ID, serial number, hardware revision, a software revision split into
 * a prefix and three byte parts, revision counter, profile fields, IM version and supported flags.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IProfinetSubmoduleIM0Response
    {
        string OrderID { get; }
        string SerialNumber { get; }
        UInt16 HardwareRev { get; }
        string SwRevPrefix { get; }
        byte SwRevFunctionalEnhancement { get; }
        byte SwRevBugFix { get; }
        byte SwRevInternalChange { get; }
        ushort RevisionCounter { get; }
        ushort ProfileId { get; }
        ushort ProfileSpecificType { get; }
        byte IMMajorVersion { get; }
        byte IMMinorVersion { get; }
        ushort IMSupported { get; }
    }
}
