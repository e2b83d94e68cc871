/*
 * Device exposing major, minor and auto-config revision times with a clear method for each, plus
 * the connected device's major revision.
 */
namespace QuataTro.Automation
{
    public interface IMajorMinorRevisionDevice
    {
        TimeType MajorRevision { get; }
        void ClearMajorRevision();
        TimeType MinorRevision { get; }
        TimeType AutoConfigRevision { get; }
        void ClearMinorRevision();
        void ClearAutoConfigRevision();
        TimeType ConnectedDeviceMajorRev { get; }

    }
}
