using System;
using System.Collections.Generic;
using System.Net;
using System.ComponentModel;

namespace QuataTro.Automation
{
	// Represents the EventConnection of a Device
	public interface IEventConnection : IDisposable
	{
		// Operations
		void Connect();
		/// <summary>
		/// IsConnected reflects the last known state only.
		/// </summary>
		void Disconnect();

		// State Properties
		[Browsable(false)]
		bool IsConnected {get;} // the last state of the connection. True=OK, False=Not OK. No feed back is given.

      // Events
		/// <summary>
      /// Signifies that an update to one of the properties of this interface has been made.
		/// </summary>
		event ConnectionEvent ConnectionEvent;

		// Properties
		[ReadOnly(false),Description("The IP address of the Data Concentrator to contact.")]
		IPAddress IPAddress {get;set;}
		/// <summary>
		/// The proxy address is optional.
		/// </summary>
		[ReadOnly(false),Description("The IP address of the proxy that this device can use. This is optional; for setting as a browser would use.")]
		string ProxyAddress {get;set;}

		/// <summary>
      /// The exception, if any, that caused the underlying IO-NET Connection to close
		/// </summary>
		[Browsable(false)]
		Exception ExceptionThatCausedClose {get;}

		/// <summary>
      /// The event connection uses this dictionary for event variables.
		/// </summary>
		/// <remarks>
      /// IEvent.ID is the DPCID followed by 6 bytes for the channel ID as an unsigned.
      /// Plugin authors who wish to add data to their EventConnection wrapper for performance reasons
      /// can add to this structure and the IEvent.ID will be the key.
		/// </remarks>
		[Browsable(false)]
		IDictionary<UInt64,IVariable> EventVariables {get; set;}

		/// <summary>
      /// The event connection uses this dictionary for SOE variables.
		/// </summary>
		/// <remarks>
      /// IEvent.ID is the RDPCID followed by 6 bytes for the channel ID as an unsigned.
      /// Plugin authors who wish to add data to their EventConnection wrapper for performance reasons
      /// can add to this structure and the IEvent.ID will be the key.
		/// </remarks>
		[Browsable(false)]
		IDictionary<UInt64,IVariable> SOEVariables {get; set;}

		/// <summary>
      /// The event connection uses this dictionary for diagnostic messages.
		/// </summary>
		/// <remarks>
      /// The key is the message number
      /// Plugin authors who wish to add data to their EventConnection wrapper for performance reasons
      /// can add to this structure and the IEvent.MessageNumber will be the key.
		/// </remarks>
		[Browsable(false)]
		IDictionary<UInt32,IDiagnosticMessage> DiagnosticDefinitions {get; set;}

		/// <summary>
      /// ProdIdDiagnosticDefinitions is an Idictionary that contains a prod-ID dictionary.
      /// The outer dictionary is keyed on the prod ID, the inner dictionary is keyed on the message number.
      /// This accommodates diagnostic messages being defined by the module type (i.e. both IOMs should be the same
      /// but are configurable, e.g. IOM x2 on the RIUConfig page, this requires the later).
		/// </summary>
		[Browsable(false)]
		IDictionary<UInt32,IDictionary<UInt32,IDiagnosticMessage>> ProdIdDiagnosticDefinitions {get; set;}

		/// <summary>
      /// Reference so that the GUI_Comm to construct a cache of diagnostic messages that incorporates language properly
		/// </summary>
		[Browsable(false)]
		IDiagnosticMsgDefs DiagnosticMsgDefinitions {get; set;}

		/// <summary>
      /// The IEvent enumerator.
		/// </summary>
		/// <remarks>
      /// Users call GetNextEvent() at their convenience. This method is implemented in a thread-safe manner
      /// thanks to the underlying IO-NET library.
		/// </remarks>
		[Browsable(false)]
		IEventStream EventStream {get;}
	}

	// Represents the IEvent enumerator
	public interface IEventStream : IDisposable
	{
		/// <summary>
		/// Gets the next event.
		/// </summary>
		/// <param name="timeoutMs">The time wait for an event.</param>
		/// <returns>
		/// The next event in the stream or null if timeout occurred.
		/// </returns>
		IEvent GetNextEvent(int timeoutMs);
		
		/// <summary>
		/// Gets the next events.
		/// </summary>
		/// <param name="timeoutMs">The time wait for the events.</param>
		/// <returns>
		/// The next events in the stream or null if timeout occurred or stream was empty.
		/// </returns>
		IEvent[] GetNextEvents(int timeoutMs);
		
		/// <summary>
		/// Empties the stream.
		/// </summary>
		void Empty();
		
        /// <summary>
        /// The count.
        /// </summary>
        int Count { get; }

	    /// <summary>
        /// The state.
        /// </summary>
        bool IsFull { get; }
	}
}
