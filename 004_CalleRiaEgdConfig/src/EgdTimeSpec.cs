/*
 * Holds a time as unsigned whole seconds plus signed nanoseconds. For instants, the count starts
 * at DateTimeTicksOffset. Values convert to and from DateTime, TimeSpan, another IEgdTimeSpec and
 * an 8-byte buffer. Constructors delegate to the SetTime overloads; the DateTime conversions
 * subtract or add the epoch offset, while the TimeSpan conversions use raw ticks as a duration.
 * The comparison operators order by seconds, then nanoseconds, and SetTime(DateTime) uses them to
 * check against MinValue and MaxValue. GetDifferences reports each unequal field to a differences
 * collection.
 */
using System;
using System.Globalization;

namespace CalleRia.EgdConfig
{
    public class EgdTimeSpec : IEgdTimeSpec
    {
        #region Constructors

        public EgdTimeSpec()
            : this(0, 0)
        {
        }

        /// <summary>
        /// Nanoseconds above one billion carry into seconds: for (5, 1500000000), seconds become 6
        /// and nanoseconds 500000000; negative nanoseconds are stored unchanged.
        /// </summary>
        public EgdTimeSpec(uint seconds, int nanoseconds)
        {
            if (nanoseconds > 1000000000)
            {
                seconds += (uint)nanoseconds / 1000000000;
                nanoseconds = nanoseconds % 1000000000;
            }

            m_Seconds = seconds;
            m_Nanoseconds = nanoseconds;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException through SetTime when the time falls before
        /// 1970-01-01.
        /// </summary>
        public EgdTimeSpec(DateTime time)
        {
            SetTime(time);
        }

        public EgdTimeSpec(TimeSpan timespan)
        {
            //  convert TimeSpan to EgdTimeSpec
            SetTime(timespan);
        }

        public EgdTimeSpec(IEgdTimeSpec other)
        {
            //  convert other class's time to EgdTimeSpec
            SetTime(other);
        }

        #endregion Constructors


        #region Properties

        public uint Seconds
        {
            get { return m_Seconds; }
            set { m_Seconds = value; }
        }

        public int Nanoseconds
        {
            get { return m_Nanoseconds; }
            set { m_Nanoseconds = value; }
        }

        public static EgdTimeSpec MinValue
        {
            // A new instance is built on every read, so a caller that changes the returned object
            // does not affect later reads.
            get { return new EgdTimeSpec(0, 0); }
        }

        public static EgdTimeSpec MaxValue
        {
            get { return new EgdTimeSpec(uint.MaxValue, 1000000000); }
        }

        #endregion Properties


        #region Methods

        #region Copy

        /// <summary>
        /// Writes exactly 8 bytes, least significant byte first: seconds at destIndex to
        /// destIndex+3, then nanoseconds at destIndex+4 to destIndex+7; for example, seconds
        /// 0x01020304 become 04 03 02 01. The buffer needs at least destIndex+8 elements.
        /// </summary>
        public void CopyTo(byte[] destBuff, int destIndex)
        {
            destBuff[destIndex] = (byte)m_Seconds;
            destBuff[destIndex + 1] = (byte)(m_Seconds >> 8);
            destBuff[destIndex + 2] = (byte)(m_Seconds >> 16);
            destBuff[destIndex + 3] = (byte)(m_Seconds >> 24);

            destBuff[destIndex + 4] = (byte)m_Nanoseconds;
            destBuff[destIndex + 5] = (byte)(m_Nanoseconds >> 8);
            destBuff[destIndex + 6] = (byte)(m_Nanoseconds >> 16);
            destBuff[destIndex + 7] = (byte)(m_Nanoseconds >> 24);
        }

        /// <summary>
        /// Reverses CopyTo from the same 8-byte layout; the nanosecond bytes are combined as an
        /// int, so a top byte of 0x80 or more yields a negative value.
        /// </summary>
        public void CopyFrom(byte[] srcBuff, int srcIndex)
        {
            m_Seconds = srcBuff[srcIndex] +
                ((uint)srcBuff[srcIndex + 1] << 8) +
                ((uint)srcBuff[srcIndex + 2] << 16) +
                ((uint)srcBuff[srcIndex + 3] << 24);

            m_Nanoseconds = srcBuff[srcIndex + 4] +
                (srcBuff[srcIndex + 5] << 8) +
                (srcBuff[srcIndex + 6] << 16) +
                (srcBuff[srcIndex + 7] << 24);
        }

        #endregion Copy


        #region Conversion

        public void SetToCurrentTime()
        {
            // Uses the UTC clock, so the stored value counts seconds since 1970 in UTC.
            DateTime dtNow = DateTime.UtcNow;
            SetTime(dtNow);
        }

        /// <summary>
        /// One tick is 100 ns, so any nanosecond remainder below 100 is dropped; for example, (1,
        /// 250) gives 10,000,000 + 2 = 10,000,002 ticks before the epoch offset is added, so (0, 0)
        /// maps to 1970-01-01.
        /// </summary>
        public DateTime ToDateTime()
        {
            //  convert EgdTimeSpec to DateTime
            long ticks = (m_Seconds * 10000000L) + (m_Nanoseconds / 100);
            ticks += DateTimeTicksOffset;

            DateTime time = new DateTime(ticks);
            return time;
        }

        /// <summary>
        /// Uses the same tick arithmetic as ToDateTime, but without the epoch offset, so the result
        /// is a duration rather than a date.
        /// </summary>
        public TimeSpan ToTimeSpan()
        {
            //  convert EgdTimeSpec to TimeSpan
            long ticks = (m_Seconds * 10000000L) + (m_Nanoseconds / 100);

            TimeSpan timespan = new TimeSpan(ticks);
            return timespan;
        }

        public static explicit operator DateTime(EgdTimeSpec ts)
        {
            return ts.ToDateTime();
        }

        #endregion Conversion


        #region Set

        /// <summary>
        /// The DateTime's Kind is ignored and its raw ticks are used; for example, 1970-01-01
        /// 00:00:01.5 leaves 15,000,000 ticks after the offset, giving seconds 1 and nanoseconds
        /// 500,000,000.
        /// </summary>
        public void SetTime(DateTime time)
        {
            //  convert time to EgdTimeSpec
            long ticks = time.Ticks;
            // Subtracting the offset makes 1970-01-01 equal to zero; a negative result means an
            // earlier time, which is rejected below.
            ticks -= DateTimeTicksOffset;

            if (ticks >= 0)
            {
                m_Seconds = (uint)(ticks / 10000000);
                m_Nanoseconds = (int)((ticks % 10000000) * 100);
            }
            else
            {
                throw new ArgumentOutOfRangeException("Time outside allowed POSIX time range");
            }

            //  valid POSIX range for our EgdTimeSpec?
            if ((this < MinValue) || (this > MaxValue))
            {
                throw new ArgumentOutOfRangeException("Time outside allowed POSIX time range");
            }
        }

        /// <summary>
        /// Takes the TimeSpan's ticks directly, with no epoch offset and no range check.
        /// </summary>
        public void SetTime(TimeSpan timespan)
        {
            //  convert TimeSpan to EgdTimeSpec
            long ticks = timespan.Ticks;

            m_Seconds = (uint)(ticks / 10000000);
            m_Nanoseconds = (int)((ticks % 10000000) * 100);
        }

        /// <summary>
        /// A null argument leaves both fields unchanged, which leaves a new instance at (0, 0) when
        /// this is called from the constructor.
        /// </summary>
        public void SetTime(IEgdTimeSpec other)
        {
            //  convert to other class's time to EgdTimeSpec
            if (other == null)
                return;

            m_Seconds = other.Seconds;
            m_Nanoseconds = other.Nanoseconds;
        }

        public static explicit operator EgdTimeSpec(DateTime time)
        {
            return new EgdTimeSpec(time);
        }

        #endregion Set

        #region Comparison

        /// <summary>
        /// Two null references compare equal and a single null compares unequal; otherwise both
        /// fields must match.
        /// </summary>
        public static bool operator ==(EgdTimeSpec ts1, EgdTimeSpec ts2)
        {
            if (ReferenceEquals(ts1, null))
                return ReferenceEquals(ts2, null);
            if (ReferenceEquals(ts2, null))
                return false;
            if ((ts1.m_Seconds == ts2.m_Seconds) && (ts1.m_Nanoseconds == ts2.m_Nanoseconds))
                return true;

            return false;
        }

        public static bool operator !=(EgdTimeSpec ts1, EgdTimeSpec ts2)
        {
            return !(ts1 == ts2);
        }

        /// <summary>
        /// Unlike ==, this operator and &lt; read both operands' fields without a null check, so a
        /// null operand throws NullReferenceException.
        /// </summary>
        public static bool operator >(EgdTimeSpec ts1, EgdTimeSpec ts2)
        {
            //  is time 1 after time 2?
            if ((ts1.m_Seconds > ts2.m_Seconds) ||
                ((ts1.m_Seconds == ts2.m_Seconds) &&
                 (ts1.m_Nanoseconds > ts2.m_Nanoseconds)))
                return true;

            return false;
        }

        public static bool operator <(EgdTimeSpec ts1, EgdTimeSpec ts2)
        {
            //  is time 1 before time 2?
            if ((ts1.m_Seconds < ts2.m_Seconds) ||
                ((ts1.m_Seconds == ts2.m_Seconds) &&
                 (ts1.m_Nanoseconds < ts2.m_Nanoseconds)))
                return true;

            return false;
        }

        /// <summary>
        /// The &gt; operator is evaluated first, so a null operand throws there before the == test
        /// runs.
        /// </summary>
        public static bool operator >=(EgdTimeSpec ts1, EgdTimeSpec ts2)
        {
            //  is time 1 after or equal to time 2?
            if ((ts1 > ts2) || (ts1 == ts2))
                return true;

            return false;
        }

        public static bool operator <=(EgdTimeSpec ts1, EgdTimeSpec ts2)
        {
            //  is time 1 before or equal to time 2?
            if ((ts1 < ts2) || (ts1 == ts2))
                return true;

            return false;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            // Requires the exact same runtime type, so an instance of a derived type never equals
            // a plain EgdTimeSpec.
            if (obj.GetType() != this.GetType())
                return false;

            EgdTimeSpec ts = (EgdTimeSpec)obj;
            if ((this.m_Seconds != ts.m_Seconds) ||
                (this.m_Nanoseconds != ts.m_Nanoseconds))
                return false;
            else
                return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Formats the instant as a DateTime in the current culture, which drops nanoseconds
            // below 100.
            return ToDateTime().ToString();
        }

        #endregion Comparison

        #region Miscellaneous

        /// <summary>
        /// Adds one entry to dc for each differing field, with this instance's value first and
        /// obj's value second; equal fields add nothing, and a null obj throws
        /// NullReferenceException.
        /// </summary>
        public void GetDifferences(string xmlContext, bool usePeriod, string context, EgdDocumentDifferencesCollection dc, IEgdTimeSpec obj)
        {
            string configTimeSecName;
            string configTimeNSecName;

            // usePeriod selects the Period names instead of the ConfigTime names for both entries.
            if (usePeriod == true)
            {
                configTimeSecName = "PeriodSecs";
                configTimeNSecName = "PeriodNSecs";
            }
            else
            {
                configTimeSecName = "ConfigTimeSecs";
                configTimeNSecName = "ConfigTimeNSecs";
            }

            if (Seconds != obj.Seconds)
            {
                dc.Add(new EgdDocumentDifferencesValue
                           (xmlContext, context, configTimeSecName,
                            Seconds.ToString(), obj.Seconds.ToString()));
            }

            if (Nanoseconds != obj.Nanoseconds)
            {
                dc.Add(new EgdDocumentDifferencesValue
                           (xmlContext, context, configTimeNSecName,
                            Nanoseconds.ToString(), obj.Nanoseconds.ToString()));
            }
        }

        #endregion

        #endregion Methods


        #region Variables

        /// <summary>
        /// Whole seconds, counted from the epoch for instants or as a plain length for durations.
        /// </summary>
        private uint m_Seconds;
        /// <summary>
        /// Fraction of a second in nanoseconds; it is kept signed and is written into the byte form
        /// as four bytes.
        /// </summary>
        private int m_Nanoseconds;

        //  date/time ticks on 01/01/1970, the basis of POSIX
        public static readonly long DateTimeTicksOffset =
            new DateTime(1970, 1, 1, new GregorianCalendar()).Ticks;

        #endregion Variables
    }
}
