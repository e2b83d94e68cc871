/*
 * Control settings numbered 0 to 3, with Undefined as the zero default.
 */
namespace QuataTro.Automation
{
    public enum SdiCBuffControl
    {
        Undefined = 0,
        Normal = 1,
        Circular = 2,
        Only = 3,
    }
}
