/*
 * Read-only configuration of a CBuf capture. It covers revisions, buffer control, sample size,
 * period and time stamp flag, and the trigger value, condition, type, pre-sample count and
 * variable, together with the captured variables, a file name and a description.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace  QuataTro.Automation
{
    public interface ISdiCBufConfig
    {
        UInt32              MajorRev            { get; }
        UInt32              MinorRev            { get; }
        SdiCBuffControl     BufferControl       { get; }
        UInt16              SampleSize          { get; }
        Single              SamplePeriod        { get; }
        Boolean             HasTimestamp        { get; }
        Double              TriggerValue        { get; }
        SdiCbuffTriggerCondition TriggerCondition    { get; }
        SdiCbuffTriggerType TriggerType         { get; }
        UInt32              TriggerPreSamples   { get; }
        UInt16              NumVars             { get; }
        /// <summary>
        /// Untyped IList, so callers must cast its elements; NumVars is reported separately as a
        /// UInt16.
        /// </summary>
        IList               Vars                { get; }
        ISdiCBufVarInfo     TriggerVar          { get; }
        String              FileName            { get; }
        String              Description         { get; }
    }
}
