/*
 * Turns DateTime, TimeType and TimeSpec values into display strings, either as a shifted calendar
 * date and time or, when showElapsed is set and the UTC value falls before ElapsedTimeBoundary, as
 * an elapsed duration "DDD HH:MM:SS" counted from the type's minimum time. The many overloads fill
 * in defaults and forward to three workers: the five-argument DateTime one, and one each for
 * TimeType and TimeSpec. Fractional seconds are rounded to the requested number of places. If
 * rounding reaches a whole second, the seconds field is bumped and redrawn before the fraction is
 * appended.
 */
using System;
using System.Globalization;

namespace QuataTro.Automation
{
    public class DateTimeEx
    {
        /// <summary>
        /// When elapsed display is requested, values earlier than this date are treated as
        /// durations, not as points in time.
        /// </summary>
        public static DateTime ElapsedTimeBoundary = new DateTime(1990, 1, 1, new GregorianCalendar());

        public static string FormatTime(DateTime time, TimeSpan srcTimeZoneOffset, TimeSpan targetTimeZoneOffset, int numDecimalPlaces, bool showElapsed)
        {
            string result;
            // Removes the source offset so that the boundary test and any later target shift start
            // from UTC.
            DateTime adjustedTime = time.Subtract(srcTimeZoneOffset);

            if (showElapsed && adjustedTime < ElapsedTimeBoundary)
            {
                // Even for a DateTime, the elapsed branch measures from TimeSpec.MinTimeSpecTime.
                // Example: 1 day 2 h 3 min 4 s after it prints "001 02:03:04", using the culture's
                // time separator.
                TimeSpan elapsed = adjustedTime - TimeSpec.MinTimeSpecTime;
                string tsep = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
                string format = "{0:000} {1:00}" + tsep + "{2:00}" + tsep + "{3:00}";
                result = string.Format(format, elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
                if (numDecimalPlaces > 0)
                {                   
                    string ndes = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    // One second is 10,000,000 ticks, so this is the sub-second part as a fraction
                    // from 0 up to but not including 1.
                    double remainderSeconds = Convert.ToDouble(elapsed.Ticks % 10000000) / 10000000d;
                    string formatted = string.Format("{0:N" + numDecimalPlaces + "}", remainderSeconds);
                    // Rounding can carry into a whole second. A fraction of 0.9996 at 3 places
                    // formats as "1.000", so one second is added, the clock part is rebuilt, and
                    // the fraction digits become "000".
                    if (formatted[0] == '1')
                    {
                        elapsed = elapsed.Add(TimeSpan.FromSeconds(1));
                        result = string.Format(format, elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
                    }
                    // Substring(2) drops the leading digit and the separator of the formatted
                    // fraction, keeping only the decimal digits.
                    result = string.Format("{0}{1}{2}", result, ndes, formatted.Substring(2));
                }
            }
            else
            {
                DateTime adjustedDisplayTime = adjustedTime + targetTimeZoneOffset;
                if (numDecimalPlaces > 0)
                {
                    result = string.Format("{0} {1}", adjustedDisplayTime.ToShortDateString(), adjustedDisplayTime.ToString("HH:mm:ss"));
                    string ndes = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    double remainderSeconds = Convert.ToDouble(adjustedDisplayTime.Ticks % 10000000) / 10000000d;
                    string formatted = string.Format("{0:N" + numDecimalPlaces + "}", remainderSeconds);
                    // The MaxValue check keeps AddSeconds from throwing for a time within a second
                    // of the largest DateTime; in that case the fraction is appended without the
                    // carry.
                    if (formatted[0] == '1' && adjustedDisplayTime < DateTime.MaxValue.AddSeconds(-1))
                    {
                        adjustedDisplayTime = adjustedDisplayTime.AddSeconds(1);
                        result = string.Format("{0} {1}", adjustedDisplayTime.ToShortDateString(), adjustedDisplayTime.ToString("HH:mm:ss"));
                    }
                    result = string.Format("{0}{1}{2}", result, ndes, formatted.Substring(2));
                }
                else
                {
                    // Without decimals, the current culture's full default DateTime text is used,
                    // not the short date plus HH:mm:ss form.
                    result = adjustedDisplayTime.ToString();
                }
            }
            return result;
        }
        public static string FormatTime(DateTime utcTime, TimeSpan targetTimeZoneOffset, int numDecimalPlaces, bool showElapsed)
        {
            return FormatTime(utcTime, System.TimeSpan.Zero, targetTimeZoneOffset, numDecimalPlaces, showElapsed);
        }
        public static string FormatTime(DateTime utcTime, TimeZone targetTimeZone, int numDecimalPlaces, bool showElapsed)
        {
            // The offset is looked up at the target zone's local time, so daylight saving for that
            // instant applies.
            DateTime localUTCTime = targetTimeZone.ToLocalTime(utcTime);
            return FormatTime(utcTime, System.TimeSpan.Zero, targetTimeZone.GetUtcOffset(localUTCTime), numDecimalPlaces, showElapsed);
        }
        public static string FormatTime(DateTime time, int numDecimalPlaces, bool showElapsed)
        {
            return FormatTime(time, System.TimeSpan.Zero, System.TimeSpan.Zero, numDecimalPlaces, showElapsed);
        }
        public static string FormatTime(DateTime time, TimeSpan targetTimeZoneOffset, bool showElapsed)
        {
            return FormatTime(time, System.TimeSpan.Zero, targetTimeZoneOffset, 0, showElapsed);
        }
        public static string FormatTime(DateTime time, TimeZone targetTimeZone, bool showElapsed)
        {
            return FormatTime(time, System.TimeSpan.Zero, targetTimeZone.GetUtcOffset(time), 0, showElapsed);
        }
        public static string FormatTime(DateTime time, TimeZone targetTimeZone)
        {
            return FormatTime(time, System.TimeSpan.Zero, targetTimeZone.GetUtcOffset(time), 0, true);
        }
        public static string FormatTime(DateTime time, bool showElapsed)
        {
            // Shifts by the machine's current time zone offset at the given time.
            return FormatTime(time, System.TimeSpan.Zero, System.TimeZone.CurrentTimeZone.GetUtcOffset(time), 0, showElapsed);
        }
        public static string FormatTime(DateTime time)
        {
            // Both offsets are zero, so non-elapsed values print unshifted.
            return FormatTime(time, System.TimeSpan.Zero, System.TimeSpan.Zero, 0, true);
        }
        /// <summary>
        /// Splits cases the same way as the DateTime worker, but shows no fractional seconds,
        /// always uses ':' between fields, and measures durations from TimeType.MinTimeTypeTime.
        /// </summary>
        public static string FormatTime(TimeType time, TimeSpan targetTimeZoneOffset, bool showElapsed)
        {
            string result;
            DateTime timeUtc = time.ToUTCDateTime();
            if (showElapsed && timeUtc < ElapsedTimeBoundary)
            {
                TimeSpan elapsed = timeUtc - TimeType.MinTimeTypeTime;
                result = string.Format("{0:000} {1:00}:{2:00}:{3:00}", elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
            }
            else
            {
                DateTime adjustedTime = timeUtc + targetTimeZoneOffset;
                result = string.Format("{0} {1}", adjustedTime.ToShortDateString(), adjustedTime.ToString("HH:mm:ss"));
            }
            return result;
        }
        public static string FormatTime(TimeType time, TimeZone targetTimeZone, bool showElapsed)
        {
            DateTime localTime = targetTimeZone.ToLocalTime(time.ToUTCDateTime());
            return FormatTime(time, targetTimeZone.GetUtcOffset(localTime), showElapsed);
        }
        public static string FormatTime(TimeType time, bool showElapsed)
        {
            return FormatTime(time, TimeZone.CurrentTimeZone, showElapsed);
        }
        public static string FormatTime(TimeType time)
        {
            return FormatTime(time, TimeZone.CurrentTimeZone, true);
        }
        /// <summary>
        /// TimeSpec worker: like the DateTime one, but it always uses ':' between time fields and
        /// '.' before the fraction instead of the culture's separators.
        /// </summary>
        public static string FormatTime(TimeSpec time, TimeSpan targetTimeZoneOffset, int numDecimalPlaces, bool showElapsed)
        {
            string result;
            DateTime timeUtc = time.ToUTCDateTime();

            if (showElapsed && timeUtc < ElapsedTimeBoundary)
            {
                TimeSpan elapsed = timeUtc - TimeSpec.MinTimeSpecTime;
                result = string.Format("{0:000} {1:00}:{2:00}:{3:00}", elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
                if (numDecimalPlaces > 0)
                {
                    var remainderSeconds = Convert.ToDouble(elapsed.Ticks % 10000000) / 10000000d;
                    var formatted = string.Format("{0:N" + numDecimalPlaces + "}", remainderSeconds);
                    if (formatted[0] == '1')
                    {
                        elapsed = elapsed.Add(TimeSpan.FromSeconds(1));
                        result = string.Format("{0:000} {1:00}:{2:00}:{3:00}", elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
                    }
                    result = string.Format("{0}.{1}", result, formatted.Substring(2));
                }
            }
            else
            {
                var adjustedTime = timeUtc + targetTimeZoneOffset;
                result = string.Format("{0} {1}", adjustedTime.ToShortDateString(), adjustedTime.ToString("HH:mm:ss"));
                if (numDecimalPlaces > 0)
                {
                    var remainderSeconds = Convert.ToDouble(adjustedTime.Ticks % 10000000) / 10000000d;
                    var formatted = string.Format("{0:N" + numDecimalPlaces + "}", remainderSeconds);
                    if (formatted[0] == '1')
                    {
                        adjustedTime = adjustedTime.AddSeconds(1);
                        result = string.Format("{0} {1}", adjustedTime.ToShortDateString(), adjustedTime.ToString("HH:mm:ss"));
                    }
                    result = string.Format("{0}.{1}", result, formatted.Substring(2));
                }
            }
            return result;
        }
        /// <summary>
        /// Converts to the target zone's local time first, so the offset reflects daylight saving
        /// there.
        /// </summary>
        public static string FormatTime(TimeSpec time, TimeZone targetTimeZone, int numDecimalPlaces, bool showElapsed)
        {
            DateTime localTime = targetTimeZone.ToLocalTime(time.ToUTCDateTime());
            return FormatTime(time, targetTimeZone.GetUtcOffset(localTime), numDecimalPlaces, showElapsed);
        }
        public static string FormatTime(TimeSpec time, int numDecimalPlaces, bool showElapsed)
        {
            return FormatTime(time, TimeZone.CurrentTimeZone, numDecimalPlaces, showElapsed);
        }
        /// <summary>
        /// Defaults: the machine's current zone, no decimals, and elapsed display on.
        /// </summary>
        public static string FormatTime(TimeSpec time)
        {
            return FormatTime(time, TimeZone.CurrentTimeZone, 0, true);
        }
    }
}
