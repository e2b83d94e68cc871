using System;
using System.Net;
using System.ComponentModel;

namespace QuataTro.Automation
{
    // DataType that represents all of the items a Device Connection must support.
    // These items are the GUI, Events, Live Data, and Command Connections.
	public interface IDeviceConnection : IDisposable
	{
		// Operations
		void Connect();
		/// <summary>
		/// Disconnect ends the connection that Connect opened; IsConnected only reports the last
		/// state seen and gives no feedback.
		/// </summary>
		void Disconnect();

		// State Properties
		[Browsable(false)]
		bool IsConnected {get;} // the last state of the connection. True=OK, False=Not OK. No feed back is given.

		// Events
		event ConnectionEvent ConnectionEvent;

		// Properties
        string DeviceName { get; set; }
        /// <summary>
        /// The properties below are hidden from the property grid by Browsable(false); they are set
        /// in code, not by the user.
        /// </summary>
        [Browsable(false)]
        IPAddress IPAddress { get; set; }
        [Browsable(false)]
        string ProxyAddress { get; set; }
        [Browsable(false)]
		ILiveConnection LiveData {get;}
        [Browsable(false)]
		ICommandConnection Cmd {get;}
        [Browsable(false)]
        IEventConnection EventConnection { get; }
    }

    // Interface that can be used in conjunction with IDeviceConnection to grant
    // an instance the ability to create command instances that connect to a device
    // using only an IO network address with no specific module information.
    // If a plugin needs to use this interface, they need to cast a receiced IDeviceConnection
    // instance into an IDeviceConnection2 instance to see if the service is available.
    public interface IDeviceConnection2
    {
        /// <summary>
        /// Creates a command connection from an IO network address alone; callers reach it only
        /// after casting an IDeviceConnection to this interface, which fails when the service is
        /// absent.
        /// </summary>
        ICommandConnection CreateIONetCommandConnection(string IONetAddress);
        string UserId { get; set; }
        /// <summary>
        /// Makes the connection ignore the live connection's state.
        /// </summary>
        void IgnoreLiveConnectionState();
    }
}
