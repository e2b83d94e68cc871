/*
 * A time held as whole seconds plus nanoseconds, convertible to and from DateTime and TimeSpan.
 */
namespace CalleRia.EgdConfig
{
    using System;

    public interface IEgdTimeSpec
    {
        uint Seconds { get; set; }

        int Nanoseconds { get; set; }

        void SetToCurrentTime();

        DateTime ToDateTime();

        TimeSpan ToTimeSpan();

        void SetTime(DateTime time);

        void SetTime(TimeSpan timespan);

        void SetTime(IEgdTimeSpec other);
    }
}
