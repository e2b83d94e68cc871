using System;
using System.ComponentModel;

namespace QuataTro.Automation
{
    // Base class for HmiSysWsDevice was introduced. Since all prop's use IHmiScreenFileStatusCmmdData instead
    // of that base class, the base class is referred to as IHmiScreenFileStatusCmmdData in places where with HmiSysWsDevice
    // would be more appropriate.
    public interface IHmiSysWsDevice
    {
        /// <summary>
        /// One workstation's state for one screen.
        /// </summary>
        [ReadOnly( true ), Description( "The name of the HMI" )]
        string Name { get; set; }

        /// <summary>
        /// Use marks the workstation as a download target.
        /// </summary>
        [ReadOnly( true ), Description( "The check box flags if this HMI is used or not used as target for screen download." )]
        bool Use { get; set; }

        /// <summary>
        /// Text result of the master/local compare.
        /// </summary>
        [ReadOnly( true ), Description( "Status string describing the compare result between master and local screen files" )]
        string Status { get; set; }

        /// <summary>
        /// StatusCode is set through SetFileStatusData or SetStatus.
        /// </summary>
        HmiScreenFileStatus StatusCode { get; }
        /// <summary>
        /// Stores the local file size, date and status.
        /// </summary>
        void SetFileStatusData( long fileSizeLocal, DateTime fileDateLocal, HmiScreenFileStatus fileStatusCode );
        // Gets screen file status by comparing master and local files
        // Gets screen file status only if we have current information on status
        void SetStatus( IHmiSysScreen sfMaster, bool masterWorkstationOnline, bool localWorkstationOnline );
        // This one sets status only if screenfile list is contained from master (resides on HMI)
        void SetStatusMasterUnknown();

        /// <summary>
        /// Date and time of the local file.
        /// </summary>
        [Browsable( false ), Description( "Screen File Date and Time" )]
        DateTime Date { get; set; }

        /// <summary>
        /// Size of the local file.
        /// </summary>
        [Category( CommonCategoryNames.Nominal )]
        [Description( "Screen File Size" )]
        long Size { get; set; }

        /// <summary>
        /// Checkout status for this workstation.
        /// </summary>
        [Category( CommonCategoryNames.Check_Out )]
        [ReadOnly( true ), Description( "This is either Modified Remotely, MasterUnknown or Not Checked Out" )]
        string CMSStatus { get; set; }

        /// <summary>
        /// When the screen on this HMI was checked out.
        /// </summary>
        [Category( CommonCategoryNames.Check_Out )]
        [ReadOnly( true ), Description( "This is the date and time when this screen on this HMI has been checked-out" )]
        DateTime DateLocked { get; set; }

        /// <summary>
        /// Windows user holding the checkout.
        /// </summary>
        [Category( CommonCategoryNames.Check_Out )]
        [ReadOnly( true ), Description( "The windows user that has checked-out this file" )]
        String User { get; set; }

    }
}
