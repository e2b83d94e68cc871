using System;
namespace QuataTro.Util.Theme_Support
{
    /// <summary>
    /// This class provides an easy mechanism to locate and manage the themefile.
    /// can be used to Read or modify the theme file settings.
    /// </summary>
    public class ThemeFileHelper : IDisposable
    {
        #region Private Variables
        /// <summary>
        /// holds the ThemeFileSelected, if there is any described in the _ThemeFilePath
        /// </summary>
        private string _ThemeFileSelected;
        /// <summary>
        /// holds the absolute path, where a themefile would be created.
        /// </summary>
        private string _ThemeFilePath;
        /// <summary>
        /// This would watch for the themefile being changed any time, and would be to
        /// notify the application with any changes made in the themefile.
        /// </summary>
        private System.IO.FileSystemWatcher _FileSystemWatcher;

        /// <summary>
        /// Provides change detection support for the ThemeFile, if frequent changes are being
        /// made to the ThemeFile, this would provide a delay before notifying the 
        /// Listeners, that the themefile has changed
        /// </summary>
        private System.Threading.Timer _ChangeDetectDelayTimer;

        /// <summary>
        /// Extension name for a themefile.
        /// </summary>
        private string _ThemeFileExtension = ".vssf";


        /// <summary>
        /// This provides a thread sync mechanism to verify the configuration update, so that
        /// no two threads would execute the configuration enforcement mechanism.
        /// </summary>
        private object _UpdateCheckTimerSync = new object();

        #endregion Private Variables
        #region Event Definitions
        /// <summary>
        /// Occurs when the theme file is changed (only the main theme file).
        /// </summary>
        public event EventHandler<EventArgs> ThemeFileChanged = delegate { };
        /// <summary>
        /// Called by the ThemeFileChanged Event Timer after the ThemeFileChanged is 
        /// delay notified to the BarSkinner.
        /// </summary>
        /// <param name="state">Ignored.</param>
        private void OnFileChangedDelayNotification(object state)
        {
            // TryEnter skips a callback that overlaps a running one instead of queueing it, so
            // listeners are never raised concurrently from here.
            if (System.Threading.Monitor.TryEnter(_UpdateCheckTimerSync))
            {
                try
                {
                    // The null check is needed because Dispose sets the event to null. Listeners
                    // run on a thread-pool timer thread, not the UI thread.
                    if (ThemeFileChanged != null)
                        ThemeFileChanged(this, new EventArgs());
                }
                finally
                {
                    System.Threading.Monitor.Exit(_UpdateCheckTimerSync);
                }
                // The timer is disposed after it fires, and the next file event allocates a fresh
                // one.
                StopChangeDetectDelayTimer();
            }
        }
        /// <summary>
        /// Allocates a timer to provide change detection delay, if one is not already allocated
        /// </summary>
        private void AllocateChangeDetectDelayTimer()
        {
            if (_ChangeDetectDelayTimer == null)
                _ChangeDetectDelayTimer = new System.Threading.Timer(
                    OnFileChangedDelayNotification);
        }
        /// <summary>
        /// Starts thetimer to provide change detection delay, if is allocated
        /// </summary>
        private void StartChangeDetectDelayTimer()
        {
            try
            {
                AllocateChangeDetectDelayTimer();
                // A due time of 10000 ms with period 0 fires once. Calling Change again restarts
                // the countdown, so a burst of file events yields one notification 10 s after the
                // last.
                if (_ChangeDetectDelayTimer != null)
                    _ChangeDetectDelayTimer.Change(10000, 0);
                //caution, do not use System.Threading.Timeout.Infinite,
                //it is not supported on windows 98
            }
            catch { }
        }
        /// <summary>
        /// Stops the timer to provide change detection delay
        /// </summary>
        private void StopChangeDetectDelayTimer()
        {
            try
            {
                if (_ChangeDetectDelayTimer != null)
                {
                    // The timer is set to Infinite before Dispose so that no further callback is
                    // scheduled.
                    _ChangeDetectDelayTimer.Change(
                        System.Threading.Timeout.Infinite
                        , System.Threading.Timeout.Infinite);
                    _ChangeDetectDelayTimer.Dispose();
                    _ChangeDetectDelayTimer = null;
                }
            }
            catch { }
        }
        #endregion Event Definitions
        #region Public Methods
        /// <summary>
        /// Public constructor.
        /// </summary>
        public ThemeFileHelper()
        {
            FileUtils.CompanyNameOverride = "Sample Power Co";
            //This would trap common exceptions,
            try
            {
                _ThemeFilePath = FileUtils.ThemeFilePathForAllUsers;
            }
            catch { }
            // The watcher starts before the first scan, so a file that arrives in between still
            // triggers a rescan.
            EnableThemeFileWatcher();
            GetThemeFileinDirectory();
        }

