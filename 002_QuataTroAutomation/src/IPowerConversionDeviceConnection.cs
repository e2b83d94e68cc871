/*
 * Device connection with an Adl device manager, DSP command connections, live-data suspend and
 * resume, a warning event and a flag that suppresses connection events.
 */
namespace QuataTro.Automation
{
    using System;

    public interface IPowerConversionDeviceConnection : IDeviceConnection, IDisposable
    {
        IAdlDeviceManager AdlDeviceManager { get; }
        IAdlDspCommandConnection DspCommandConnection { get; }
        IAdlDspCommandConnection[] DspCommandConnections { get; }
        void SuspendLiveData();
        void ResumeLiveData();
        event ConnectionWarningEvent ConnectionWarningEvent;
        bool SuppressConnectionEvents { get; set; }
    }
}
