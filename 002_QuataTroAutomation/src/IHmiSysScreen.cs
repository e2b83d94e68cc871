/*
 * A system-level HMI screen: name, master source path, master size and date, checkout status and
 * lock time, and its list of workstations. Size and date are hidden from browsing. The checkout
 * fields share a category and are marked read-only for designers.
 */
using System;
using System.ComponentModel;

namespace QuataTro.Automation
{
    public interface IHmiSysScreen
    {
        [ReadOnly(true), Description("The name of the screen")]
        string Name { get; }

        [ReadOnly(true), Description("The master relative path from which the screen has been opened.")]
        string SourceFile{ get; set; }

        [Browsable( false ), Description("Master Screen File Size")]
        long Size_Master{ get; set; }

        [Browsable( false ), Description("Master Screen File Date")]
        DateTime Date_Master{ get; set; }

        [Category(CommonCategoryNames.Check_Out), ReadOnly(true), Description("This is the status of the Master Repository Checkout.")]
        String CMSStatus{ get; set; }

        [Category(CommonCategoryNames.Check_Out), ReadOnly(true), Description("This is the date and time when the screen has been checked-out.")]
        DateTime DateLocked { get; set; }

        /// <summary>
        /// Per-workstation entries for this screen, held in an IHmiSysWsDeviceList.
        /// </summary>
        IHmiSysWsDeviceList HmiWorkstations { get; }
    }
}
