namespace QuataTro.Automation
{
    /// <summary>
    /// The 2 suffix is needed.
    /// </summary>
    /// <remarks>
    /// The original override of UdpLiveServerVar.SetValue() would be hidden by per
    /// .NET conventions if this version is inherited from the other. Thus the 2 here.
    /// </remarks>
    public interface ILiveServerVar2
    {
        /// <summary>
        /// Also records the variable name with the write.
        /// </summary>
        bool SetValue(string newDataValue, out string errorText, string variableName);
    }
}
