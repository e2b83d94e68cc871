namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Holds only constants; it is abstract so it is never instantiated.
    /// </summary>
    public abstract class EgdConstants
    {
        //Neither version of the XML schema nor namespace are in the spec, but I'll make up something similar to what's in place for Modbus
        public const string XmlNamespace = @"http://vendor.example/EGD";
        public const string NewestEgdSpecVersion = "3.04";

        /// <summary>
        /// Worked value: 1432 + 30 = 1462, so a full message still fits under the lower-level size
        /// once protocol overhead is added.
        /// </summary>
        public const int MaxUdpMessageSize = 1432;  //1432 = 1462-30, where 30 is an allowance for lower level network protocols
        /// <summary>
        /// Exchange data plus the 32-byte header gives 1432, exactly the maximum UDP message size.
        /// </summary>
        public const int MaxEgdExchangeDataLength = 1400;
        public const int EgdExchangeHeaderSize = 32;

        public const int DefaultEgdDataPort = 18246;  //EGD implementations started with the VersaMax Ethernet Module, which used
                                               //UDP Port 18246 for both publishing and consuming

        public const int DefaultEgdCommandPort = 7937;//EGD specifies UDP Port 7937, so that's the default

        //In order to eliminate firewall issues, all clients of an IIS HTTP Server should use the same port number.
        public const int DefaultEgdHttpPortForDevice = DefaultEgdCommandPort;
        /// <summary>
        /// The configuration server listens one port above the command port, 7938 by default, so a
        /// device and a server can share one host.
        /// </summary>
        public const int DefaultEgdHttpPortForConfigServer = DefaultEgdCommandPort+1;

        /// <summary>
        /// Base path for configuration requests; the leading slash is required when it is appended
        /// to a host and port.
        /// </summary>
        public const string DefaultHttpBasePathForConfiguration = @"/EGD";

        public const string DefaultHttpBasePathForFileExtensions = @"/Files";

    }
}
