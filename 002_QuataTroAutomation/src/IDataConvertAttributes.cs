namespace QuataTro.Automation
{
    /// <summary>
    /// IDataConvertAttributes interface that provides the ability to configure a single data convert attributes object.
    /// This information specifies all the values necessary to perform a conversion between the GSM value and the
    /// the OPC value.
    /// </summary>
    public interface IDataConvertAttributes : IXmlSerialize
    {
        /// <summary>
        /// Data type of the GSM value that is converted to and from OPC.
        /// </summary>
        DataType GSMDataType { get; set; }
        /// <summary>
        /// The GSM and OPC minimum and maximum values define a linear mapping. The gain and offset
        /// are read-only because they are worked out from these ranges.
        /// </summary>
        float GSMMinimumValue { get; set; }
        float GSMMaximumValue { get; set; }
        float OPCMinimumValue { get; set; }
        float OPCMaximumValue { get; set; }
        /// <summary>
        /// Gain and offset are derived from the ranges above. For example, GSM 0 to 100 mapped to
        /// OPC 0 to 10 gives a gain of 0.1 and an offset of 0.
        /// </summary>
        double GSMGain { get; }
        double GSMOffset { get; }
        double EngGain { get; }
        double EngOffset { get; }
    }
}
