using System.Collections.Specialized;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Interface wrapper for IEgdDeviceInfo objects.
    /// </summary>
    public interface IEgdDeviceInfo
    {
        /// <summary>Returns the device name</summary>
        string Name
        {
            get;
        }

        /// <summary>Returns the 32-bit producer id</summary>
        uint ProducerId
        {
            get;
        }

        /// <summary>Returns the ip part of the producer id</summary>
        string ProducerIdAsIpAddress
        {
            get;
        }

        /// <summary>Returns the device type</summary>
        string DeviceType
        {
            get;
        }

        /// <summary>
        /// Returns the uint32 device-class identifier; if not present
        /// or undefined in the EGD configuration, the class is 0.
        /// </summary>
        uint DeviceClass
        {
            get;
        }

       /// <summary>Returns the collection</summary>
        string Collection
        {
            get;
        }

        /// <summary>Returns the name of the app owning this EGD functionality</summary>
        string AppName
        {
            get;
        }

        /// <summary>Returns the IP addresses of the device</summary>
        IEgdIPAddressCollection IPAddresses
        {
            get;
        }

        /// <summary>Returns the network IP addresses of the device</summary>
        string NetworkIPAddresses
        {
            get;
        }

        /// <summary>Returns the resolved network IP address of the device</summary>
        string NetworkResolvedIPAddress
        {
            get;
        }

        /// <summary>Returns the network host names of the device</summary>
        string NetworkHostNames
        {
            get;
        }

        /// <summary>Returns the names of the networks of the device</summary>
        StringCollection NetworkNames
        {
            get;
        }

        /// <summary>Returns the config time stamp from the profile</summary>
        IEgdTimeSpec ProfileConfigTime
        {
            get;
        }

        /// <summary>Returns the config time stamp from the GUI device config</summary>
        IEgdTimeSpec GuiDeviceConfigTime
        {
            get;
        }

        /// <summary>Was the device is reachable for status update?</summary>
        bool IsAlive
        {
            get;
            set;
        }

        /// <summary>
        /// No description is given for this flag. Its value is settable by callers, like IsAlive.
        /// </summary>
        bool InitialStatusUpdateNotAvailable
        {
            get;
            set;
        }

        bool ServerDeviceDisconnect
        {
            get;
        }

        bool HasWarning
        {
            get;
        }

        StringCollection DeviceWarnings
        {
            get;
            set;
        }
        
        /// <summary>
        /// This is a method, not a property, unlike DeviceWarnings. It has no parameters, while the
        /// related members below are keyed by producer id and exchange id.
        /// </summary>
        StringCollection ExchangeWarnings();

        /// <summary>
        /// Takes its values from another device-info instance.
        /// </summary>
        void Update(IEgdDeviceInfo other);

        bool GetHasExchangeWarnings(uint producerId, uint exchangeId);

        StringCollection GetExchangeWarnings(uint producerId, uint exchangeId);

        /// <summary>
        /// Warnings are stored per pair of producer id and exchange id. GetHasExchangeWarnings and
        /// GetExchangeWarnings read them back with the same key.
        /// </summary>
        void AddExchangeWarnings(uint producerId, uint exchangeId, StringCollection exchangeWarnings);
        void RemoveExchangeWarnings(uint producerId, uint exchangeId);
        }
    }
