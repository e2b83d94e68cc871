/*
 * Two buffer sources with explicit values: ACL is 0 and DSP is 1.
 */
namespace QuataTro.Automation
{
    public enum RecorderBufferSource
    {
        ACL = 0,
        DSP = 1
    }
}
