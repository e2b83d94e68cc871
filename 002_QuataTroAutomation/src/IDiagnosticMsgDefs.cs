using System;

namespace QuataTro.Automation
{
    // Interface to return attributes describing all available diagnostic messages
    public interface IDiagnosticMsgDefs
    {
        /// <summary>
        /// The message text is the return value, and errorString receives the failure text; sIOType
        /// selects the message table for the IO type.
        /// </summary>
        string GetMsg(string sIOType, uint nAlmID, object[] oparams, ref string errorString);
        string GetMsg(string sIOType, uint nAlmID, object[] oparams, uint producerID, bool useAlternateLang, ref string errorString);
        /// <summary>
        /// Returns the message in both languages as an array; substitution controls whether the
        /// parameters are filled into the text.
        /// </summary>
        String[] GetMsgWith2ndLang(string sIOType, uint nAlmID, object[] oparams, uint producerID, ref string errorString);
        String[] GetMsgWith2ndLang(string sIOType, uint nAlmID, object[] oparams, uint producerID, bool substitution, ref string errorString);

        /// <summary>
        /// The device type name, for example "WorkStation".
        /// </summary>
        string DeviceTypeName { get; } // Returns the "Type" name, e.g. "WorkStation"
        int MsgDefCount { get; }
    }
}
