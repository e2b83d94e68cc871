/*
 * One live sample held as raw bytes, with a timestamp, a sample flag and a quality flag.
 */
using System;

namespace QuataTro.Automation
{
    public interface IFFLiveValueSampleInfo
    {
        byte[] ValueBuffer { get; set; }
        DateTime TimeStamp { get; }
        SampleFlag SampleFlag { get; set; }
        LiveQualityFlag Quality { get; }
    }
}
