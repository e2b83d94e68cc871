using System;

namespace QuataTro.Automation
{
    // Define an interface to be able to return a
    // generic RevInfo object between DLL and chview.
    public interface IRevInfo
    {
        /// <summary>
        /// Name, type and size of a revisioned file.
        /// </summary>
        FileType Type { get; }
        String   Name { get; }
        Int32    Size { get; }
    }
}
