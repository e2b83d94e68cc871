using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QuataTro.Util
{
    /// <summary>
    /// Where a group of settings is kept: per user, per machine or in the application's own file.
    /// </summary>
    public enum SettingsCategory
    {
        None,
        CurrentUser,
        LocalMachine,
        Application
    }

    /// <summary>
    /// The store behind Global.Values, in this process or shared between processes.
    /// </summary>
    public interface IGlobalValuesCollection : IEnumerable<KeyValuePair<string, object>>
    {
        bool Modified { get; set; }
        object this[string key] { set; }
        bool TryGetValue(string key, out object value);
        bool ContainsKey(string key);
        bool Remove(string key);
        void Clear();
        IDisposable Lock { get; }
    }

    /// <summary>
    /// Layout of the start of a SettingsMemoryMappedFile block. positionFirstKeyNode comes first:
    /// a link written at offset 0 is the head of the key list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SettingsMMFHeader
    {
        public long positionFirstKeyNode;
        public int nextFreePosition;
        public int countWriteAttemptStarted;
        public int countWriteAttemptFinished;
        public int readFromXmlFailed;
    }

    /// <summary>
    /// UTF-8 bytes of a string at a position in the block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SettingsMMFStringNode
    {
        public long position;
        public int length;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SettingsMMFKeyNode
    {
        public SettingsMMFStringNode keyName;
        public long nextKey;
        public long firstValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SettingsMMFValueNode
    {
        public SettingsMMFStringNode ValueName;
        public SettingsMMFStringNode ValueValue;
        public long nextValue;
    }

    /// <summary>
    /// Rights a client certificate grants, lowest first.
    /// </summary>
    public enum CertificateCapability
    {
        None,
        Base,
        Set,
        Force,
        Download
    }

    /// <summary>
    /// crypt32 system store locations (CERT_SYSTEM_STORE_* flags) that WindowsStoreManagement enumerates.
    /// </summary>
    public enum WindowsStoreType : uint
    {
        CurrentUser = 0x00010000,
        LocalMachine = 0x00020000,
        Services = 0x00050000,
        Users = 0x00060000
    }

    public enum DataGridSortOrder
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// Foundation fieldbus alarm parameter data types.
    /// </summary>
    public enum AlarmDataTypeEnum
    {
        UNKNOWN,
        ALARM_FLOAT,
        ALARM_DISCRETE,
        EVENT_UPDATE,
        ALARM_FIELD_DIAG
    }

    /// <summary>
    /// Alert classes; the value is the top byte of an id made by FFUtils.EncodeFFAlarmID.
    /// </summary>
    public enum ExternalAlertTypeEnum
    {
        Unknown,
        FieldDiagnosticAlert,
        AnalogProcessAlert,
        DiscreteProcessAlert,
        UpdateEventAlert,
        UndefinedFieldDiagnosticAlert,
        UndefinedAnalogAlert,
        UndefinedDiscreteAlert,
        UndefinedUpdateEvent
    }

    /// <summary>
    /// Syslog severities (RFC 3164).
    /// </summary>
    public enum Level
    {
        Emergency,
        Alert,
        Critical,
        Error,
        Warning,
        Notice,
        Information,
        Debug
    }

    /// <summary>
    /// Syslog facilities (RFC 3164).
    /// </summary>
    public enum Facility
    {
        KERNEL,
        USER,
        MAIL,
        DAEMON,
        AUTH,
        SYSLOG,
        LPR,
        NEWS,
        UUCP,
        CRON,
        AUTHPRIV,
        FTP,
        LOCAL0 = 16,
        LOCAL1,
        LOCAL2,
        LOCAL3,
        LOCAL4,
        LOCAL5,
        LOCAL6,
        LOCAL7
    }

    /// <summary>
    /// iphlpapi table kinds for GetExtendedTcpTable.
    /// </summary>
    public enum TCP_TABLE_CLASS
    {
        TCP_TABLE_BASIC_LISTENER,
        TCP_TABLE_BASIC_CONNECTIONS,
        TCP_TABLE_BASIC_ALL,
        TCP_TABLE_OWNER_PID_LISTENER,
        TCP_TABLE_OWNER_PID_CONNECTIONS,
        TCP_TABLE_OWNER_PID_ALL,
        TCP_TABLE_OWNER_MODULE_LISTENER,
        TCP_TABLE_OWNER_MODULE_CONNECTIONS,
        TCP_TABLE_OWNER_MODULE_ALL
    }

    /// <summary>
    /// iphlpapi table kinds for GetExtendedUdpTable.
    /// </summary>
    public enum UDP_TABLE_CLASS
    {
        UDP_TABLE_BASIC,
        UDP_TABLE_OWNER_PID,
        UDP_TABLE_OWNER_MODULE
    }

    /// <summary>
    /// MIB_TCP_STATE values of a TCP table row.
    /// </summary>
    public enum TcpRowState
    {
        Unknown,
        Closed,
        Listen,
        SynSent,
        SynReceived,
        Established,
        FinWait1,
        FinWait2,
        CloseWait,
        Closing,
        LastAck,
        TimeWait,
        DeleteTcb
    }

    /// <summary>
    /// Head of the table GetExtendedTcpTable fills; the rows follow dwNumEntries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MIB_TCPTABLE_OWNER_PID
    {
        public uint dwNumEntries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public MIB_TCPROW_OWNER_PID[] table;
    }

    /// <summary>
    /// Head of the table GetExtendedUdpTable fills; the rows follow dwNumEntries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MIB_UDPTABLE_OWNER_PID
    {
        public uint dwNumEntries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public MIB_UDPROW_OWNER_PID[] table;
    }

    public delegate string[] GetStringChoicesHandler();

    public delegate string[] GetStringChoicesFromListHandler<T>(T state);

    /// <summary>
    /// Language letters as LanguageSupport gives them; Undefined is the letter of an unmapped code.
    /// </summary>
    public static class SdbLanguages
    {
        public const char Undefined = (char)0;
    }

    /// <summary>
    /// Orders tagouts by one of their properties, for TagoutList's sorting.
    /// </summary>
    public class TagoutInfoSort : IComparer<TagoutInfo>
    {
        private readonly PropertyDescriptor m_Property;
        private readonly ListSortDirection m_Direction;

        public TagoutInfoSort(string propertyName, ListSortDirection direction)
        {
            m_Property = TypeDescriptor.GetProperties(typeof(TagoutInfo))[propertyName];
            m_Direction = direction;
        }

        public int Compare(TagoutInfo x, TagoutInfo y)
        {
            int result = Comparer.Default.Compare(m_Property.GetValue(x), m_Property.GetValue(y));
            return m_Direction == ListSortDirection.Ascending ? result : -result;
        }
    }
}

namespace EvletroUtils
{
    public static class CRC
    {
        /// <summary>
        /// CRC-32 as zip files use it.
        /// </summary>
        public static UInt32 CalcCrc32(byte[] data)
        {
            Ionic.Crc.CRC32 crc = new Ionic.Crc.CRC32();
            crc.SlurpBlock(data, 0, data.Length);
            return (UInt32)crc.Crc32Result;
        }
    }
}
