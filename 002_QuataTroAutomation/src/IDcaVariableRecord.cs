/*
 * Describes one record with a type, length and timestamp; CreateDataRecord and the DataRecord,
 * AlarmEventRecord and FaultRecord properties expose its typed content.
 */
using System;

namespace QuataTro.Automation
{
    public interface IDcaVariableRecord
    {
        RecorderRecordType Type { get; set; }
        int Length { get; set; }
        bool CreateDataRecord();
        IDcaDataRecord DataRecord { get; }
        IDcaAlarmEventRecord AlarmEventRecord { get; }
        IDcaFaultRecord FaultRecord { get; }

        TimeSpec TimeStamp { get; set; }
    }
}
