namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define how many devices are to be added.
    /// </summary>
    public enum DeviceQuantity
    {
        /// <summary>No devices</summary>
        None = 0,
        /// <summary>Plant areas only</summary>
        PlantAreasOnly = 1,
        /// <summary>All devices in the system</summary>
        AllSystemDevices = 2,
        /// <summary>Skip devices, but add plant areas and all alarm symbols</summary>
        SkipDevicesButAddPlantAreasAndAllAlarmSyms = 3,
    }
}
