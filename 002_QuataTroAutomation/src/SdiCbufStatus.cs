/*
 * Undefined is 0xFF (255), not zero, so a default value reads as PowerUp.
 */
namespace QuataTro.Automation
{
    public enum SdiCBufStatus
    {
        Undefined = 0xff,

        PowerUp = 0,

        WaitingForTrigger = 1,

        Capturing = 2,

        CaptureComplete = 3,

        CaptureCompleteAndLocked = 32771
    }
}
