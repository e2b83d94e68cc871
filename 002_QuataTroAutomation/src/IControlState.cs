namespace QuataTro.Automation
{
    /// <summary>
    /// Indicates target platform run status.
    /// </summary>
    public interface IControlState
    {
        /// <summary>
        /// Hex value.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Plain text.
        /// </summary>
        string Name { get; }
    }
}
