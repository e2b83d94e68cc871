/*
 * Declares a recorded file's header: magic marker, revision, time zone, and start and end times,
 * of which only StartTime is settable.
 */
using System;

namespace QuataTro.Automation
{
    public interface IDcaFileHeader
    {
        string Magic { get; }
        Int32 Revision { get; }
        Int32 TimeZoneOffset { get; }
        String TimeZoneName { get; }
        TimeSpec StartTime { get; set; }
        TimeSpec EndTime { get; }
    }
}
