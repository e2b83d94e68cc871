/*
 * Multi-controller counterpart of IGSMDeviceTranslator. Every lookup takes a controller name, and
 * each per-controller flag becomes a Get method keyed by that name. It also converts controller
 * names between UTF-8 and ASCII forms.
 */
using System.Xml.Serialization;

namespace QuataTro.Automation
{
    // Manages common services for PGM-CE translation of EGD Variable Names
    // to IGSMClient Variable Names    

    public interface IGSMTranslator : IXmlSerialize
    {        
        void InitializeDictionaries();
        
        /// <summary>
        /// Takes the full point name, while the other name lookups take a controller name plus a
        /// short point name.
        /// </summary>
        bool GetDataType(string fullUtf8PointName, out IDataConvertAttributes dataConvertAttributes);
        string GetUtf8ControllerName(string asciiControllerName);
        string GetAsciiControllerName(string utf8ControllerName);
        string GetShortUtf8PointName(string utf8ControllerName, ushort alarmId);
        /// <summary>
        /// foundPointInTranslationTable reports whether the ASCII point name was found in that
        /// controller's translation table.
        /// </summary>
        string GetShortUtf8PointName(string utf8ControllerName, string shortAsciiPointName, out bool foundPointInTranslationTable);
        string GetShortAsciiPointName(string utf8ControllerName, string shortUtf8PointName);
        ushort GetAlarmID(string utf8ControllerName, string shortUtf8PointName);
        bool GetPointsMustBeInTranslationTable(string controllerName);
        bool GetUseGsmClientControllerNameForAlarms(string controllerName);
        bool GetUseCtrlrNamePrefixedToVarVersusTranslatedCntrlrNameIfVarNotInTableForData(string controllerName);
        bool GetUseAlarmDropIdFormulatedPointName(string controllerName);
        string GetAsciiAlarmDescription(string utf8ControllerName, string shortUtf8PointName);
    }
}
