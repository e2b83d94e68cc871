/*
 * Defines the shared codes used by alarm handling. They cover alarm, override, inhibit, lock,
 * acknowledge and quality states, filter contexts, scanner and analysis report kinds, SDI protocol
 * levels and device states. Bit masks decode the high and low status bytes of analog and boolean
 * alarm points. Each enum's underlying type fixes how wide the stored value is, so InhibitStates
 * and FilterUsedContext fit in a byte, AlarmAnalysisReports in a ushort, and the rest in an int.
 */
namespace QuataTro.Alarms.Common
{
    /// <summary>
    /// Internal is 1 and ToFile is 2 by implicit numbering.
    /// </summary>
    public enum RawSdiMessageLoggingLevel : int
    {
        Disabled = 0,
        Internal,
        ToFile,
    }

    /// <summary>
    /// Alarm states
    /// </summary>
    public enum AlarmStates : int
    {
        /// <summary>
        /// The values run from 0 to 14, with Undefined set apart at 99.
        /// </summary>
        Normal = 0,
        Alarmed = 1,
        HHH = 2,
        LLL = 3,
        HH = 4,
        LL = 5,
        H = 6,
        L = 7,
        Rate = 8,
        Deviation = 9,
        Locked = 10,
        Inhibit = 11,
        BadQuality = 12,
        Overriden = 13,
        External = 14,
        Undefined = 99
    };
    /// <summary>
    /// OverrideStates
    /// </summary>
    public enum OverrideStates : int
    {
        Normal = 0,
        Overridden = 1
    };
    /// <summary>
    /// InhibitStates
    /// </summary>
    public enum InhibitStates : byte
    {
        Normal = 0,
        Inhibited = 1
    };
    /// <summary>
    /// LockStates
    /// </summary>
    public enum LockStates : int
    {
        Unlocked = 0,
        Locked = 1,
        Undefined = 2 // mode for when the computer is not sending clear text names meaning we can't do authentication
    };
    /// <summary>
    /// ParentChildSelections
    /// </summary>
    public enum ParentChildSelections : int
    {
        Unused = 0,
        Parents = 1,
        Children = 2
    }
    /// <summary>
    /// Filter
    /// </summary>
    public enum FilterUsedContext : byte
    {
        Live = 0,
        LiveSummary,
        Historical,
        AlarmReports,
        Filter
    }
    /// <summary>
    /// AcknowledgeStates
    /// </summary>
    public enum AcknowledgeStates : int
    {
        /// <summary>
        /// Both is a separate value, 2, not the OR of the other two, so test it by equality.
        /// </summary>
        Unacknowledged = 0,
        Acknowledged = 1,
        Both = 2
    }
    ///<summary>
    /// QualityStates
    /// </summary>
    public enum QualityStates : int
    {
        /// <summary>
        /// As with acknowledge states, Both is the distinct value 2.
        /// </summary>
        Good = 0,
        Bad = 1,
        Both = 2
    }
    public enum AnalogExtendedAlarmStatusFlags : int
    {
        /// <summary>
        /// The members are separate bits, so they can be ORed; 3 means out of service and shelved.
        /// </summary>
        OutOfService = 1,
        Shelved = 2,
    }
    public enum BooleanExtendedAlarmStatusFlags : int
    {
        OutOfService = 1,
        Shelved = 2,
    }
    public enum ScannerType : int
    {
        Alarm = 0,
        Fault = 1
    }

    public enum AnalogStatusFlagsHighByteMask : int
    {
        Hi_Hi = 0x01,
        Hi_Hi_Hi = 0x02,
        Low = 0x04,
        Low_Low = 0x08,
        Low_Low_Low = 0x10,
        Deviation = 0x20,
        RateOfChange = 0x40,
        BadQuality = 0x80
    }

    public enum BooleanAnalogStatusFlagsHighByteMask : int
    {
        /// <summary>
        /// Bits 0x08 through 0x40 have no member here.
        /// </summary>
        ProcessAlarm = 0x01,
        Hold = 0x02,
        Event = 0x04,
        BadQuality = 0x80
    }

    public enum AnalogStatusFlagsLowByteMask : int
    {
        /// <summary>
        /// One bit per member; Spare1 and Spare2 take 0x10 and 0x20 without a named meaning.
        /// </summary>
        Alarmed = 0x01,
        Acknowledged = 0x02,
        Locked = 0x04,
        Silenced = 0x08,
        Spare1 = 0x10,
        Spare2 = 0x20,
        AlarmInhibit = 0x40,
        Hi = 0x80
    }

    public enum BooleanAnalogStatusFlagsLowByteMask : int
    {
        /// <summary>
        /// BoolValue carries the point's current boolean value as bit 0x20.
        /// </summary>
        Alarmed = 0x01,
        Acknowledged = 0x02,
        Locked = 0x04,
        Silenced = 0x08,
        Overridden = 0x10,
        BoolValue = 0x20,
        Direction = 0x40,
        AlarmInhibit = 0x80
    }

    /// <summary>
    /// SdiProtocolLevels are used to check the validity of the 
    /// SDI External Configuration Files (.ini files).
    /// </summary>
    /// <remarks>SdiProtocolLevel = 1 if the external config
    /// files include a controller tag, otherwise
    /// SdiProtocolLevel = 2 if no controller tag present</remarks>
    public enum SdiProtocolLevels
    {
        /// <summary>
        /// The names do not match the numbers (V31 is 4 and V32 is 5), so compare levels by numeric
        /// value.
        /// </summary>
        NA = 0,
        V1 = 1,
        V2 = 2,
        V3 = 3,
        V31 = 4,
        V32 = 5,
    }

    public enum DeviceStates : int
    {
        Offline = 0,
        Online = 1,
    }

    public enum AlarmAnalysisReports : ushort
    {
        /// <summary>
        /// 0 means no report; 1 to 12 each pick one report.
        /// </summary>
        NoAlarmAnaysisReport = 0,
        AlarmPerformanceMetricReport = 1,
        AlarmsPerDay = 2,
        AlarmsPerHour = 3,
        AlarmsPerTenMinutes = 4,
        PercentHoursContainingMoreThanXAlarms = 5,
        PercentageTenMinutePeriodsContainingMoreThanXAlarms = 6,
        MaxNumberOfAlarmsPerTenMinutePeriod = 7,
        PercentTimeInAFloodCondition = 8,
        PercentMostFrequentAlarmsToTotal = 9,
        QuantityOfChatteringAlarms = 10,
        StaleAlarms = 11,
        AlarmPriorityDistribution = 12,
    }
}
