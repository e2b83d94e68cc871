namespace EgdCfgClientLibrary
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 (Unknown, the type sent with device-wide
    /// requests) is not a valid document type.
    /// </summary>
    public enum EgdConfigDocType
    {
        Unknown = 0,
        ConfigurationSummary = 1,
        ProducedData,
        ConsumedData,
        UnboundVariables,
        EGDProfile,
        SymbolTable,
        GuiDevice,
        MasterSymbolTable,
        GeSymbolTable,
        FFAlarmTranslationTable,
        Repository_Properties,
        VariableAliasDictionary,
    };

    /// <summary>
    /// Values follow on in order from 0; UNKNOWN and NONE come after the real actions.
    /// </summary>
    public enum EgdCmdArgsActionType
    {
        ADD = 0,
        MODIFY,
        DELETE,
        UNKNOWN,
        NONE,
    };
}
