using System;
using EgdCfgClientLibrary;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	//EGD Data Types - as defined in EGD 2.5 specification
	//For any values that do not exist in EGD, their corresponding enumerated type from CitectSCADA V7.20 is appended in comments

	/// <summary>The recommended differentiation among manual / auto / fixed page layout</summary>
	/// <remarks>
	/// For page management when page indices change, respectively Manual, Automatic and Fixed tell an interface what to do.
	/// </remarks>
    public enum EgdPageLayoutMode { Manual=0, Auto=1, Fixed=2 }

    /// <summary>
    /// The numeric values are not contiguous with the trailing CitectSCADA numbers, so the two
    /// numberings must not be mixed.
    /// </summary>
    public enum EgdDataTypes
    {
		/// <summary>Type could not be determined</summary>
		UNDEFINED = -1,
		// as defined in EGD 2.5 specification
        /// <summary>bit / 1-bit binary / CitectSCADA 32 bit digital</summary>
        BOOL = 0,			//1
		/// <summary>32 bit float / CitectSCADA 2.1 DHC1 Floating</summary>
        REAL = 1,			//2
		/// <summary>64 bit float / CitectSCADA 2.1 DHC1 LFloating</summary>
        LREAL = 2,			//3
		/// <summary>8 bit signed integer / int8 / CitectSCADA Signed 8 bit</summary>
        SINT = 3,			//4
		/// <summary>16 bit signed integer / CitectSCADA 16 bit signed</summary>
        INT = 4,			//5
		/// <summary>32 bit signed integer / CitectSCADA 32 bit signed</summary>
        DINT = 5,			//6
		/// <summary>64 bit signed integer / CitectSCADA 64 bit signed</summary>
        LINT = 6,			//7
		/// <summary>8 bit unsigned integer / CitectSCADA 8 bit unsigned</summary>
        USINT = 7,			//8
		/// <summary>16 bit unsigned integer / CitectSCADA 16 bit unsigned</summary>
        UINT = 8,			//9
		/// <summary>32 bit unsigned integer / CitectSCADA 32 bit unsigned</summary>
        UDINT = 9,			//10
		/// <summary>64 bit unsigned integer / CitectSCADA 64 bit unsigned</summary>
        ULINT = 10,			//11

		/// <summary>8 bit unformatted data / CitectSCADA 8 bit unformatted</summary>
		BYTE = 11,			//18
		/// <summary>16 bit unformatted data / CitectSCADA 16 bit unformatted</summary>
		WORD = 12,			//19
		/// <summary>32 bit unformatted data / CitectSCADA 32 bit unformatted</summary>
		DWORD = 13,			//20
		/// <summary>Date and time of day</summary>
		DT = 14,			//21
		/// <summary>32 bit unsigned integer that represents TICK resolution clock ticks / IEC 61131 time format</summary>
		TIME = 15,			//22
		/// <summary>ASCII string</summary>
		STRING = 16,		//23

		/// <summary>CitectSCADA 32 bit analog</summary>
		ANY = 17,			//256
		/// <summary>CitectSCADA 32/64 bit floating</summary>
		ANY_REAL = 18,		//257
		/// <summary>CitectSCADA 32 bit integer</summary>
		ANY_INT = 19,		//258
		/// <summary>CitectSCADA 32/64 bit number</summary>
		ANY_NUM = 20,		//259

		/// <summary>Consumer-side binding types: a consumed variable of one of these binds to any
		/// producer type that EgdDataType.IsStrictlyCompatible accepts</summary>
		BINDING_CHAR = 21,
		BINDING_REAL = 22,
		BINDING_LREAL = 23,
		BINDING_UINT = 24,

		/// <summary>Signed bit types</summary>
		Bit7 = 25,
		Bit15 = 26,
		Innerbit7 = 27,
		Innerbit15 = 28,
    }

    /// <summary>
    /// Values 0 to 2 select how an exchange is addressed.
    /// </summary>
    public enum EgdDestinationGirth
    {
        /// <summary>
        /// Producer transmits an exchange by putting it on the backplane's destination address with
        /// no link layer acknowledgment.
        /// </summary>
        Broadcast = 0,
		
        /// <summary>
        /// Producer knows the consumer address and physically connects to the interface of the consumer.
        /// The consumer will send a link layer acknowledgement to the producer.
        /// </summary>
        Unicast = 1,
		
        /// <summary>
        /// The producer sends to a group address with no link layer acknowledgment.
        /// </summary>
        Multicast = 2
    }

    /// <summary>Indicates the redundancy role of a producer</summary>
    public enum EgdProducerRedundancy
    {
        /// <summary>
        /// The secondary roles differ from their primaries by 1, so adding 1 to a primary gives its
        /// secondary.
        /// </summary>
        Simplex = 0,
        SimplexSecondary = 1,
        Dual = 2,
        DualSecondary = 3,

        /// <summary>Determines that the exchange is not produced</summary>
        NotProduced = 4,
    }

    /// <summary>
    /// Determines how a consumer binds to the exchanges of its producers
    /// </summary>
    public enum ExchangeBinding
    {
        /// <summary>No Binding attribute</summary>
        Undefined = -1,

        /// <summary>Determines that the requirement to locate producer exchanges is all-or-nothing</summary>
        Static,

        /// <summary>Determines that comparison is to be made against actual exchanges that are valid and visible on the net</summary>
        Dynamic,

        /// <summary>Determines that the right answer is to use the determination of the consumer</summary>
        ConsumerDetermined,
    }

    /// <summary>
    /// Stored as a byte, so values must stay within 0 to 255.
    /// </summary>
    public enum EgdSoundType : byte
    {
        WaveFile = 0, 
        Tone = 1,
        Voice = 2
    }

    #region Interfaces

    /// <summary>
    /// The IEgdCfgClientDotNet interface expresses the public members available to manipulate or obtain local clients and
    /// servers and related objects.
    /// </summary>
    public interface IEgdCfgClientDotNet
    {
        /// <summary>
        /// Gets an EGD configuration summary, a specific EGD XML document, or a collection of EGD XML documents from a device.
        /// </summary>
        /// <param name="docType">One of the supported EGD XML documents or EGD Configuration Summary</param>
        /// <param name="producerId">Getting a configuration summary, or getting many documents possibly spanning many nodes</param>
        /// <returns>If successful the object corresponding to the requested document type</returns>
        IStandardEgdXmlDocument GetObject(EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId);

        /// <summary>
        /// Same as the two-argument overload, with a configuration time stamp sent to the device.
        /// </summary>
        IStandardEgdXmlDocument GetObject(EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime);

        /// <summary>
        /// Gets an EGD configuration summary, a specific EGD XML document, or a collection of EGD XML documents from a device.
        /// </summary>
        /// <param name="docType">One of the supported EGD XML documents or EGD Configuration Summary</param>
        /// <param name="producerId">Populated to restrict the query to one producer</param>
        /// <param name="clientsConfigTime">An optional configuration time stamp to send to the device</param>
        /// <param name="incremental">Distinguishes a full download of all configuration from a request limited to what changed after the given time.</param>
        /// <returns>If successful the object or summary corresponding to the requested object type</returns>
        IStandardEgdXmlDocument GetObject(EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, IEgdTimeSpec clientsConfigTime, bool incremental);

        /// <summary>
        /// Sends an EGD XML document to a device whether IP address, computer name, or server name
        /// </summary>
        /// <param name="docObj">One of the supported EGD XML documents</param>
        /// <param name="docType">The desired type of document.  Required to be consistent with the type of the first parameter</param>
        /// <param name="producerId">The unique producer Id for the node to whom the object applies.</param>
        void PutObject(IStandardEgdXmlDocument docObj, EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, bool overwrite);

        /// <summary>
        /// Removes ALL EGD configuration documents for a node
        /// </summary>
        /// <param name="producerId">The unique producer Id for the node to delete.</param>
        /// <returns>True if successul and if the device exists already, false if unsuccessful.</returns>
        bool DeleteDevice(uint producerId);

        /// <summary>
        /// Gets a copy of the local client's repository properties
        /// </summary>
        IEgdRepositoryProperties GetRepositoryProperties();

        /// <summary>
        /// The HTTP client object used to reach the configuration server
        /// </summary>
        EgdCfgClientLibrary.IEgdHttpClient Server { get; }

        /// <summary>
        /// Determines whether to send to the configuration server specified by <c>Server</c>
        /// </summary>
        bool UseServer {get;set;}

        /// <summary>A record of the last failing operation until the next operation succeeds</summary>

        IConfigStatus LastError { get; }

        /// <summary>Syntactic sugar for indicating the last ConfigStatusCode retrieved from the LastError</summary>
        ConfigStatusCode LastErrorCode { get; }

        /// <summary>
        /// Syntacitic sugar for indicating whether a transfer error occurred, in which case the LastError field is populated
        /// </summary>
        /// <returns>true if LastError is a not-OK</returns>
        bool IsError();

        /// <summary>
        /// Determines the interface's root folder on its drive.</summary>
        string LocalRootDirectory
        {
            // Interface properties have no bodies; implementers decide how the directory is
            // validated.
            set;
            get;
        }

        /// <summary>
        /// Whether the interface is active
        /// </summary>
        bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Whether changed configuration is also sent to a server copy of the configuration data
        /// </summary>
        bool MirrorServer
        {
            get;set;
        }

		/// <summary>
		/// Synchronizes the server copy of a configuration document with the local one.
		/// </summary>
		/// <param name="docType">configuration document type to synchronize</param>
		/// <param name="producerId">producer Id of the node being configured</param>
		/// <returns>true if the operation was successful</returns>
		bool SyncServerToLocal(EgdConfigDocType docType,string producerId);

		/// <summary>
		/// Synchronizes the local copy of a configuration document with the server one.
		/// </summary>
		/// <param name="docType">configuration document type to synchronize</param>
		/// <param name="producerId">producer Id of the node being configured</param>
		/// <returns>true if the operation was successful</returns>
		bool SyncLocalToServer(EgdConfigDocType docType, string producerId);

		/// <summary>
		/// Reads a configuration document of a device into a file.
		/// </summary>
		/// <param name="docType">configuration document type to read</param>
		/// <param name="producerId">producer Id of the node</param>
		/// <param name="destFileName">file to write</param>
		void GetFile(EgdConfigDocType docType, uint producerId, string destFileName);

        /// <summary>
        /// The text of the last failure associated with the <c>LastError</c>
        /// </summary>
        string LastErrorMsg { get; }
    }
    #endregion

    /// <summary>
    /// The handler for errors raised while putting or getting configuration at a server.
    /// </summary>
    /// <param name="sender">The object that called the handler</param>
    /// <param name="e">EgdServerPutGetErrorEventArgs describing the error; Cancel and Retry are output parameters</param>
    public delegate void EgdServerPutGetErrorHandler(object sender, EgdServerPutGetErrorEventArgs e);
}
