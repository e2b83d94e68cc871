using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Extends IDisposable. Every Send method returns a bool except the subscription query, which
    /// returns nothing and hands its results back through out lists.
    /// </summary>
    public interface IWorkstationFeatureCommands : IDisposable
    {
        /// <summary>
        /// Sends the stop feature.
        /// </summary>
        /// <param name="fromComputerShutdown">if set to <c>true</c> [from computer shutdown].</param>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="subFeatureName">Name of the sub feature.</param>
        /// <returns></returns>
        bool SendStopFeature(bool fromComputerShutdown, string featureName, string subFeatureName);

        /// <summary>
        /// Sends the workstation downloaded.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="status">The status.</param>
        /// <param name="isDocumentOnly">indicates whether this is a document only download notification</param>
        /// <returns></returns>
        bool SendWorkstationDownloaded(string featureName, DownloadType status, bool isDocumentOnly);

        /// <summary>
        /// Sends the consumed configuration changed.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="status">The status.</param>
        /// <param name="consumedDevName">Consumed Device Name</param>
        /// <param name="isDocumentOnly">flag indicating whether is changed document only or not</param>
        /// <returns></returns>
        bool SendConsumedConfigurationChanged(string featureName, DownloadType status, string consumedDevName, 
                                              bool isDocumentOnly);

        /// <summary>
        /// Sends the master symbol table changed.
        /// </summary>
        /// <returns></returns>
        bool SendMasterSymbolTableChanged();

        /// <summary>
        /// Sends the runtime resource file changed.
        /// </summary>
        /// <returns></returns>
        bool SendRuntimeResourceFileChanged();

        /// <summary>
        /// Sends the topology changed.
        /// </summary>
        /// <returns></returns>
        bool SendTopologyChanged();

        /// <summary>
        /// Sends the configuration update request to workstation ST service.
        /// </summary>
        /// <param name="devName">Name of the dev.</param>
        /// <param name="docTypes">The doc types.</param>
        /// <param name="docOnlyMinorRevision">The doc only minor revision.</param>
        /// <param name="devMinorRevision">The dev minor revision.</param>
        /// <returns></returns>
        bool SendConfigurationUpdateRequestToWorkstationSTService(string devName, int[] docTypes, string docOnlyMinorRevision, uint devMinorRevision);

        /// <summary>
        /// Sends the download complete request to workstation ST service.
        /// </summary>
        /// <param name="devName">Name of the dev.</param>
        /// <returns></returns>
        bool SendDownloadCompleteRequestToWorkstationSTService(string devName);

        /// <summary>
        /// Sends the get feature additional status detail.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="additionalStatusXml">The additional status XML.</param>
        /// <returns></returns>
        bool SendGetFeatureAdditionalStatusDetail(string featureName, out string additionalStatusXml);

        /// <summary>
        /// Sends the zero counters request to GSM or modbus feature
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <returns></returns>
        bool SendZeroCountersRequestToGsmOrModbusFeature(string featureName);

        /// <summary>
        /// This flush request is addressed by recorder collection name rather than by feature name,
        /// unlike most other requests here.
        /// </summary>
        bool SendRecorderFlushRequestToRecorder(string collectionName);

		/// <summary>
		/// Sends the param message to hmi file util.
		/// </summary>
		/// <param name="paramRequestXml">The param request XML.</param>
		/// <param name="paramResultXml">The param result XML.</param>
		/// <returns></returns>
		bool SendParamMsgToHmiFileUtil(string paramRequestXml, out string paramResultXml);

		/// <summary>
		/// Sends the port bind information request to open proto feature.
		/// </summary>
		/// <param name="feature">Feature type</param>
		/// <param name="portBindInfoXml">The port bind information XML.</param>
		/// <returns></returns>		
		bool SendPortBindInfoRequestToOpcUaOrDa(FeatureType feature, out string portBindInfoXml);

        /// <summary>
        /// Starts one sub-feature, taking the same feature and sub-feature name pair that
        /// SendStopFeature takes.
        /// </summary>
        bool SendSubfeatureStartRequestToFeature(string featureName, string subFeatureName);

        /// <summary>
        /// Returns nothing, and C# requires both lists to be assigned before the call returns, so
        /// callers always get two list references back.
        /// </summary>
        void SendGetSubscriptionMonitoredItemInfosFromMainOpcUaServer(out List<string> mainSubInfos, out List<string> mainMonInfos);

        /// <summary>
        /// Start returns nothing, unlike the Send methods, so it cannot report failure through a
        /// return value.
        /// </summary>
        void Start();
    }
}
