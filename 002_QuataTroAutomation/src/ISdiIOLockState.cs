namespace QuataTro.Automation
{
    /// <summary>
    /// Three lock flags for the producer identified by ProducerID.
    /// </summary>
    public interface ISdiIOLockState
    {
        int  ProducerID { get; }
        bool IsRLocked  { get; }
        bool IsSLocked  { get; }
        bool IsTLocked  { get; }
    }
}