        /// <summary>
        /// Determines theme Filename
        /// </summary>
        private string GetThemeFileinDirectory()
        {
            try
            {
                // Without a folder path, an empty string is returned and _ThemeFileSelected is
                // left as it was.
                if (string.IsNullOrEmpty(_ThemeFilePath))
                    return "";
                // With several matching files, the first one returned is used. Directory.GetFiles
                // does not guarantee order.
                var themefiles = System.IO.Directory.GetFiles(_ThemeFilePath, 
                                        "*" + _ThemeFileExtension);
                if ((themefiles != null) && (themefiles.Length > 0))
                    _ThemeFileSelected = themefiles[0];
                else
                    _ThemeFileSelected = "";
                return _ThemeFileSelected;
            }
            catch (Exception e)
            {
                JalmeDor.WriteLine("Unable to get the ThemeFile, error: " + e.Message);
                _ThemeFileSelected = "";
            }
            return _ThemeFileSelected;
        }

        /// <summary>
        /// Determines if a themefile is available in that Directory.
        /// </summary>
        private bool IsThemeFileAvailable
        {
            get
            {
                // True only after a scan has found a matching file.
                return !string.IsNullOrEmpty(_ThemeFileSelected);
            }
        }

        /// <summary>
        /// Enables the FileSystem Watcher to watch changes made in the ThemeFile.
        /// </summary>
        private void EnableThemeFileWatcher()
        {
            _FileSystemWatcher = new System.IO.FileSystemWatcher();
            _FileSystemWatcher.IncludeSubdirectories = false;
            // No Filter is set, so a change to any file in the folder, not only theme files,
            // triggers a rescan and restarts the delay.
            _FileSystemWatcher.NotifyFilter = System.IO.NotifyFilters.FileName | 
                        System.IO.NotifyFilters.DirectoryName | System.IO.NotifyFilters.Attributes |
                        System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.LastAccess;
            _FileSystemWatcher.Path = _ThemeFilePath;
            _FileSystemWatcher.Changed += new System.IO.FileSystemEventHandler(m_FileSystemWatcher_Changed);
            _FileSystemWatcher.Deleted += new System.IO.FileSystemEventHandler(m_FileSystemWatcher_Changed);
            _FileSystemWatcher.Renamed += new System.IO.RenamedEventHandler(m_FileSystemWatcher_Changed);
            _FileSystemWatcher.Created += new System.IO.FileSystemEventHandler(m_FileSystemWatcher_Changed);
            _FileSystemWatcher.EnableRaisingEvents = true;
        }
        /// <summary>
        /// This is invoked when the themefile is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_FileSystemWatcher_Changed(object sender
                                        , System.IO.FileSystemEventArgs e)
        {
            // Rescanning at once keeps ThemeFileSelected current before the delayed notification
            // fires. This runs on a watcher thread.
            GetThemeFileinDirectory();
            StartChangeDetectDelayTimer();
        }
        /// <summary>
        /// Read-only property to determine, the themefile selected
        /// in the _ThemeFilePath
        /// </summary>
        public string ThemeFileSelected
        {
            get
            {
                return _ThemeFileSelected;
            }
        }
        /// <summary>
        /// Read-only property to determine, the _ThemeFilePath
        /// </summary> 
        public string ThemeFilePath
        {
            get
            {
                return _ThemeFilePath;
            }
        }
        #endregion Public Methods
        #region IDisposable Members
        /// <summary>
        /// Performs app-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (_FileSystemWatcher != null)
            {
                _FileSystemWatcher.Changed -= new System.IO.FileSystemEventHandler(m_FileSystemWatcher_Changed);
                _FileSystemWatcher.Deleted -= new System.IO.FileSystemEventHandler(m_FileSystemWatcher_Changed);
                _FileSystemWatcher.Renamed -= new System.IO.RenamedEventHandler(m_FileSystemWatcher_Changed);
                _FileSystemWatcher.Created -= new System.IO.FileSystemEventHandler(m_FileSystemWatcher_Changed);
                _FileSystemWatcher.Dispose();
            }
            // Clearing the event drops all listeners. A pending timer callback then finds it null
            // and raises nothing.
            ThemeFileChanged = null;
        }
        #endregion
    }
}
