/*
 * One HMI screen file seen from a workstation: name, master and local size and date, status text,
 * checkout status and a Use flag that says whether a download is needed. Most of these properties
 * have only getters, so SetFileStatusData and SetFileCheckoutData are how this interface updates
 * them. It extends IModifiable.
 */
using System;
using System.ComponentModel;

namespace QuataTro.Automation
{
    public interface IHmiScrnFile : IModifiable
    {
        [ReadOnly(true), Description("This is the Name of the HMI system screen.")]
        String Name { get; }

        [Description("Defines if the file is used, that is, if downloading is necessary.")]
        bool Use { get; set; }

        [ReadOnly(true), Description("This is the size of the master HMI screen.")]
        long Size { get; }

        [ReadOnly(true), Description("This is the local size of the HMI screen.")]
        long SizeLocal { get; }

        [ReadOnly(true), Description("This is the date and time of the master file.")]
        DateTime Date { get; }

        [ReadOnly(true), Description("This is the date and time of the local file.")]
        DateTime DateLocal { get; }

        [ReadOnly(true), Description("This is the status of the HMI screen file's Master and Local workstations.")]
        String Status { get; }

        [ReadOnly(true), Description("This is the status of the HMI screen file's Master checkout.")]
        String CMSStatus { get; set; }

        /// <summary>
        /// An int download state, kept apart from the enum StatusCode.
        /// </summary>
        int NeededDownloadState { get; }

        HmiScreenFileStatus StatusCode { get; }

        void SetFileCheckoutData(String cmsStatus);
        void SetFileStatusData(
           long fileSizeLocal, System.DateTime fileDateLocal,
           long fileSize, System.DateTime fileDate, HmiScreenFileStatus fileStatusCode, bool use );
        /// <summary>
        /// Same as the overload above, but without the use argument, so it leaves the Use flag out
        /// of the update.
        /// </summary>
        void SetFileStatusData( long fileSizeLocal, System.DateTime fileDateLocal,
           long fileSize, System.DateTime fileDate, HmiScreenFileStatus fileStatusCode );
    }
}
