/*
 * Translates point names for a single controller between short UTF-8 and short ASCII forms, maps
 * alarm IDs to point names and back, and looks up a point's data conversion attributes. Properties
 * hold the controller's UTF-8 and ASCII names, a default data type, a collection of point
 * attributes and flags that choose how names are formed. It also returns ASCII alarm descriptions.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace QuataTro.Automation
{
    public interface IGSMDeviceTranslator : IXmlSerialize
    {   
        // Methods
        void InitializeDictionaries();

        bool GetDataType(string shortUtf8PointName, out IDataConvertAttributes dataConvertAttributes);
        string GetShortUtf8PointName(ushort alarmId);
        /// <summary>
        /// The out flag reports whether the ASCII point name was found in the translation table.
        /// </summary>
        string GetShortUtf8PointName(string shortAsciiPointName, out bool foundPointInTranslationTable);
        string GetShortAsciiPointName(string shortUtf8PointName);
        ushort GetAlarmID(string shortUtf8PointName);
        
        // Properties
        string UTF8ControllerName { get; set; }
        string AsciiControllerName { get; set; }
        DataType DefaultDataType { get; set; }
        bool PointsMustBeInTranslationTable { get; set; }
        bool UseGsmClientControllerNameForAlarms { get; set; }
        bool UseCtrlrNamePrefixedToVarVersusTranslatedCntrlrNameIfVarNotInTableForData { get; set; }
        bool UseAlarmDropIdFormulatedPointName { get; set; }
        Collection<IPointAttributes> PointsAttributes { get; set; }

        // Match Events
        string GetAsciiAlarmDescription(string shortUtf8PointName);
    }
}
