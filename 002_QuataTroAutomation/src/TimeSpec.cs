using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// A UTC time stamp as whole seconds since MinTimeSpecTime (1970-01-01) plus nanoseconds,
    /// NumBytes long when copied to a buffer: the 4-byte unsigned seconds, then the 4-byte
    /// signed nanoseconds, both little-endian.
    /// </summary>
    [Serializable]
    public class TimeSpec
    {
        public const int NumBytes = 8;
        public static readonly DateTime MinTimeSpecTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private uint m_Seconds;
        private int m_Nanoseconds;

        public TimeSpec()
        {
        }

        public TimeSpec(uint seconds, int nanoseconds)
        {
            m_Seconds = seconds;
            m_Nanoseconds = nanoseconds;
        }

        /// <summary>
        /// A Local time is turned to UTC first; any other kind is taken as UTC.
        /// </summary>
        public TimeSpec(DateTime time)
        {
            if (time.Kind == DateTimeKind.Local)
                time = time.ToUniversalTime();
            long ticks = time.Ticks - MinTimeSpecTime.Ticks;
            m_Seconds = unchecked((uint)(ticks / TimeSpan.TicksPerSecond));
            m_Nanoseconds = (int)(ticks % TimeSpan.TicksPerSecond) * 100;
        }

        public static TimeSpec Now
        {
            get { return new TimeSpec(DateTime.UtcNow); }
        }

        public int CopyTo(byte[] dest, int index)
        {
            BitConverter.GetBytes(m_Seconds).CopyTo(dest, index);
            BitConverter.GetBytes(m_Nanoseconds).CopyTo(dest, index + 4);
            return index + NumBytes;
        }

        public DateTime ToUTCDateTime()
        {
            return MinTimeSpecTime.AddTicks(m_Seconds * TimeSpan.TicksPerSecond + m_Nanoseconds / 100);
        }

        public DateTime ToLocalDateTime()
        {
            return ToUTCDateTime().ToLocalTime();
        }

        public static explicit operator DateTime(TimeSpec time)
        {
            return time.ToUTCDateTime();
        }
    }
}
