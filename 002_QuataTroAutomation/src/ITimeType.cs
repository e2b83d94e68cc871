using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Define the interface of the time type
    /// </summary>
    public interface ITimeType
    {
        /// <summary>
        /// The time in UTC seconds
        /// </summary>
        int Seconds { get; set; }

        /// <summary>
        /// Copys to the destation buffer
        /// </summary>
        /// <param name="dest">The destation buffer</param>
        /// <param name="index">The start index</param>
        /// <returns>Returns the next writing index in destation</returns>
        int CopyTo(byte[] dest, int index);

        /// <summary>
        /// Copies from the source buffer
        /// </summary>
        /// <param name="src">The source buffer</param>
        /// <param name="srcIndex">The start index of the source buffer</param>
        /// <returns>Returns the next writing index of the source buffer</returns>
        int CopyFrom(byte[] src, int srcIndex);

        /// <summary>
        /// Transforms the time to UTC time
        /// </summary>
        /// <returns>Returns the time in UTC</returns>
        DateTime ToUTCDateTime();

        /// <summary>
        /// Transforms the time to local time
        /// </summary>
        /// <returns>Returns the time in local</returns>
        DateTime ToLocalDateTime();

        /// <summary>
        /// Transforms the UTC time to ITimeType
        /// </summary>
        /// <param name="time">Time in UTC</param>
        /// <returns>Returns ITimeType</returns>
        ITimeType FromUTCDateTime(DateTime time);

        /// <summary>
        /// Transforms the local time to ITimeType
        /// </summary>
        /// <param name="time">Time in local</param>
        /// <returns>Returns ITimeType</returns>
        ITimeType FromLocalDateTime(DateTime time);


        /// <summary>
        /// Compares the time with another object
        /// </summary>
        /// <param name="obj">The instance Object</param>
        /// <returns>Returns whether the objects are equal</returns>
        bool Equals(object obj);

        /// <summary>
        /// Get the hashcode
        /// </summary>
        /// <returns>Return the object hash code</returns>
        int GetHashCode();

        /// <summary>
        /// 100ns precision maximum, implicits to string
        /// </summary>
        /// <param name="format">The time format description</param>
        /// <returns>Returns the description of the time</returns>
        string ToString(string format);

    }

}
