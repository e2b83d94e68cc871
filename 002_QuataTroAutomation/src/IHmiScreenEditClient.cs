/*
 * Compares an HMI screen file's master copy with its local copy and copies it in either direction.
 * The properties report dates, read-only flags, error flags, paths, the file name and the master
 * workstation IP for both sides. SetMasterLocalFileInfo and GetMasterLocalFileStatus both take the
 * file name, the workstation IP and both paths.
 */
using System;

namespace QuataTro.Automation
{
    public interface IHmiScreenEditClient
    {
        DateTime MasterFileDate { get; }
        DateTime LocalFileDate { get; }
        bool MasterFileReadOnly { get; }
        bool LocalFileReadOnly { get; }
        bool MasterStatusError { get; }
        bool LocalStatusError { get; }
        String ErrorString { get; }
        String MasterPath { get; }
        String LocalPath { get; }
        String FileName { get; }
        String MasterWsIP { get; }

        void SetMasterLocalFileInfo(String fileName, String workStationIP, String masterPath, String localPath);
        Int32 GetMasterLocalFileStatus(String fileName, String workStationIP, String masterPath, String localPath);
        /// <summary>
        /// Takes the master and local status codes as separate Int32 values and returns whether the
        /// status could be set.
        /// </summary>
        Boolean SetMasterLocalFileStatus(Int32 masterStatus, Int32 localStatus);
        Boolean CopyLocalFileToMaster();
        Boolean CopyMasterFileToLocal();
    }
}
