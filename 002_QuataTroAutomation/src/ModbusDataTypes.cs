namespace QuataTro.Automation
{
    /// <summary>
    /// Zero is BOOL, so an unset value reads as BOOL.
    /// </summary>
    public enum ModbusDataTypes
    {
        BOOL = 0,
        SHORT = 1,
        USHORT = 2,
        INT = 3, // this is default INT32, UInt32 etc...
        UINT = 4,
        FLOAT = 5,
        DOUBLE = 6,
    }
}
