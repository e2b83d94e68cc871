namespace QuataTro.Automation
{
    /// <summary>
    /// a Device HistorianInfo contains the information about a workstation device caresabout.
    /// </summary>
    public interface IWorkstationDeviceHistorianInfo
    {
        string Name { get; set; }
        bool HasHistorian { get; set; }
        bool HasRecorder { get; set; }

        void Clear();

        int Count { get; }

        /// <summary>
        /// Care-about devices are identified only by name, and removal takes either one name or an
        /// array.
        /// </summary>
        bool ContainsCareaboutDevice(string name);
        void RemoveCareaboutDevices(string[] careAboutDeviceNames);
        void RemoveCareaboutDevice(string name);
        void AddCareaboutDevice(string name);

        /// <summary>
        /// The same names, given as a single string and as an array.
        /// </summary>
        string CommaSeparatedCareAboutNames { get; }
        string[] CareAboutNames { get; }
    }
}
