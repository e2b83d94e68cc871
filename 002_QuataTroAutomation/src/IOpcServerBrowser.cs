/*
 * Browses an OPC DA server chosen by machine and server name through SetServerName, with a Connect
 * call and a connection flag. Browsing works from a current browse point: BrowseTo moves it and
 * GetItemsAtCurrentBrowsePoint lists items by browse type, subject to the item, data type and
 * access filters. Tag names, item data types, properties and a server shutdown event are also
 * exposed, and the browser is disposable.
 */
namespace QuataTro.Automation
{
    using System;
    using System.Collections.Generic;

    public interface IOpcServerBrowser : IDisposable
    {
        string MachineName { get; }
        string OpcServerName { get; }
        void SetServerName(string machineName, string serverName);
        string[] GetAllServerTagNames(bool sort);
        ICsvData GetAllServerTagsAndProperties(IProgress progress);
        string[] GetItemsAtCurrentBrowsePoint(tagOPCBROWSETYPE browseType);
        bool BrowseTo(string NodeName);
        bool SetBrowseFilterSettings(string itemFilter, DataType dataTypeFilter, tagOPCACCESSFILTERTYPE accessTypeFilter);
        event ServerShutdownOccurredHandler ServerShutdownOccurred;
        DataType GetItemDataType(string itemName, out int arrayLength, out bool isReadOnly);
        bool IsConnected { get; }
        void Connect();
        OpcItemProperty[] GetAllProperties(string variableName);
        /// <summary>
        /// Results come back through the out array rather than as a return value, one wrapper per
        /// request built from the name and property ID lists.
        /// </summary>
        void GetItemPropertyValues(List<string> variableNames, List<OpcItemPropertyIds> desiredProperties, out OpcItemPropertiesWrapper[] properties);   
    }
}
