/*
 * Status data for one screen file: master and local size and date, a status message and status
 * code, a local bit code and a read-only local flag.
 */
using System;

namespace QuataTro.Automation
{
    public interface IHmiScreenFileStatusCmmdData
    {
        System.String ScreenName { get; set; }
        long ScreenSize { get; set; }
        System.DateTime ScreenDate { get; set; }
        long LocalScreenSize { get; set; }
        System.DateTime LocalScreenDate { get; set; }
        System.String StatusMsg { get; set; }
        HmiScreenFileStatus ScreenFileStatus { get; set; }
        // needed for Download Wizard info
        int LocalBitCode { get; set; }
        bool LocalReadOnly { get; }
    }
}
