using System;
using System.Threading;

namespace QuataTro.Util
{
    /// <summary>
    /// Polls the local time zone and reports changes in the zone id, in DST support or in the DST
    /// state.
    /// </summary>
    public class TimeChangeNotifier : IDisposable
    {
        public delegate void TimeChangedEventHandler(object sender, DateTime time);
        event TimeChangedEventHandler m_TimeChangedEventHandler;
           
        public event TimeChangedEventHandler TimeChangedEvent
        {
            add { m_TimeChangedEventHandler += value; }
            remove { m_TimeChangedEventHandler -= value; }
        }

        private DateTime m_StartupTime;
        private bool m_IsDSTatStartup;
        private int m_DelayTime;
        private bool m_SupportsDST;
        private string m_TimeZoneName;

        public TimeChangeNotifier()
            : this(10000)
        {
        }

        /// <summary>
        /// refreshrate is the poll interval in milliseconds. The parameterless constructor uses
        /// 10000.
        /// </summary>
        public TimeChangeNotifier(int refreshrate)
        {
            try
            {
                m_TimeZoneName = TimeZoneInfo.Local.Id;
                m_SupportsDST = TimeZoneInfo.Local.SupportsDaylightSavingTime;
                m_DelayTime = refreshrate;
                m_StartupTime = DateTime.Now;
                m_IsDSTatStartup = m_StartupTime.IsDaylightSavingTime();

                // If setup throws, polling never starts and no events are raised.
                ThreadPool.QueueUserWorkItem(DetectPCTimeChanges);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("DaylightSavingsTimeNotifier construction failed, DST notifications will not be sent, error : "+ e.Message);
            }
        }

        /// <summary>
        /// The Time can change due to couple of reasons 
        /// - Day Light savings begins
        /// - end
        /// - Somebody changes PCTime.
        /// One can not rely on SystemEvents.TimeChange to trap changes in Hardware clock,
        /// secondly, we still wouldn't get a notify on the subscriber side because of these.
        /// This is to check for any changes in TimeZone, by periodic polling the System
        /// </summary>
        private void DetectPCTimeChanges(object state)
        {
            // The loop has no exit, so it keeps a thread-pool thread busy until the process ends.
            while (true)
            {
                // Without clearing the cache, TimeZoneInfo.Local keeps returning the zone read at
                // first use and changes go unseen.
                TimeZoneInfo.ClearCachedData();
                DateTime time = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.Local);
                bool isLocalSupportsDST = TimeZoneInfo.Local.SupportsDaylightSavingTime;
                bool isLocalDst = time.IsDaylightSavingTime();
                // Zone ids are compared case-insensitively.
                if ((isLocalDst != m_IsDSTatStartup) || (m_SupportsDST != isLocalSupportsDST) ||
                    (string.Compare(m_TimeZoneName, TimeZoneInfo.Local.Id, true) != 0))
                {
                    // Handlers run on the polling thread and receive the current local time.
                    if (m_TimeChangedEventHandler != null)
                        m_TimeChangedEventHandler(this, time);

                    // Stored state is updated after raising the event, so each change is reported
                    // once. m_IsDSTatStartup then holds the last DST state seen.
                    if (string.Compare(m_TimeZoneName, TimeZoneInfo.Local.Id, true) != 0)
                        m_TimeZoneName = TimeZoneInfo.Local.Id;
                    if (isLocalDst != m_IsDSTatStartup)
                        m_IsDSTatStartup = isLocalDst;
                    if (m_SupportsDST != isLocalSupportsDST)
                        m_SupportsDST = isLocalSupportsDST;
                }
                Thread.Sleep(m_DelayTime);
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
