using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// An Workstation Historian Device List that contains all the devices, 
    /// what they care about, their archive info, on disk, in DB, under size quota and what the oldest 
    /// data is for a device. 
    /// </summary>
    public interface IWorkstationDeviceHistorianInfoList : IEnumerable<IWorkstationDeviceHistorianInfo>
    {
        /// <summary>
        /// Add and Remove report success as a bool, and removal is by workstation device name.
        /// </summary>
        bool AddWorkstationInfo(IWorkstationDeviceHistorianInfo wkstnInfo);
        bool RemoveWorkstationInfo(string workstationDeviceName);

        IWorkstationDeviceHistorianInfo[] GetHistoriansForVariable(string varNameOrDeviceName);

        /// <summary>
        /// Open and Save both take the system working folder, so a round trip needs the same path.
        /// </summary>
        void Open(string systemWorkingFolder);
        void Save(string systemWorkingFolder);
    }
}
