namespace QuataTro.Automation
{
    /// <summary>
    /// Acknowledge message for a HART config command; ConfigCmd uses the HmiHartCmd values.
    /// </summary>
    public interface IHartConfigACK
    {
        int ConfigCmd { get; set; } // see HmiHartCmd for definitions
        int ChannelNumber { get; set; } // HART IO Pack channel number starts at 0
        int TransactionID { get; set; }
        string CabinetName { get; set; }
        /// <summary>
        /// Holds the channel configs returned by the command.
        /// </summary>
        IHartChannelConfig[] HartChannelConfig { get; set; }
        uint AMSmessageCount { get; set; }
        uint HartErrorCount { get; set; }
        uint TotalMessageCount { get; set; }
    }
}
