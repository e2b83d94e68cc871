/*
 * One fault history entry: timestamp, alarm number, message code and four float parameters, each
 * with a display description. All of them are settable, and unlike the DSP fault entry the numbers
 * are 32-bit unsigned.
 */
using System.ComponentModel;

namespace QuataTro.Automation
{
    public interface IFaultHistoryMessage
    {
        [Description("Time of the fault.")]        
        TimeSpec TimeStamp{get;set;}

        [Description("Alarm Number")]
        uint ErrorNumber {get;set;}

        [Description("Message Number")]
        uint MessageCode {get;set;}

        [Description("Log network fault parameter #1")]
        float Param1{get;set;}

        [Description("Log network fault parameter #2")]        
        float Param2{get;set;}

        [Description("Log network fault parameter #3")]        
        float Param3{get;set;}

        [Description("Log network fault parameter #4")]        
        float Param4{get;set;}
    }
}
