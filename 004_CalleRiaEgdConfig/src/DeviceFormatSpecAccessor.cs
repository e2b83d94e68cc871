#region Using Directives
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using EgdCfgClientLibrary;
using QuataTro.Automation;
#endregion Using
namespace CalleRia.EgdConfig
{
    /// <summary>
    /// This class is used to access the format specifications for configured devices.
    /// </summary>
    public class DeviceFormatSpecAccessor
    {
        private IDictionary<string, EgdSymbolTable> m_DeviceFormatSpecs;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceFormatSpecAccessor()
        {
            m_DeviceFormatSpecs = new ConcurrentDictionary<string, EgdSymbolTable>(StringComparer.Create(CultureInfo.InvariantCulture, true));
        }

        /// <summary>
        /// This function is used to get the format spec set list for a device. 
        /// Note: For legacy purposes, the device file can either contain format specs or a legacy symbol table.
        /// This function will merge both the legacy symbol table and the format specs.
        /// </summary>
        /// <param name="deviceName">The deviceName</param>
        /// <param name="reader">A Configuration Repository Reader</param>
        /// <param name="currentSummary">The most recent configuration summary for the configuration of which deviceName is a part</param>
        /// <returns>The format spec set list if found. Otherwise null</returns>
        public IFormatSpecificationSetList GetDeviceFormatSpecSetList(string deviceName, IEgdRepositoryReader reader, IEgdConfigurationSummary currentSummary)
        { // Look in local dictionary, if not found, find the file and import.
            if (currentSummary == null || string.IsNullOrEmpty(deviceName))
                return null;
            EgdSymbolTable cachedFormatSpecs;
            // A cached entry is reused only when its config seconds match the newer of the symbol
            // table and Salem document times.
            if (currentSummary != null && m_DeviceFormatSpecs.TryGetValue(deviceName, out cachedFormatSpecs))
            {                       
                IEgdNodeSummary nodeSummary = currentSummary.NodeSummaries[deviceName];
                if(nodeSummary != null)
                {
                    IEgdNodeDocumentSummary deviceEDT = nodeSummary.Documents[EgdCfgClientLibrary.EgdConfigDocType.SymbolTable];
                    IEgdNodeDocumentSummary deviceEFS = nodeSummary.Documents[EgdCfgClientLibrary.EgdConfigDocType.GeSymbolTable];
                    IEgdTimeSpec cacheEdtCfgTime = EgdTimeSpec.MinValue;
                    if (deviceEDT != null)
                        cacheEdtCfgTime = deviceEDT.CfgTime;
                    if (deviceEFS != null && deviceEFS.CfgTime != null)
                        if (cacheEdtCfgTime == null || deviceEFS.CfgTime.Seconds > cacheEdtCfgTime.Seconds)
                            cacheEdtCfgTime = deviceEFS.CfgTime;
                    if(cacheEdtCfgTime != null && cacheEdtCfgTime.Seconds == cachedFormatSpecs.ConfigTime.Seconds)
                        return cachedFormatSpecs.FormatSpecificationSets;
                }
            }
            // While the documents load, the handler flags this device's symbol tables to load
            // format specs only. It is registered before the reads and removed on both return
            // paths, but not when a read throws.
            EgdSymbolTable.ImportFormatSpecsSelect += new FormatSpecOnlyImportRequestHandler(EgdSymbolTable_ImportFormatSpecsSelect);
            BrabeLorSymbolTable.ImportFormatSpecsSelect += new FormatSpecOnlyImportRequestHandler(EgdSymbolTable_ImportFormatSpecsSelect);
            //Thread storage is used because we know that the event will be triggered in the same thread as this function
            //(We don't use a member variable because this code could be executed by multiple threads)
            LocalDataStoreSlot localDataStoreSlot = Thread.GetNamedDataSlot("FormatSpecImportOnly");
            if (localDataStoreSlot == null)
            {
                localDataStoreSlot = Thread.AllocateNamedDataSlot("FormatSpecImportOnly");                
            }
            ThreadStorageObject dataItem = new ThreadStorageObject(Thread.CurrentThread, deviceName);
            Thread.SetData(localDataStoreSlot, dataItem);
            // The named slot carries the device name to the handler; the handler checks that it
            // runs on the same thread.
            IEgdNodeSummary nodeSummaryAfter = currentSummary.NodeSummaries[deviceName];
            if (nodeSummaryAfter != null)
            {
                uint producerId = nodeSummaryAfter.ProducerId;
                EgdSymbolTable deviceComponentFormatSpecs = reader.GetObject(EgdConfigDocType.SymbolTable, producerId) as EgdSymbolTable;
                BrabeLorSymbolTable deviceComponentFormatSpecsSalem = reader.GetObject(EgdConfigDocType.GeSymbolTable, producerId) as BrabeLorSymbolTable;
                Thread.FreeNamedDataSlot("FormatSpecImportOnly");
                EgdSymbolTable.ImportFormatSpecsSelect -= new FormatSpecOnlyImportRequestHandler(EgdSymbolTable_ImportFormatSpecsSelect);
                BrabeLorSymbolTable.ImportFormatSpecsSelect -= new FormatSpecOnlyImportRequestHandler(EgdSymbolTable_ImportFormatSpecsSelect);
                IFormatSpecificationSetList formatSpecSetList = null;

                // When both documents exist, the Salem specs are merged into the symbol table's
                // set, and the later config time is kept for the cache check. When neither exists,
                // the cache is left unchanged and null is returned.
                if (deviceComponentFormatSpecs == null && deviceComponentFormatSpecsSalem != null)
                {
                    formatSpecSetList = deviceComponentFormatSpecsSalem.FormatSpecificationSets;
                    m_DeviceFormatSpecs[deviceName] = deviceComponentFormatSpecsSalem;
                }
                else if (deviceComponentFormatSpecsSalem == null && deviceComponentFormatSpecs != null)
                {
                    formatSpecSetList = deviceComponentFormatSpecs.FormatSpecificationSets;
                    m_DeviceFormatSpecs[deviceName] = deviceComponentFormatSpecs;
                }
                else if(deviceComponentFormatSpecsSalem != null && deviceComponentFormatSpecs != null)
                {
                    ((EgdFormatSpecificationSetList)deviceComponentFormatSpecs.FormatSpecificationSets).Merge(deviceComponentFormatSpecsSalem.FormatSpecificationSets);
                    formatSpecSetList = deviceComponentFormatSpecs.FormatSpecificationSets;
                    if(deviceComponentFormatSpecsSalem.ConfigTime.Seconds > deviceComponentFormatSpecs.ConfigTime.Seconds)
                        deviceComponentFormatSpecs.ConfigTime.SetTime(deviceComponentFormatSpecsSalem.ConfigTime);
                    m_DeviceFormatSpecs[deviceName] = deviceComponentFormatSpecs;
                }
                return formatSpecSetList;
            }
            Thread.FreeNamedDataSlot("FormatSpecImportOnly");
            EgdSymbolTable.ImportFormatSpecsSelect -= new FormatSpecOnlyImportRequestHandler(EgdSymbolTable_ImportFormatSpecsSelect);
            BrabeLorSymbolTable.ImportFormatSpecsSelect -= new FormatSpecOnlyImportRequestHandler(EgdSymbolTable_ImportFormatSpecsSelect);
            return null;
        }

        private void EgdSymbolTable_ImportFormatSpecsSelect(FormatSpecOnlyImportRequestArgs args)
        {            
            LocalDataStoreSlot localDataStoreSlot = Thread.GetNamedDataSlot("FormatSpecImportOnly");
            if (localDataStoreSlot != null)
            {
                ThreadStorageObject dataItem = (ThreadStorageObject)Thread.GetData(localDataStoreSlot);
                if (dataItem != null && Thread.CurrentThread == dataItem.MyThread)
                {
                    if (args.SymboltableWithAttributesOnly.Name.Equals(dataItem.DevName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        args.LoadFormatSpecsOnly = true;
                    }
                }
            }
        }
    }
}
