/*
 * None is -1, so the zero default is Sdi rather than None.
 */
namespace QuataTro.Automation
{
    public enum SdiConnectionType
    {
        None = -1,
        Sdi = 0,
        Download = 1,
        Program = 2,
        ADL = 3,
        ProgramAndDownload = 4,
    }
}
