/*
 * Three reboot modes numbered 0 to 2, with Normal as the zero default.
 */
namespace QuataTro.Automation
{
    public enum RebootMode
    {
        Normal = 0,
        Program = 1,
        ProgramWithAutoReconfigDisabled = 2,
    }
}
