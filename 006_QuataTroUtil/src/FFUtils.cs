/*
 * Classifies fieldbus alarm parameters and packs alert identities into a single 64-bit number.
 * GetExternalAlertType checks the parameter name against fixed groups of names. A name match
 * counts only when the numeric data type code, translated by GetFFAlarmDataType, agrees with that
 * group. If it does not agree, the type code alone picks one of the undefined alert kinds.
 * EncodeFFAlarmID and DecodeFFAlarmID pack and unpack an alert type, address base, block index and
 * parameter index using one fixed bit layout, so any change to one method must be matched in the
 * other.
 */
using System;

namespace QuataTro.Util
{
    /// <summary>
    /// Foundation fieldbus utility functions.
    /// </summary>
    public sealed class FFUtils
    {
        /// <summary>
        /// Get external alert type based on parameter name and FF alarm parameter datatype.
        /// </summary>
        /// <param name="alarmParametetName"></param>
        /// <param name="alarmParameterDataTypeCode">Foundation fieldbus variable code (of the alarm parameter).</param>
        /// <returns></returns>
        public static ExternalAlertTypeEnum GetExternalAlertType(string alarmParametetName, int alarmParameterDataTypeCode)
        {
            //Check field diagnostic alert
            if (string.Compare(alarmParametetName, "fail_alarm", true) == 0 ||
                string.Compare(alarmParametetName, "off_spec_alarm", true) == 0 ||
                string.Compare(alarmParametetName, "maintenance_alarm", true) == 0 ||
                string.Compare(alarmParametetName, "check_alarm", true) == 0)
                if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.ALARM_FIELD_DIAG)
                    return ExternalAlertTypeEnum.FieldDiagnosticAlert;

            //Check if process analogue alert
            if (string.Compare(alarmParametetName, "hi_hi_alm", true) == 0 ||
                string.Compare(alarmParametetName, "hi_alm", true) == 0 ||
                string.Compare(alarmParametetName, "lo_alm", true) == 0 ||
                string.Compare(alarmParametetName, "lo_lo_alm", true) == 0 ||
                string.Compare(alarmParametetName, "dv_hi_alm", true) == 0 ||
                string.Compare(alarmParametetName, "dv_lo_alm", true) == 0)
                if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.ALARM_FLOAT)
                    return ExternalAlertTypeEnum.AnalogProcessAlert;


            //Check if process discrete alert
            if (string.Compare(alarmParametetName, "disc_alm", true) == 0 ||
                string.Compare(alarmParametetName, "write_alm", true) == 0 ||
                string.Compare(alarmParametetName, "block_alm", true) == 0)
                if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.ALARM_DISCRETE)
                    return ExternalAlertTypeEnum.DiscreteProcessAlert;

            //Check for update event alert 
            if (string.Compare(alarmParametetName, "update_evt", true) == 0)
                if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.EVENT_UPDATE)
                    return ExternalAlertTypeEnum.UpdateEventAlert;

            // Reached when the name is null, unlisted, or listed under a group whose type code
            // differs. For example, "hi_alm" with code 72 gives UndefinedDiscreteAlert, and
            // "HI_ALM" with code 71 gave AnalogProcessAlert above because names are compared
            // case-insensitively.
            if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.ALARM_DISCRETE)
                return ExternalAlertTypeEnum.UndefinedDiscreteAlert;

            if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.ALARM_FIELD_DIAG)
                return ExternalAlertTypeEnum.UndefinedFieldDiagnosticAlert;

            if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.ALARM_FLOAT)
                return ExternalAlertTypeEnum.UndefinedAnalogAlert;

            if (GetFFAlarmDataType(alarmParameterDataTypeCode) == AlarmDataTypeEnum.EVENT_UPDATE)
                return ExternalAlertTypeEnum.UndefinedUpdateEvent;

            // Returned for any code that GetFFAlarmDataType maps to UNKNOWN, whatever the name.
            return ExternalAlertTypeEnum.Unknown;
        }

        /// <summary>
        /// Convert FFAlarmDataTypeCode enum to external AlarmDataTypeEnum.
        /// </summary>
        /// <param name="alarmParameterDataTypeCode"></param>
        /// <returns></returns>
        public static AlarmDataTypeEnum GetFFAlarmDataType(int alarmParameterDataTypeCode)
        {
            // Codes without a case keep UNKNOWN, including negative numbers.
            AlarmDataTypeEnum alarmType = AlarmDataTypeEnum.UNKNOWN;
            switch (alarmParameterDataTypeCode)
            {
                // Only these four codes are recognized. Each maps to exactly one alarm data type.
                case 72:
                    alarmType = AlarmDataTypeEnum.ALARM_DISCRETE;
                    break;

                case 71:
                    alarmType = AlarmDataTypeEnum.ALARM_FLOAT;
                    break;

                case 73:
                    alarmType = AlarmDataTypeEnum.EVENT_UPDATE;
                    break;

                case 87:
                    alarmType = AlarmDataTypeEnum.ALARM_FIELD_DIAG;
                    break;
            };
            return alarmType;
        }



        /// <summary>
        /// Encode unique 64-bit id for an FF alert.
        /// </summary>
        /// <param name="alerttype"></param>
        /// <param name="fdaaddressbase"></param>
        /// <param name="blockindex"></param>
        /// <param name="relativeparameterindex"></param>
        /// <returns></returns>
        public static ulong EncodeFFAlarmID(ExternalAlertTypeEnum alerttype, uint fdaaddressbase, uint blockindex, ushort relativeparameterindex)
        {
            // Layout from the high bits down: alert type from bit 56, address base in bits 24 to
            // 55, block index in bits 16 to 23, and parameter index in bits 0 to 15.
            ExternalAlertTypeEnum exttype = alerttype;
            //Shift op to ensure correct order stays
            ulong id = (ulong)((int)exttype) << 56;
            // Example: an alert type with integer value 1, address base 0x100, block 2 and
            // parameter 3 encode to 0x0100000100020003.
            id += ((ulong)fdaaddressbase << 24);
            // Only 8 bits are reserved for the block index. Values of 256 or more spill into the
            // address-base bits and do not decode back unchanged.
            id += ((ulong)blockindex << 16);
            // The ushort fills the low 16 bits exactly, so it never overlaps the block index.
            id += relativeparameterindex;

            return id;
        }

        /// <summary>
        /// Decode 64-bit unique alert id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dt"></param>
        /// <param name="fdaaddressbase"></param>
        /// <param name="blockindex"></param>
        /// <param name="relativeparameterindex"></param>
        /// <returns></returns>
        public static bool DecodeFFAlarmID(ulong id, out ExternalAlertTypeEnum dt,
            out uint fdaaddressbase, out uint blockindex, out ushort relativeparameterindex)
        {
            // Reverses the encoding. For 0x0100000100020003 it yields type 1, address base 0x100,
            // block 2 and parameter 3.
            dt = (ExternalAlertTypeEnum)(int)(id >> 56);
            fdaaddressbase = (uint)((id >> 24) & 0xffffffff);
            // The 0xff mask matches the 8-bit block field in the encoding.
            blockindex = (uint)((id >> 16) & 0xff);
            relativeparameterindex = (ushort)(id & 0xffff);

            // Every input decodes, so the result is always true, even for ids that were never
            // encoded.
            return true;
        }



    }

}
