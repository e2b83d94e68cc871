namespace QuataTro.Automation
{
    /// <summary>
    /// Represents a single controller connection configured for distributed IO (distributed IO
    /// without the Luna2 IO Network switch).
    /// </summary>
    /// <remarks>
    /// An instance of this object normally opens command, alarm, diagnostic, and
    /// live data connection.
    /// </remarks>
    public interface ICntlBasedPwrConvDeviceConnection : IDeviceConnection
    {
        /// <summary>
        /// Gets the ADL device manager that provides access to the ADL command connection
        /// and various ADL async connections.
        /// </summary>
        IAdlDeviceManager AdlDeviceManager { get; }

        /// <summary>
        /// Gets the ADL DSP command connection. This connection is used to control the ADL
        /// DSP. Examples include SDI file transfers, querying for the ID of the ADL DSP,
        /// and starting/stopping the load converter.
        /// </summary>
        IAdlDspCommandConnection DspCommandConnection { get; }

        /// <summary>
        /// Suspends the live data (SDI live data UDP is suspended in this case) associated with
        /// with this device connection.
        /// </summary>
        void SuspendLiveData();

        /// <summary>
        /// Resumes the live data associated with this device connection.
        /// </summary>
        void ResumeLiveData();

        /// <summary>
        /// Gets/Sets a flag that suppresses all connection events handled by NINetUtilities.
        /// 
        /// This was originally added to allow for temporary net-downs in methods like GetVariableDefinitions()
        /// </summary>
        bool SuppressConnectionEvents { get; set; }

        /// <summary>
        /// Gets the distributed IO live connection associated with this device connection.
        /// Note that this will be null if the controller doesn't support distributed IO.
        /// </summary>
        IDistributedIOLiveConnection DistributedIOLiveConnection { get; }
    }
}
