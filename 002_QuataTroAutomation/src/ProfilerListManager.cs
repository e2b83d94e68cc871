/*
 * Plain data holders for profiler output. ProfilerListData groups a message version, an
 * InvalidList value, a timestamp and untyped frame and task lists. ProfilerData keeps per-item
 * tick counts, extremes, sums and sums of squares.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace QuataTro.Automation
{
    public class ProfilerListData
    {
        public UInt16 MsgVersion = 0;
        public UInt16 InvalidList = 0;
        public TimeSpec Time = new TimeSpec();
        public ArrayList FrameData = new ArrayList();
        public ArrayList TaskData = new ArrayList();
    }

    public class ProfilerData
    {
        public UInt32 NumSamples;
        public float CurTicks;
        public float MinTicks;
        public float MaxTicks;
        public UInt64 SumTicks;
        public UInt64 SumSqTicks;
    }
}
