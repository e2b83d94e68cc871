/*
 * Browses an OPC UA server identified by a URL. It follows the DA browser's shape but returns node
 * objects instead of plain names. Callers connect, move with BrowseTo, and list nodes, and can
 * also convert and query data types, read full and alarm properties, and move to the alarm
 * condition type node.
 */
namespace QuataTro.Automation
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Mutable browse result node; alongside its identity and type data it records whether
    /// additional properties were obtained and whether it was updated.
    /// </summary>
    public interface IOpcUaServerBrowseNode
    {
        string Name { get; set; }
        string NodeId { get; set; }
        string ExpandedNodeId { get; set; }
        string Description { get; set; }
        int ArrayLength { get; set; }
        string WriteAccess { get; set; }
        string DataType { get; set; }
        bool AdditionalPropertiesObtained { get; set; }
        bool Updated { get; set; }
        string TypeDefinition { get; set; }
        bool IsVariableWithoutChildren { get; set; }
    }

    public interface IOpcUaServerBrowser : IDisposable
    {
        string OpcServerUrl { get; }
        string[] GetAllServerTagNames(bool sort);
        ICsvData GetAllServerTagsAndProperties(IProgress progress);
        IOpcUaServerBrowseNode[] GetItemsAtCurrentBrowsePoint(tagOPCBROWSETYPE browseType);
        /// <summary>
        /// Takes a node ID plus a parents string, unlike the DA browser, which takes a single node
        /// name.
        /// </summary>
        bool BrowseTo(string nodeId, string parents);
        bool SetBrowseFilterSettings(string itemFilter, DataType dataTypeFilter, tagOPCACCESSFILTERTYPE accessTypeFilter);
        DataType GetItemDataType(string itemName, out int arrayLength, out bool isReadOnly);
        bool IsConnected { get; }
        void Connect();
        OpcUaItemProperty[] GetAllProperties(string extendedNodeId);
        DataType ConvertDataType(string nodeId);
        /// <summary>
        /// Factory that lets callers obtain node instances of the browser's own implementation
        /// type.
        /// </summary>
        IOpcUaServerBrowseNode CreateBrowserNode();
        string BrowsetToAlarmConditionTypeNode();
        List<OpcUaItemProperty> GetAllAlarmProperties(string extendedNodeId);
        string LastErrorMessage { get; }
    }
}
