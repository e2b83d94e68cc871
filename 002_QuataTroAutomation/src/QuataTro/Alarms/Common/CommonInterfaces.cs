/*
 * Alarm-side codes for unit kinds, redundancy, service, shelve and silence states and value types,
 * plus the event, command and reason codes of the Tci-prefixed enums.
 */
using System;

namespace QuataTro.Alarms.Common
{
	#region Interfaces

	public enum UnitTypes:int
	{
		MarkV = 0,
		MarkVPlus = 2,
		MarkVI = 3,
		MarkIV = 4,
		MarkVIE = 5,
		EX2100 = 6,
		LS2100 = 7,
		PowerConversion = 10,
		MarkVIES = 11,
		OpcAeServer = 20,
		WorkstationST = 21,
		EX2100e = 22,
		LS2100e = 23,
		External = 24,
		MarkStat = 25,
		EX2100ST = 26,
		LS2100ST = 27,
		EX2100e_Reg = 28,
		WindDFIG01 = 29,
		HMI = 30,
		OpcUaServer = 31,
		UnknownType = 99
	};

	public enum UnitRedundancyType
	{
		Simplex = 1,
		Dual = 2,
		TMR = 3
	};

	public enum ServiceStates : byte
	{
		Undefined = 0,
		InService = 1,
		OutOfService = 2,
	};

	public enum ShelveStates : byte
	{
		Undefined = 0,
		Unshelved = 1,
		TimedShelved = 2,
		OneShotShelved = 3,
	};

	/// <summary>
	/// Bits 1 to 64 share positions with BooleanEventStatus: Alarmed to Silenced match exactly, and
	/// 16, 32 and 64 fall where HoldOverridden, Value and Direction sit.
	/// </summary>
	public enum StatusFlagsMask
	{
		Alarmed = 1,
		Acknowledged = 2,
		Locked = 4,
		Silenced = 8,
		Overridden = 16,
		BooleanState = 32,
		TransitionDirection = 64
	};

	public enum SilenceStates
	{
		Normal = 0,
		Silenced = 1,
		Both = 2
	};

	public enum ValueDataTypes
	{
		NotUsed = 0,
		Int16,
		Uint16,
		Int32,
		Uint32,
		Int64,
		Uint64,
		Single,
		Double,
		Boolean
	};

	/// <summary>
	/// Listed kinds run 0 to 10 in steps of two, plus 14, with undefined at 11.
	/// </summary>
	public enum TciAlarmEventTypes
	{
		Ping = 0,
		ProcessAlarm = 2,
		DiagnosticAlarm = 4,
		Hold = 6,
		Event = 8,
		Soe = 10,
		undefined = 11,
		DeviceOfflineNotification = 14
	};

	public enum TciCommandCodes
	{
		Lock = 2,
		Unlock = 3,
		Acknowledge = 7,
		Reset = 8,
		Silence = 10,
		Dump = 255,
		undefined = 999
	};

	public enum TciReasonCodes
	{
		StateTransition = 1,
		Locked = 2,
		Unlocked = 3,
		Acknowledged = 7,
		Reset = 8,
		Dump = 9,
		Heartbeat = 12,
		QueEmpty = 255,
		undefined = 99
	};
	#endregion
}
