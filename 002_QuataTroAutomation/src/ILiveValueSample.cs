/*
 * Declares a read-only live sample: its client variable, time stamp, sample flag and quality, plus
 * per-element accessors that take an array index and return the quality or a converted value, with
 * ToBytes taking no index.
 */
using System;

namespace QuataTro.Automation {
    public interface ILiveValueSample {
        ILiveClientVar LiveVar       { get; }
        DateTime TimeStamp           { get; }
        SampleFlag SampleFlag        { get; }
        LiveQualityFlag Quality      { get; }
        LiveQualityFlag GetQuality(int arrayIndex);
        object ToObject(int arrayIndex);
        bool ToBool(int arrayIndex);
        double ToDouble(int arrayIndex);
        long ToInt64(int arrayIndex);
        int ToInt32(int arrayIndex);
        uint ToUInt32(int arrayIndex);
        byte[] ToBytes();
    }
}
