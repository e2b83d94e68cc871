namespace QuataTro.Automation
{
    /// <summary>
    /// Three CRC values reported for the producer identified by ProducerID.
    /// </summary>
    public interface ISdiIOModuleCRC
    {
        int ProducerID { get; }
        int R_CRC { get; }
        int S_CRC { get; }
        int T_CRC { get; }
    }
}
