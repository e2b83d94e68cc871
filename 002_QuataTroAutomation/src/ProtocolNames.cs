/*
 * Flags enum with one bit per protocol or source, so several can combine in one value; for
 * example, Sdi | Egd is 65. None is zero, and each other member is a distinct power of two from 1
 * up to 8388608, which is bit 23.
 */
using System;

namespace QuataTro.Automation
{
    [Flags]
    public enum ProtocolNames
    {
        None = 0,
        Sdi = 1,
        SdiClassic = 2,
        OpcClient = 4,
        Tci = 8,
        Adl = 16,
        Alm = 32,
        Egd = 64,
        CsvFileWatchers = 128,
        NetworkStatusClient = 256,
        ForcedVariablesList = 512,
        VariablesByProxy = 1024,
        OpcUaClient = 2048,
        WindSCADABitPackedVariableList = 4096,
        ShoppingCartToDa = 8192,
        ShoppingCartToUa = 16384,
        HMIAlarmAttributes = 32768,
        VariableMapping = 65536,
        FeaturesStatus = 131072,
        DGI = 262144,
        SRTP = 524288,
        CIP = 1048576,
        ECSHNET = 2097152,
        MODBUS = 4194304,
        UA = 8388608,
    }
}
