namespace QuataTro.Automation
{
    /// <summary>
    /// Item Properties as define by the OPC spec.
    /// </summary>
    public enum OpcItemPropertyIds : int
    {
        ItemCanonicalDataType = 1,

        /// <summary>
        /// Implicit values continue from 1, so ItemValue is 2 and ItemEUInfo is 8.
        /// </summary>
        ItemValue,

        ItemQuality,

        ItemTimestamp,

        ItemAccessRights,

        ServerScanRate,

        ItemEUtype,

        ItemEUInfo,

        // # 9 - 99 reserved for future types

        EUUnits = 100,

        /// <summary>
        /// Continues from 100, so ItemDescription is 101 and ItemTimezone is 108.
        /// </summary>
        ItemDescription,

        HighEU,

        LowEU,

        HighInstrumentRange,

        LowInstrumentRange,

        ContactCloseLabel,

        ContactOpenLabel,

        ItemTimezone,

        // From here on out are custom properties.
        SecondLanguageDescription = 5000,

        EntryHighLimit = 5001,

        EntryLowLimit = 5002,

        DisplayFormatSpecifier = 5003,
        FormatSpecificationName = 5004,
        PrimaryLanguageDescription = 5005,
        HmiResource = 5006
    }
}
