using System;
using System.Threading;

namespace QuataTro.Automation
{
    /// <summary>
    /// Interface for the Instrumented Functions build context used during automation builds.
    /// </summary>
    public interface IBuildContext : IErrorContext, IDisposable
    {
        /// <summary>
        /// Limit on the number of errors that are logged.
        /// Note: Not all errors are fatal errors.
        /// </summary>
        uint MaxErrors { get; set; }

        /// <summary>
        /// Adds PCODE major and minor revision information.
        /// </summary>
        /// <param name="recordType">IFunDef pcode database record SectionType</param>
        /// <param name="majorRev">Pcode record major revision</param>
        /// <param name="minorRev">Pcode record minor revision</param>
        /// <returns></returns>
        bool AddPcodeMajorMinorRevInfo(ushort recordType, ushort majorRev, ushort minorRev);

        /// <summary>
        /// Retrieves PCODE major and minor revision information.
        /// </summary>
        /// <param name="recordType">IFunDef pcode database record SectionType</param>
        /// <param name="majorRev">Pcode record major revision</param>
        /// <param name="minorRev">Pcode record minor revision</param>
        /// <returns></returns>
        bool GetPcodeRevs(ushort recordType, out ushort majorRev, out ushort minorRev);

        /// <summary>
        /// Adds runtime process to the build context.
        /// </summary>
        /// <param name="functionKey">Unique key for the Instrumented Functions template (i.e. FunDef Key property)</param>
        /// <param name="interfaceNum">Select interface on a FunDef or template with multiple command lines</param>
        /// <param name="fileNames">Names of the files to create (can be null)</param>
        /// <returns>True if the RuntimeProcessRecord was successfully added</returns>
        bool AddRuntimeProcess(string functionKey, short interfaceNum, string[] fileNames);

        /// <summary>
        /// FF build root folder where this build is being performed.
        /// </summary>
        string BuildRootFolder { get; }

        /// <summary>
        /// Gets RuntimeProcessRecord objects associated with build context.
        /// </summary>
        IRuntimeProcessRecord[] RuntimeProcessRecords { get; }

        /// <summary>
        /// Adds entry to the build log.
        /// </summary>
        /// <param name="logEntry"></param>
        void WriteLogEntry(string logEntry);

        /// <summary>
        /// Saves the build log.
        /// </summary>
        /// <param name="path">Full path to log file.</param>
        void CloseLog(string path);

        /// <summary>
        /// Gets set to true when an actual build (as opposed to preview) is being performed.
        /// </summary>
        bool Building { get; set; }

        /// <summary>
        /// Indicates an incremental build is being perfomed.
        /// </summary>
        bool IncrementalBuild { get; set; }

        /// <summary>
        /// Indicates if a full download is needed.
        /// </summary>
        bool FullDownloadRequired { get; set; }

        /// <summary>
        /// Indicates if function blocks are present.
        /// </summary>
        bool FFPresent { get; set; }

        /// <summary>
        /// BackgroundBuildProgress Form instance.
        /// </summary>
        IProgressBar BackgroundBuildProgressBar { get; set; }

        /// <summary>
        /// Update build progress when FF block build types is available.
        /// </summary>
        event FFBuildProgressTextChangedHandler BackgroundBuildProgressTextChangedEvent;

        /// <summary>
        /// Delegate used to update build progress when FF block build types is available.
        /// </summary>
        FFBuildProgressTextChangedHandler FFBuildProgressTextChangedMethod { get; }

        /// <summary>
        /// Allows the end user to cancel any and all functions that may be occurring during the azBuild method.
        /// </summary>
        bool Cancel { get; set; }

        /// <summary>
        /// Waits on the background progress bar window to hide itself. (Show and then Hide are called from the Build thread.)
        /// </summary>
        EventWaitHandle BackgroundBuildProgressWaitForClose { get; set; }
    }
}
