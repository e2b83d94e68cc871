using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Interface that is used to indicate  the status of a control processor such as RS,TC..
    /// </summary>
    public interface IComponentStatus
    {
        /// <summary>
        /// Name of the component this status belongs to.
        /// IComponentStatusList.ChangedComponentStatus is keyed by the fully qualified form of it.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The Component Manager treats this as read only, but may save and restore this property to a file.
        /// </summary>
        TimeSpec UpdateTime { get; set; }

        /// <summary>
        /// The members below come in sets of three, one per controller channel, marked by the
        /// suffixes R, S and T. Keep all three channels together whenever a member is added or
        /// renamed.
        /// </summary>
        bool L3Diag_R { get; }
        bool L3Diag_S { get; }
        bool L3Diag_T { get; }
        bool NtpDiag_R { get; }
        bool NtpDiag_S { get; }
        bool NtpDiag_T { get; }
        bool EgdDiag_R { get; }
        bool EgdDiag_S { get; }
        bool EgdDiag_T { get; }
        /// <summary>
        /// Has one entry for each IO network. Read it only when the matching HasIONetL3Diag flag
        /// for that channel is true.
        /// </summary>
        bool[] IONetL3Diag_R { get; }
        bool[] IONetL3Diag_S { get; }
        bool[] IONetL3Diag_T { get; }
        /// <summary>
        /// Is true when the channel reports IO network diagnostics, so the matching IONetL3Diag
        /// array can be used.
        /// </summary>
        bool HasIONetL3Diag_R { get; }
        bool HasIONetL3Diag_S { get; }
        bool HasIONetL3Diag_T { get; }
        /// <summary>
        /// Number of forced variables on each channel.
        /// </summary>
        ushort Forces_R { get; }
        ushort Forces_S { get; }
        ushort Forces_T { get; }
        uint MinorRevision_R { get; }
        uint MinorRevision_S { get; }
        uint MinorRevision_T { get; }
        uint MajorRevision_R { get; }
        uint MajorRevision_S { get; }
        uint MajorRevision_T { get; }
        /// <summary>
        /// DDR image revision for each channel. GetDdrRevs returns 0 when no image is present.
        /// </summary>
        uint DdrRevision_R { get; }
        uint DdrRevision_S { get; }
        uint DdrRevision_T { get; }
        IComponentStatusDeviceStatus DeviceStatus { get; }
    }
    /// <summary>
    /// Device status exposed by a component status. It adds network node error and warning arrays
    /// and the heartbeat state to IDeviceStatus.
    /// </summary>
    public interface IComponentStatusDeviceStatus : IDeviceStatus
    {
        /// <summary>
        /// Uses the device status and network monitor status objects passed in to update the state of the DeviceStatus member of the IDiagClient implementation instance. 
        /// This method is used by the IComponentStatus object that implements IDeviceStatus to communicate the state of the systems network diagnostics
        /// to IComponentStatus objects that update network indicators.
        /// </summary>
        /// <param name='devStatus'> Object being updated by the device broker implementing method.</param>
        /// <param name='networkMonitorStat'>Structure that describes the controller's knowledge of the hardware woven into the system.</param>
        bool RefreshNetworkNodeStatus(IDeviceStatus devStatus, INetworkMonitorStatus networkMonitorStat);

        /// <summary>
        /// This method is used by an IComponentStatus object to extract the state of the
        /// controller's knowledge of the hardware configuration of the system (network switch or IO modules on the controller or IO Network).
        /// If there are warnings or errors indicated by any of the (1 or 2) bool arrays returned, then the array will be populated with IN-USE network device states.
        /// </summary>
        /// <param name='networkName'> Use the enumerator constants found in the enumerator NinetUtilities.NetworkNameType.I0N_NET0 - I0N_NET7, CONT.</param>
        /// <returns>Bool array that describes the errors in a network, based on name.  If no error is present, the array will have a length of 0.</returns>
        bool[] GetNetworkErrors(string networkName);

        /// <summary>
        /// This method returns an array of bools indicating whether or not in a warning condition for a particular network.
        /// </summary>
        /// <param name='networkName'> Use the enumerator constants found in the enumerator NinetUtilities.NetworkNameType.I0N_NET0 - I0N_NET7, CONT. </param>
        ///   <returns> Bool array indicating warning status of network.  If no warnings are present, the array will have a length of 0.</returns>
        bool[] GetNetworkWarnings(string networkName);

        /// <summary>
        /// This method reports whether the 'Heartbeat' signal from the controller to the Device object is present or absent.
        /// </summary>
        bool Online { get; }
    }

    /// <summary>
    /// Holds only the component and network statuses that changed since the last update. It is not
    /// a full snapshot.
    /// </summary>
    public interface IComponentStatusList
    {
        // indexed by fully qualified component...
        IDictionary<string, IComponentStatus> ChangedComponentStatus { get; }
        /// <summary>
        /// Holds the network statuses that changed, indexed like ChangedComponentStatus.
        /// </summary>
        IDictionary<string, INetworkStatus> ChangedNetworkStatus{ get; }
        /// <summary>
        /// Host name of the network monitor server that supplies these statuses.
        /// </summary>
        string NetworkMonitorServerHostName { get; }
        /// <summary>
        /// Is false when the network monitor connection is lost. The changed entries may then be
        /// out of date.
        /// </summary>
        bool NetworkMonitorConnected { get; }
        
    }
}
