using System.ComponentModel;
using System.Diagnostics;

namespace QuataTro.Util
{
    /// <summary>
    /// Timer based on the high resolution stopwatch
    /// </summary>
    public class HighPerfTimer
    {
        private Stopwatch _stopWatch;

        /// <summary>
        /// Constructor; falls back to a less accurate timer if high resolution is not supported
        /// </summary>
        public HighPerfTimer()
            : this(true)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="useInaccurateTimerIfNotSupported"></param>
        public HighPerfTimer(bool useInaccurateTimerIfNotSupported)
        {
            if (!useInaccurateTimerIfNotSupported && !Stopwatch.IsHighResolution)
            {
                // Thrown only when the caller refuses the fallback and the hardware timer is not
                // high resolution.
                throw new Win32Exception();
            }
            _stopWatch = new Stopwatch();
        }

        public void Start()
        {
            _stopWatch.Start();
        }

        public void Stop()
        {
            _stopWatch.Stop();
        }

        public bool IsRunning
        {
            get { return _stopWatch.IsRunning; }
        }

        public bool IsStopped
        {
            get { return !_stopWatch.IsRunning; }
        }

        /// <summary>
        /// Elapsed time in seconds; 0 while the timer is running
        /// </summary>
        public double Duration
        {
            get
            {
                if (_stopWatch.IsRunning)
                {
                    return 0d;
                }
                // Ticks over frequency gives seconds, e.g. 3,000,000 ticks at 10,000,000 per
                // second is 0.3 s; it accumulates across Start/Stop until Reset.
                return _stopWatch.ElapsedTicks / (double)Stopwatch.Frequency;
            }
        }

        public void Reset()
        {
            _stopWatch.Reset();
        }
    }
}
