namespace QuataTro.Automation
{
    /// <summary>
    /// Opc Ua Information Model Types match OpcUa definitions
    /// </summary>
    public enum OpcUaInformationModelType : short
    {
        /// <summary>
        /// Backed by short, and DataAccess is the only member and also the default.
        /// </summary>
        DataAccess = 0
    }
}
