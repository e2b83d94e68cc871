/*
 * Declares the collection header of a recorded data file: name, description, sample rate, signal
 * count, status offset and a read-only custom data block.
 */
using System;

namespace QuataTro.Automation
{
    public interface IDcaCollectionHdr
    {
        string Name { get; set; }
        string Description { get; set; }
        Int32 SampleRate { get; set; } 
        ushort NumberOfSignals { get; set; }
        int StatusOffset { get; }
        int CustomDataSize { get; } 
        byte[] CustomData { get; } 
    }
}
