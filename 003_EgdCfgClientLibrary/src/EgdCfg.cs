namespace EgdCfgClientLibrary
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 is not a valid document type.
    /// </summary>
    public enum EgdConfigDocType
    {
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
