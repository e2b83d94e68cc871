/*
 * Stores a time as a 32-bit count of whole seconds after MinTimeTypeTime. The count is kept in a
 * signed int but read back as unsigned when it becomes a DateTime. CopyTo and CopyFrom each move 4
 * bytes in the machine's byte order and return the index just past them, so calls can be chained
 * over one buffer.
 */
using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// A UTC time in whole seconds since MinTimeTypeTime (1970-01-01), 4 bytes in a buffer.
    /// </summary>
    [Serializable]
    public class TimeType : ITimeType
    {
        public static readonly DateTime MinTimeTypeTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private int m_Seconds;

        public TimeType(uint seconds)
        {
            // The unchecked cast keeps all 32 bits, so a count above int.MaxValue is stored as a
            // negative int.
            m_Seconds = unchecked((int)seconds);
        }

        public int Seconds
        {
            get { return m_Seconds; }
            set { m_Seconds = value; }
        }

        public int CopyTo(byte[] dest, int index)
        {
            BitConverter.GetBytes(m_Seconds).CopyTo(dest, index);
            return index + 4;
        }

        public int CopyFrom(byte[] src, int srcIndex)
        {
            m_Seconds = BitConverter.ToInt32(src, srcIndex);
            return srcIndex + 4;
        }

        public DateTime ToUTCDateTime()
        {
            // Casting back to uint undoes the sign: a stored -1 is read as 4294967295 seconds
            // after MinTimeTypeTime.
            return MinTimeTypeTime.AddSeconds(unchecked((uint)m_Seconds));
        }

        public DateTime ToLocalDateTime()
        {
            return ToUTCDateTime().ToLocalTime();
        }

        /// <summary>
        /// Sets this instance (fractions of a second are dropped) and returns it.
        /// </summary>
        public ITimeType FromUTCDateTime(DateTime time)
        {
            // The time's Kind is not checked, so the ticks are taken as UTC whatever kind the
            // caller passes.
            m_Seconds = unchecked((int)(uint)((time.Ticks - MinTimeTypeTime.Ticks) / TimeSpan.TicksPerSecond));
            return this;
        }

        public ITimeType FromLocalDateTime(DateTime time)
        {
            return FromUTCDateTime(DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime());
        }

        public override bool Equals(object obj)
        {
            return obj is ITimeType && ((ITimeType)obj).Seconds == m_Seconds;
        }

        public override int GetHashCode()
        {
            // Equal instances have equal Seconds, so returning it keeps hash codes consistent with
            // Equals.
            return m_Seconds;
        }

        public string ToString(string format)
        {
            return ToLocalDateTime().ToString(format);
        }
    }
}
