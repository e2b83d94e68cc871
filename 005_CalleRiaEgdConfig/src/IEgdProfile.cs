namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    /// <summary>
    /// Describes what a device can do: limits, transfer modes, alignment, signature checks and
    /// supported types.
    /// </summary>
    public interface IEgdProfile : IStandardEgdXmlDocument, IHasConfigExtensions
    {
        string DeviceName { get; set; }

        /// <summary>
        /// Device class not applicable to Ethernet Global Data Protocol but is required by
        /// the EGD version.
        /// </summary>
        uint DeviceClass { get; set; }

        /// <summary>
        /// Upper limit on the number of exchanges the device accepts.
        /// </summary>
        uint MaxExchanges { get; set; }

        bool UnicastSupport { get; set; }

        bool MulticastSupport { get; set; }

        bool BroadcastSupport { get; set; }

        bool MaskedWriteSupport { get; set; }

        /// <summary>
        ///  Maximum string length from a data producer's point of view. 
        ///  Not available on EGD Version 1.06 or earlier.
        /// </summary>
        uint MaxString { get; set; }

        /// <summary>
        ///  If true, all types (i.e. BOOL as well as all others) will occupy
        ///  integral WORDs.
        ///  Not applicable on EGD Version 1.06 or earlier.
        /// </summary>
        bool AlignWord { get; set; }

        /// <summary>
        /// The stride in bytes at which each variable defined in the block will begin.
        /// Padding will be used to adjust stride. Applicable only to CIMPLICITY consuming
        /// devices.
        /// The value should be >= 0.
        ///  Not available in EGD Version 1.04 or earlier.
        /// </summary>
        uint AlignDword { get; set; }

        /// <summary>
        /// The stride in bytes at which each variable defined in the block will begin.
        /// Padding will be used to adjust stride. Applicable only to consuming CIMPLICITY
        /// devices.
        /// The value should be >= 0.
        ///  Not available in EGD Version 1.04 or earlier.
        /// </summary>
        uint AlignQword { get; set; }

        /// <summary>
        /// The maximum number of bytes this device can process in a single ACK/NAK response message
        /// </summary>
        uint MaxCoherentData { get; set; }

        /// <summary>
        /// Tells whether the device supports the exchange skew set through SkewNSecs.
        /// </summary>
        bool SkewSupport { get; set; }

        /// <summary>
        /// The Producer ID number of the device
        /// </summary>
        uint ProducerId { get; set; }

        /// <summary>
        /// (Available in EGD Rev 3.0 and greater)
        /// Method used in EGD signature checking by the device that receives data.  This
        /// Signature Checking Method allows the receiving device to ignore an exchange 
        /// based on signature for any of the following reasons:
        ///    (1) The receiver doesn't support signatures, OR
        ///    (2) The receiver supports config timestamp signatures but receives a data exchange that
        ///        doesn't have a signature, or 
        ///    (3) The sender's signature indicates an EGD database version mismatch, OR
        ///    (4) The sender's config timestamp indicates a config change which requires a power cycle to 
        ///        ensure that the sender and receiver have EGD consistency.
        /// </summary>
        SignatureCheckTypes SignatureCheckMethod { get; set; }

        /// <summary>
        /// Determines whether the Egd producer document supports "exchange" over/under/adjacent layout and consumption.
        /// If the Gui reads a profile that does not have the exchange layout attribute, then the Gui will set
        /// the attribute to true
        /// </summary>
        bool DefinesConsumedExchangeLayout { get; set; }

        /// <summary>
        /// Lists each data type and whether the device supports it.
        /// </summary>
        ISupportedEgdDataTypesCollection DataTypeCollection { get; }

        IConfigurationSupport ConfigurationSupport { get; }

        IEgdProfile Clone();

        /// <summary>
        /// Compares this profile's contents with another profile.
        /// </summary>
        bool EqualToOther(IEgdProfile other);
    }
}
