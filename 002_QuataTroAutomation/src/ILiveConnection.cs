using System;
using System.Net;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace QuataTro.Automation
{
    // Represents an IO-NET connection, either a UDPLiveConnection or BSLiveConnection.
    public interface ILiveConnection : IDisposable
    {
        /// <summary>
        /// Number of live lists on this connection.
        /// </summary>
        int NumLists { get; }
        ICollection LiveLists { get; }

        /// <summary>
        /// Creates a new list of live values. Returns a reference to the new
        /// object. This reference is a "snapshot" meaning that if you give
        /// the ASNeon Variable and it has the DataValue DIFFERENT from what
        /// was there before it will NOT modify the DataValue of that object AND it
        /// will tell you that it doesn't have the same variable.
        /// The LiveDataValue SetValue method DOES give you a new LiveDataValueSetChange
        /// reference for EACH SetValue because I thought it could be safer and
        /// you could still subscribe to events. But that would make a LiveDataValueSetChange
        /// reference that wouldn't be valid, and you would have to detect the change; so
        /// I decided not to do that for this particular case (case of this method).
        /// </summary>
        /// <returns>A reference to the new LiveDataValueList object.</returns>
        ILiveClientList AddList(object clientHandle);

        ///////////////////////////////////////////////////////////////////
        // Removing lists form this connection

        /// <summary>
        /// Removes the given list from this IO-NET live connection. This
        /// de-allocates all allocated objects for this IO-NET list such
        /// as the List and it's UdpLiveDataValueList.
        /// The user looses ability to set and get data point Tags to the
        /// allocated UdpLiveDataValueList because they are gone.
        /// But it frees up all non-managed resources to the system.
        /// </summary>
        /// <param name="list">The list.</param>
        void RemoveList(ILiveClientList list);

        /// <summary>
        /// Removes all lists from this connection.
        /// </summary>
        void RemoveAllLists();

        /// <summary>
        /// The connection state is reported through ConnectionEvent.
        /// </summary>
        void Connect();
        void Disconnect();
        bool IsConnected { get; }
        event ConnectionEvent ConnectionEvent;
        /// <summary>
        /// Set IPAddress before calling Connect.
        /// </summary>
        [Browsable(false)]
        IPAddress IPAddress { get; set; } // not read-only because we want the function arguments for this interface to be configurable

        /// <summary>
        /// Gets the exception that caused the closing of this IO-NET connection.
        /// </summary>
        /// <value>The exception that caused the closing of this IO-NET connection
        /// or null if the IO-Net connection was not closed due to an exception.</value>
        Exception ExceptionThatCausedClose { get; }
    }

    // Represents structure that contains the ADL response data from the IMPROPERLY formatted ADL messages
    public interface ILiveIONetEgdSample : ILiveValueSample
    {
        /// <summary>
        /// Voted value and health, then the value and health of each channel.
        /// </summary>
        VarHealthFlag VotedVarHealth { get; }
        Double VotedVarValue { get; }

        VarHealthFlag R_VarHealth { get; }
        Double R_VarValue { get; }
        VarHealthFlag S_VarHealth { get; }
        Double S_VarValue { get; }
        VarHealthFlag T_VarHealth { get; }
        Double T_VarValue { get; }
        VarHealthFlag Tr_VarHealth { get; }
        Double Tr_VarValue { get; }
        VarHealthFlag Ts_VarHealth { get; }
        Double Ts_VarValue { get; }
    }
}
