/*
 * Holds an uploaded capture buffer: channel and sample counts, sample period, trigger time, sample
 * size, variable list and raw bytes.
 */
using System.Collections;

namespace QuataTro.Automation
{
    public interface IDspCapBufData
    {
        int NumberOfChannels { get; }
        int NumberOfSamples { get; }
        float SamplePeriod { get; } // sampling period in milliseconds
        TimeSpec TriggerTime { get; }
        int SampleSize { get; }
        IList Vars { get; }
        byte[] Data { get; }
    }
}
