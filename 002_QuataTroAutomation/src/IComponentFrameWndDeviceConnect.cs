namespace QuataTro.Automation
{
    /// <summary>
    /// Interface defines a frame window with online capability - e.g. MdiChild (frameless) window or AuxWindow.
    /// </summary>
    public interface IComponentFrameWndDeviceConnect
    {
        /// <summary>
        /// Flag to indicate if device is connected.
        /// </summary>
        bool Online { get; set; }

        /// <summary>
        /// Interface to device connection object.
        /// </summary>
        IDeviceConnection DeviceConnection { get; }

    }
}
