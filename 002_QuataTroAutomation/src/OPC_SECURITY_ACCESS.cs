/*
 * Access levels stored as ushort: none is 0, read is 1 and read-write is 2, rising in access.
 */
namespace QuataTro.Automation
{
    public enum OPC_SECURITY_ACCESS : ushort
    {
        SEC_ACCESS_NONE = 0,
        SEC_ACCESS_READ = 1,
        SEC_ACCESS_READ_WRITE = 2
    }
}
