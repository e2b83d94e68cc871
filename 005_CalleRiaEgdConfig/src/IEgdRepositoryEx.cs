namespace CalleRia.EgdConfig
{
    using System;
    using System.Windows;

    using EgdCfgClientLibrary;

    using QuataTro.Automation;


    /// <summary>
    /// Adds access by device name, node summary upkeep and binary files to the repository.
    /// </summary>
    public interface IEgdRepositoryEx : IEgdRepository, IEgdRepositoryReader, IHasLastError
    {
        IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, string deviceName);

        void PutObject(
             IStandardEgdXmlDocument docObj,
             EgdConfigDocType docType,
             string deviceName,
             bool overwrite);

        /// <summary>
        /// The put object required.
        /// </summary>
        /// <param name="deviceName">
        /// The device name.
        /// </param>
        /// <param name="docType">
        /// The type of the object associated with the docId.
        /// </param>
        /// <param name="configTime">
        /// String representation of the config time (utc time, e.g. 22:29:11.328911500 UTC Tue Oct 25 2005).  Pass null 
        /// if there is no corresponding configTime available in the node summary.
        /// </param>
        /// <returns>
        /// Returns true if an update is required.
        /// False is returned if some kind of error occurs, resulting in the inability to find the required date/time
        /// information.
        /// </returns>
        bool PutObjectRequired(string deviceName, EgdConfigDocType docType, IEgdTimeSpec configTime);

        /// <summary>
        /// Same as the producer ID overload, but picks the device by name.
        /// </summary>
        bool DeleteDocument(EgdConfigDocType docType, string deviceName);

        bool DeleteDevice(string deviceName);

        /// <summary>
        ///   Gets the document file path.
        /// </summary>
        /// <param name="docType">
        ///   The document type.
        /// </param>
        /// <param name="deviceName">
        ///   The guiDevice name.
        /// </param>
        /// <returns>
        /// </returns>
        string GetDocumentFilePath(EgdConfigDocType docType, string deviceName);

        /// <summary>
        /// Renames the device that carries oldName to newName.
        /// </summary>
        void RenameDevice(string oldName, string newName);

        /// <summary>
        /// Updates the ConfigServer Summary XML file with the (potentially) new Node Name found in the EGD node
        /// (documents) in the mirrored repository.
        /// If the EGD Node in the repository doesn't contain a MasterSymbolTable-ProducerId match, the Gui Device
        /// node name is NOT updated into the summary XML file.
        /// </summary>
        /// <param name="devName">
        /// This must match the node name as it appears in the Egd XML config documents.  However, if the case of
        /// the passed argument "devName" is not the same as the case of the node name in "Network Summary.xml" in the 
        /// </param>
        void PutObjectExternalDeviceNodeSummaryOnly(string devName);

        /// <summary>
        /// Dispose the returned object to leave the summary lock, for example by wrapping the call
        /// in a using block.
        /// </summary>
        IDisposable EnterConfigServerSummaryLock();

        /// <summary>
        /// Lets the current thread enter a summary lock that another thread already holds.
        /// </summary>
        void AllowThisThreadInConfigServerSummaryLock(object lockObject);

        /// <summary>
        /// Renames the collection from oldSystemName to newSystemName and republishes every GUI
        /// device.
        /// </summary>
        void RenameCollectionAndPublishAllGuiDevices(string oldSystemName, string newSystemName);

        /// <summary>
        /// The binary file is addressed relative to the folder of the given standard document.
        /// </summary>
        bool PutBinaryFile(IErrorContext errContext, string relativeFileName, string pathToEgdStandardXmlDoc);

        bool DeleteBinaryFile(IErrorContext errContext, string relativeFileName, string pathToEgdStandardXmlDoc);
    }
}
