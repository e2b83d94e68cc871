/*
 * Time-stamped record of a token's value alongside a median.
 */
using System;

namespace QuataTro.Automation
{
    public interface ISdiDisagreementInfo
    {
        DateTime TimeStamp { get; set;}
        UInt32 Token  { get;set;}
        Double Value  { get;set;}
        Double Median { get;set;}
    }
}
