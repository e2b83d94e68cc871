/*
 * Recorder collection kinds explicitly numbered 0 to 6; Unknown is zero, the default for an unset
 * field.
 */
namespace QuataTro.Automation
{
    public enum RecorderCollectionTypes
    {
        Unknown = 0,
        CaptureBuffer = 1,
        LiveData = 2,
        TripLog = 3,
        EpaLog = 4,
        DspCaptureBuffer = 5,
        PowerConverterPackCaptureBuffer = 6,
    }
}
