namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define the description of a repository access in progress
    /// or completed; used in the repository access delegate
    /// argument class.
    /// </summary>
    public enum AccessType
    {
        /// <summary>Reading an existing file</summary>
        Read,
        /// <summary>Adding a new file</summary>
        Add,
        /// <summary>Modifying an existing file</summary>
        Modify,
        /// <summary>Deleting an existing file</summary>
        Delete,
        /// <summary>Restoration of an existing file</summary>
        RestoreBackup,
    }
}
