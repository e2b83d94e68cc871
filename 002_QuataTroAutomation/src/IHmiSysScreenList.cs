using System;
using System.Collections;
using System.Collections.Specialized;

namespace QuataTro.Automation
{
    /// <summary>
    /// List of system screens across HMI devices, tracking the adds and deletes made since the last
    /// Save.
    /// </summary>
    public interface IHmiSysScreenList
    {
        /// <summary>
        /// A single timestamp that applies to every device's screen list.
        /// </summary>
        DateTime HmiTimeStamp { get; set; } // globally valid for all devices HmiScreenFileList
        /// <summary>
        /// Adds by name or adds an existing screen.
        /// </summary>
        IHmiSysScreen Add(string name);
        IHmiSysScreen Add(IHmiSysScreen screen);
        /// <summary>
        /// Remove takes the screen name.
        /// </summary>
        void Remove(string name);
        /// <summary>
        /// Saving resets the since-save tracking.
        /// </summary>
        void Save();
        void Open();
        /// <summary>
        /// Removes every screen.
        /// </summary>
        void Clear();

        /// <summary>
        /// allScreens includes unused screens; the temp version returns a separate list.
        /// </summary>
        IHmiScrnFileList GetDeviceScreenList(string hmiDevName, bool allScreens);
        IHmiScrnFileList GetTempDeviceScreenList(string hmiDevName, bool allScreens);
        /// <summary>
        /// Status of one screen on one device.
        /// </summary>
        IHmiSysWsDevice GetDeviceScreen(string screenName, string deviceName);

        // This function adjusts all items in the list of HMIs to reflect if they use or not a screen by name
        bool AdjustWorkstationsWithHMIsList(String Name, bool bEnable);
        /// <summary>
        /// The set argument is a flag value.
        /// </summary>
        bool WsModifiedBySys(string wsName, int set);
        bool WsModifiedByWs(string wsName, int set);

        /// <summary>
        /// Cleared by Save.
        /// </summary>
        bool ScreensAddedSinceSave { get; }
        bool ScreensDeletedSinceSave { get; }

        /// <summary>
        /// Added screens by name, and deleted screens as a map.
        /// </summary>
        StringCollection GetListAddedScreens();
        IDictionary GetListDeletedSceens();
        /// <summary>
        /// Names of every device used by the screens.
        /// </summary>
        StringCollection GetUniqueDeviceNames();

        /// <summary>
        /// Find and Contains look up a screen by name.
        /// </summary>
        IHmiSysScreen Find(string name);
        bool Contains(string name);
        System.Collections.IEnumerator GetEnumerator();
        ICollection Screens { get; }

        /// <summary>
        /// Text of the last failure.
        /// </summary>
        String LastError { get; }
    }
}
