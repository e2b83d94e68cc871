namespace QuataTro.Automation
{
    /// <summary>
    /// Interface defining the backup and install dates and times of the
    /// application in the online controller.
    /// </summary>
    public interface  IApplicationRevision
    {
        /// <summary>
        /// Time at the major revision of the currently running application.
        /// </summary>
        TimeType RunningMajorRev { get; set; }

        /// <summary>
        /// Time at the minor revision of the currently running application.
        /// </summary>
        TimeType RunningMinorRev { get; set; }

        /// <summary>
        /// Time at the major revision of the currently active flash application.
        /// </summary>
        TimeType ActiveFlashMajorRev { get; set; }

        /// <summary>
        /// Time at the minor revision of the currently active flash application.
        /// </summary>
        TimeType ActiveFlashMinorRev { get; set; }

        /// <summary>
        /// Time at the major revision of the backup application.
        /// </summary>
        TimeType BackupFlashMajorRev { get; set; }

        /// <summary>
        /// Time at the minor revision of the backup application.
        /// </summary>
        TimeType BackupFlashMinorRev { get; set; }
    }
}
