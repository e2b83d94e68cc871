namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define the configuration actions that may be requested
    /// against the EGD repository.
    /// </summary>
    public enum ConfigActions
    {
        /// <summary>No valid action</summary>
        _Invalid = 0,
        /// <summary>Get the version</summary>
        GetVersion = 1,
        /// <summary>Get a document</summary>
        GetDoc = 2,
        /// <summary>Post a document</summary>
        PostDoc = 3,
        /// <summary>Delete a document</summary>
        DeleteDoc = 4,
        /// <summary>Delete a device</summary>
        DeleteDevice = 5,
        /// <summary>Delete all devices</summary>
        DeleteAllDevices = 6,
        /// <summary>Back up documents</summary>
        BackupDocs = 7,
        /// <summary>Restore documents</summary>
        RestoreDocs = 8,
        /// <summary>Get a document incrementally</summary>
        GetDocIncremental = 2001,
    }
}
