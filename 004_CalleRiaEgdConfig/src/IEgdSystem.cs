using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Interface wrapper for IEgdSystem objects.
    /// </summary>
    /// <remarks>
    /// <para>
    /// IEgdSystem has an array of IEgdCollectionInfo objects
    /// and an array of IEgdDeviceInfo objects.
    /// </para>
    /// </remarks>
    public interface IEgdSystem
    {
        /// <summary>
        /// This is settable, unlike the rest of the interface, so online status can be changed from
        /// outside while the other data is read-only.
        /// </summary>
        bool ServerOnline { get; set; }

        /// <summary>
        /// Returns an interface to the EGD Configuration Summary
        /// as read from the EgdRepository.
        /// </summary>
        IEgdConfigurationSummary EgdConfigurationSummary { get; }

        /// <summary>
        /// Returns an array of devices known to IEgdSystem.
        /// </summary>
        IEgdDeviceInfo[] Devices { get; }

        /// <summary>Returns an array of producer ids in the system</summary>
        uint[] ProducerIds { get; }

        /// <summary>
        /// Returns the array of collections known to IEgdSystem.
        /// </summary>
        IEgdCollectionInfo[] Collections { get; }

        /// <summary>
        /// Returns an array of networks known to IEgdSystem.
        /// </summary>
        IEgdNetworkInfo[] Networks { get; }

        /// <summary>
        /// Returns a list of IEgdDeviceInfo objects in the requested collection
        /// as an array of IEgdDeviceInfo objects.
        /// </summary>
        /// <param name="CollectionName">Name of the collection from which
        /// to obtain the devices</param>
        /// <returns>Return an array of IEgdDeviceInfo objects.</returns>
        IEgdDeviceInfo[] GetDevicesInCollection(string CollectionName);

        /// <summary>
        /// Indicates that for the requested producer the full information
        /// as obtained from the EGD Repository should be preserved in
        /// the EgdSystem. That means the device ownership and network membership
        /// information is placed into the EgdSystem object by use of this method.
        /// </summary>
        /// <param name="producerId">Producer Id of the device to update</param>
        void AddDetailedDevice(uint producerId);

        /// <summary>
        /// Removes the detailed device specified in parameter 'producerId' from the
        /// EgdSystem.
        /// </summary>
        /// <param name="producerId">Producer Id of the device to update</param>
        void RemoveDetailedDevice(uint producerId);

        /// <summary>
        /// Resets any detailed device information after bing gathered.
        /// Removes all the dynamic information from the EgdSystem object.
        /// After the ResetDeviceInfomration, a new request will have to
        /// get that information from the EgdRepository object.
        /// </summary>
        void ResetDeviceInformation();

        /// <summary>
        /// Returns an array of IEgdDevice elements that are to have
        /// detailed information in the IEgdSystem object.
        /// </summary>
        IEgdDevice[] DetailDevices { get; }

        /// <summary>
        /// Returns the IEgdDeviceInfo for the requested producer object.
        /// </summary>
        /// <param name="producerId">Producer Id of the desired device</param>
        /// <returns>Returns the IEgdDeviceInfo object</returns>
        IEgdDeviceInfo GetDeviceInfo(uint producerId);

        /// <summary>
        /// Returns the IEgdDevice for the requested producer object.
        /// </summary>
        /// <param name="producerId">Producer Id of the desired device</param>
        /// <returns>Returns the IEgdDevice object</returns>
        IEgdDevice GetDevice(uint producerId);
    }
}
