/*
 * Name, revision and date strings, with a derived interface that adds a build number.
 */
using System;

namespace QuataTro.Automation
{
    public interface ISdiRevInfo
    {
        String Name { get; }
        String Revision { get; }
        String Date { get; }
    }

    public interface ISdiRevInfo2 : ISdiRevInfo
    {
        UInt32 BuildNumber { get; }
    }
}
