/*
 * Modbus function codes stored as bytes, each named by its decimal number; for example, FuncCode16
 * is 0x10.
 */
namespace QuataTro.Automation
{
    public enum ModbusFunctionCode : byte
    {
        FuncCode1 = 0x01,
        FuncCode2 = 0x2,
        FuncCode3 = 0x3,
        FuncCode4 = 0x4,
        FuncCode5 = 0x5,
        FuncCode6 = 0x6,
        FuncCode8 = 0x8,
        FuncCode15 = 0x0F,
        FuncCode16 = 0x10,
    }
}
