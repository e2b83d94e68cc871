/*
 * Holds the configuration attributes of one symbol and moves them to and from XML. These
 * attributes cover alarm, event, hold and SOE identifiers, deadbands, display scaling, severities,
 * alarm relations and flags. Every property reads and writes one shared dictionary, and a setter
 * stores a value only when it differs from that property's default. As a result the dictionary
 * holds only non-default settings, and ExportXml writes exactly those. ImportXml feeds each
 * attribute back through the same setters, while Copy and Equals walk the properties pairwise. A
 * separate group of methods resolves precision, units, display limits and deadbands from the
 * symbol or a format specification list, keeping the last error text in a field.
 */
namespace CalleRia.EgdConfig {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using QuataTro.Automation;
    using QuataTro.Util;

    /// <summary>
    /// An instance created with the parameterless constructor has an empty property store, so every
    /// property reports its default until a setter, the other constructor, Copy or ImportXml stores
    /// a value.
    /// </summary>
    public class BrabeLorSymInfo : IXmlAble, IXmlSerializable {

        /// <summary>
        /// Leaves the property store empty and the alarm condition list null.
        /// </summary>
        public BrabeLorSymInfo() {
        }

        /// <summary>
        /// Routes each argument through its property setter, so an argument equal to that
        /// property's default is not stored: alarmId -1, an empty alarmClass, scope Shared or
        /// alarmShelvingMaxDuration 1440 all leave the store untouched. FFAlarmID, FFEventID, both
        /// deadband definitions, the parent and child alarm data, InitialValue and the flags that
        /// are not parameters stay at their defaults.
        /// </summary>
        public BrabeLorSymInfo(int alarmId, string alarmClass, int eventId, int holdId, int soeId, string soeDescription,
                              ControlConstant controlConstant, double deadband, double shortTermDeadband, string descriptionAlt,
                              string hmiResource, bool isVirtualHmiPoint, Scope scope, string plantarea, uint normalseverity,
                              uint activeservity, string alias, AutoReset alarmAutoReset, AlarmShelving alarmShelving,
                              uint alarmShelvingMaxDuration) {
            AlarmID = alarmId;
            AlarmClass = alarmClass;
            EventID = eventId;
            HoldID = holdId;
            SoeID = soeId;
            SoeDescription = soeDescription;
            ControlConstant = controlConstant;
            Deadband = deadband;
            ShortTermDeadband = shortTermDeadband;
            DescriptionAlt = descriptionAlt;
            HmiResource = hmiResource;
            IsVirtualHmiPoint = isVirtualHmiPoint;
            Scope = scope;
            PlantArea = plantarea;
            // A normalseverity of 0 is not stored, so NormalSeverity then reports its default of
            // 1; likewise an activeservity of 0 makes ActiveSeverity report 2.
            NormalSeverity = normalseverity;
            ActiveSeverity = activeservity;
            Alias = alias;
            AutoReset = alarmAutoReset;
            AlarmShelving = alarmShelving;
            AlarmShelvingMaxDuration = alarmShelvingMaxDuration;
        }

        #region Public Methods - Properties from PLCOpen IEC61131-3 Variable Attrs.
        /// <summary>
        /// True when either identifier is in use, using the same thresholds the setters keep:
        /// FFAlarmID counts from 1 and AlarmID from 0. For example AlarmID 0 with no FFAlarmID is
        /// an alarm, while AlarmID -1 with FFAlarmID 0 is not.
        /// </summary>
        public bool IsAlarm {
            get { return FFAlarmID > 0 || AlarmID > -1; }
        }


        /// <summary>
        /// Picks one numeric identifier and prefers AlarmID when it is set. AlarmID 5 gives 5 even
        /// if FFAlarmID is 900; AlarmID unset with FFAlarmID 900 gives 900; neither set gives 0.
        /// AlarmID 0 also gives 0, so a result of 0 alone does not tell that case from no alarm,
        /// while IsAlarm does.
        /// </summary>
        public ulong AlarmIDObj {
            get {
                if (AlarmID > -1) {
                    // AlarmID is at least 0 on this branch, so the cast to ulong keeps its value.
                    return (ulong)AlarmID;
                }
                else if (FFAlarmID > 0) {
                    return FFAlarmID;
                }
                else {
                    return 0;
                }
            }
        }


        /// <summary>
        /// Stored as a boxed ulong, with 0 meaning unset; only values above 0 are kept, so
        /// assigning 0 clears the property.
        /// </summary>
        public ulong FFAlarmID {
            get {
                object obj;
                // Every write to this key in the class goes through the setter below, which stores
                // a ulong, so the unboxing cast matches.
                if (m_PropertyStore.TryGetValue("FFAlarmID", out obj)) {
                    return (ulong)obj;
                }
                else {
                    return 0;
                }
            }
            set {
                // The old entry is removed first because Dictionary.Add throws on an existing key;
                // together with the guarded Add this makes each setter in the class act as
                // set-or-clear.
                if (m_PropertyStore.ContainsKey("FFAlarmID")) {
                    m_PropertyStore.Remove("FFAlarmID");
                }
                if (value > 0) {
                    m_PropertyStore.Add("FFAlarmID", value);
                }
            }
        }


        /// <summary>
        /// -1 is the unset marker and values of 0 and above are stored. Any negative assignment
        /// removes the entry, so AlarmID = -7 reads back as -1.
        /// </summary>
        public int AlarmID {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("AlarmID", out obj)) {
                    return (int)obj;
                }
                else {
                    return -1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("AlarmID")) {
                    m_PropertyStore.Remove("AlarmID");
                }
                if (value > -1) {
                    m_PropertyStore.Add("AlarmID", value);
                }
            }
        }


        /// <summary>
        /// Same rule as IsAlarm applied to the event identifiers: FFEventID above 0, or EventID of
        /// 0 or more.
        /// </summary>
        public bool IsEvent {
            get { return FFEventID > 0 || EventID > -1; }
        }


        /// <summary>
        /// Prefers EventID over FFEventID the way AlarmIDObj does: EventID 2 gives 2, EventID unset
        /// with FFEventID 40 gives 40, and neither gives 0.
        /// </summary>
        public ulong EventIDObj {
            get {
                if (EventID > -1) {
                    return (ulong)EventID;
                }
                else if (FFEventID > 0) {
                    return FFEventID;
                }
                else {
                    return 0;
                }
            }
        }


        /// <summary>
        /// 0 means unset; only positive values are kept, so assigning 0 clears it.
        /// </summary>
        public ulong FFEventID {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("FFEventID", out obj)) {
                    return (ulong)obj;
                }
                else {
                    return 0;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("FFEventID")) {
                    m_PropertyStore.Remove("FFEventID");
                }
                if (value > 0) {
                    m_PropertyStore.Add("FFEventID", value);
                }
            }
        }


        /// <summary>
        /// Negative values collapse to the unset marker -1, as with AlarmID.
        /// </summary>
        public int EventID {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("EventID", out obj)) {
                    return (int)obj;
                }
                else {
                    return -1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("EventID")) {
                    m_PropertyStore.Remove("EventID");
                }
                if (value > -1) {
                    m_PropertyStore.Add("EventID", value);
                }
            }
        }


        /// <summary>
        /// Follows the same rule that -1 means unset; ExportXml writes HoldID only when it is 0 or
        /// above.
        /// </summary>
        public int HoldID {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("HoldID", out obj)) {
                    return (int)obj;
                }
                else {
                    return -1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("HoldID")) {
                    m_PropertyStore.Remove("HoldID");
                }
                if (value > -1) {
                    m_PropertyStore.Add("HoldID", value);
                }
            }
        }


        /// <summary>
        /// Besides its own value, SoeID gates export of SoeDescription, which ExportXml writes only
        /// when a SoeID is stored.
        /// </summary>
        public int SoeID {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("SoeID", out obj)) {
                    return (int)obj;
                }
                else {
                    return -1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("SoeID")) {
                    m_PropertyStore.Remove("SoeID");
                }
                if (value > -1) {
                    m_PropertyStore.Add("SoeID", value);
                }
            }
        }


        /// <summary>
        /// Null and empty both clear the entry, and the getter returns string.Empty rather than
        /// null, so Equals and Copy compare two empty strings when neither side has a class.
        /// </summary>
        public string AlarmClass {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("AlarmClass", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("AlarmClass")) {
                    m_PropertyStore.Remove("AlarmClass");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("AlarmClass", value);
                }
            }
        }


        /// <summary>
        /// Stored independently of SoeID by the setter, Copy, Equals and ImportXml, even though
        /// ExportXml emits it only next to a SoeID.
        /// </summary>
        public string SoeDescription {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("SoeDescription", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("SoeDescription")) {
                    m_PropertyStore.Remove("SoeDescription");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("SoeDescription", value);
                }
            }
        }


        /// <summary>
        /// AutoReset.Undefined is the unset marker: it is never stored, and the getter returns it
        /// when nothing is stored.
        /// </summary>
        public AutoReset AutoReset {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("AutoReset", out obj)) {
                    return (AutoReset)obj;
                }
                else {
                    return AutoReset.Undefined;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("AutoReset")) {
                    m_PropertyStore.Remove("AutoReset");
                }
                if (value != AutoReset.Undefined) {
                    m_PropertyStore.Add("AutoReset", value);
                }
            }
        }


        /// <summary>
        /// AlarmShelving.Undefined plays the same unset role as for AutoReset.
        /// </summary>
        public AlarmShelving AlarmShelving {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("AlarmShelving", out obj)) {
                    return (AlarmShelving)obj;
                }
                else {
                    return AlarmShelving.Undefined;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("AlarmShelving")) {
                    m_PropertyStore.Remove("AlarmShelving");
                }
                if (value != AlarmShelving.Undefined) {
                    m_PropertyStore.Add("AlarmShelving", value);
                }
            }
        }

        /// <summary>
        /// Null and zero-length arrays both clear the entry, so the getter returns null rather than
        /// an empty array when there are no parent IDs. The array reference itself is stored, so
        /// later changes to the caller's array show through the getter and in ExportXml.
        /// </summary>
        public int[] ParentAlarmIDs {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("ParentAlarmIDs", out obj)) {
                    return (int[])obj;
                }
                else {
                    return null;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("ParentAlarmIDs")) {
                    m_PropertyStore.Remove("ParentAlarmIDs");
                }
                if (value != null && value.Length > 0) {
                    m_PropertyStore.Add("ParentAlarmIDs", value);
                }
            }
        }

        /// <summary>
        /// Same storage rule as ParentAlarmIDs: null or empty clears, otherwise the passed array is
        /// kept as it is.
        /// </summary>
        public int[] ChildAlarmIDs {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("ChildAlarmIDs", out obj)) {
                    return (int[])obj;
                }
                else {
                    return null;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("ChildAlarmIDs")) {
                    m_PropertyStore.Remove("ChildAlarmIDs");
                }
                if (value != null && value.Length > 0) {
                    m_PropertyStore.Add("ChildAlarmIDs", value);
                }
            }
        }

        /// <summary>
        /// Key under which ParentAlarmNames is stored; ExportXml and ImportXml spell the same text
        /// as a literal, so all three must change together.
        /// </summary>
        string ParentAlarmNamesKey = "ParentAlarmNames";      
        /// <summary>
        /// Unlike the ID arrays, the getter returns an empty string rather than null when nothing
        /// is stored; a null or empty value clears the entry.
        /// </summary>
        public string ParentAlarmNames {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue(ParentAlarmNamesKey, out obj)) {
                    return (string)obj;
                }
                else {
                    return "";
                }
            }
            set {
                if (m_PropertyStore.ContainsKey(ParentAlarmNamesKey)) {
                    m_PropertyStore.Remove(ParentAlarmNamesKey);
                }
                if (value != null && value.Length > 0) {
                    m_PropertyStore.Add(ParentAlarmNamesKey, value);
                }
            }
        }

        /// <summary>
        /// Key for ChildAlarmNames, also spelled as a literal in ExportXml and ImportXml.
        /// </summary>
        string ChildAlarmNamesKey = "ChildAlarmNames";
        public string ChildAlarmNames {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue(ChildAlarmNamesKey, out obj)) {
                    return (string)obj;
                }
                else {
                    return "";
                }
            }
            set {
                if (m_PropertyStore.ContainsKey(ChildAlarmNamesKey)) {
                    m_PropertyStore.Remove(ChildAlarmNamesKey);
                }
                if (value != null && value.Length > 0) {
                    m_PropertyStore.Add(ChildAlarmNamesKey, value);
                }
            }
        }

        /// <summary>
        /// 1440 is the default and is never stored: assigning 1440 removes the entry, and the
        /// getter returns 1440 when nothing is stored. Any other value, including 0, is kept and
        /// exported.
        /// </summary>
        public uint AlarmShelvingMaxDuration {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("AlarmShelvingMaxDuration", out obj)) {
                    return (uint)obj;
                }
                else {
                    return 1440;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("AlarmShelvingMaxDuration")) {
                    m_PropertyStore.Remove("AlarmShelvingMaxDuration");
                }
                if (value != 1440) {
                    m_PropertyStore.Add("AlarmShelvingMaxDuration", value);
                }
            }
        }

        #endregion

        #region Public Methods - Proprietary Properties

        /// <summary>
        /// ControlConstant.Undefined is the unset marker, returned when nothing is stored and never
        /// written to the store.
        /// </summary>
        public ControlConstant ControlConstant {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("ControlConstant", out obj)) {
                    return (ControlConstant)obj;
                }
                else {
                    return ControlConstant.Undefined;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("ControlConstant")) {
                    m_PropertyStore.Remove("ControlConstant");
                }
                if (value != ControlConstant.Undefined) {
                    m_PropertyStore.Add("ControlConstant", value);
                }
            }
        }


        /// <summary>
        /// -1 is the unset marker, compared exactly; any other value, including 0 or another
        /// negative such as -2, is stored and exported.
        /// </summary>
        public double Deadband {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("Deadband", out obj)) {
                    return (double)obj;
                }
                else {
                    return -1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("Deadband")) {
                    m_PropertyStore.Remove("Deadband");
                }
                if (value != -1) {
                    m_PropertyStore.Add("Deadband", value);
                }
            }
        }


        /// <summary>
        /// Uses the same exact -1 marker as Deadband, so -1.0 clears the entry while -0.999 is
        /// kept.
        /// </summary>
        public double ShortTermDeadband {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("ShortTermDeadband", out obj)) {
                    return (double)obj;
                }
                else {
                    return -1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("ShortTermDeadband")) {
                    m_PropertyStore.Remove("ShortTermDeadband");
                }
                if (value != -1) {
                    m_PropertyStore.Add("ShortTermDeadband", value);
                }
            }
        }


        /// <summary>
        /// default(DeadbandDefinition) is the unset marker: it is never stored, and the getter
        /// returns it when nothing is stored.
        /// </summary>
        public DeadbandDefinition ShortTermDeadbandDefinition {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("ShortTermDeadbandDefinition", out obj)) {
                    return (DeadbandDefinition)obj;
                }
                else {
                    return default(DeadbandDefinition);
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("ShortTermDeadbandDefinition")) {
                    m_PropertyStore.Remove("ShortTermDeadbandDefinition");
                }
                if (value != default(DeadbandDefinition)) {
                    m_PropertyStore.Add("ShortTermDeadbandDefinition", value);
                }
            }
        }


        /// <summary>
        /// Follows the same default-is-unset rule; Copy, Equals, ImportXml and ExportXml handle it,
        /// while the constructor does not set it.
        /// </summary>
        public DeadbandDefinition LongTermDeadbandDefinition {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("LongTermDeadbandDefinition", out obj)) {
                    return (DeadbandDefinition)obj;
                }
                else {
                    return default(DeadbandDefinition);
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("LongTermDeadbandDefinition")) {
                    m_PropertyStore.Remove("LongTermDeadbandDefinition");
                }
                if (value != default(DeadbandDefinition)) {
                    m_PropertyStore.Add("LongTermDeadbandDefinition", value);
                }
            }
        }

       
        /// <summary>
        /// Returns null rather than string.Empty when unset, unlike most string properties here;
        /// Equals compares with ==, so two unset values count as equal.
        /// </summary>
        public string InitialValue {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("InitialValue", out obj)) {
                    return (string)obj;
                }
                else {
                    return null;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("InitialValue")) {
                    m_PropertyStore.Remove("InitialValue");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("InitialValue", value);
                }
            }
        }


        /// <summary>
        /// A flag whose presence in the store means true. Assigning false removes the key, and the
        /// stored boolean itself is never read back; ExportXml writes a literal true for it.
        /// </summary>
        public bool Writable {
            get {
                if (m_PropertyStore.ContainsKey("Writable")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("Writable")) {
                    m_PropertyStore.Remove("Writable");
                }
                if (value == true) {
                    m_PropertyStore.Add("Writable", value);
                }
            }
        }


        /// <summary>
        /// Another flag where presence in the store means true, handled like Writable.
        /// </summary>
        public bool InitialHealthValue {
            get {
                if (m_PropertyStore.ContainsKey("InitialHealthValue")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("InitialHealthValue")) {
                    m_PropertyStore.Remove("InitialHealthValue");
                }
                if (value == true) {
                    m_PropertyStore.Add("InitialHealthValue", value);
                }
            }
        }


        /// <summary>
        /// Another flag where presence in the store means true, handled like Writable.
        /// </summary>
        public bool AlarmOnZero {
            get {
                if (m_PropertyStore.ContainsKey("AlarmOnZero")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("AlarmOnZero")) {
                    m_PropertyStore.Remove("AlarmOnZero");
                }
                if (value == true) {
                    m_PropertyStore.Add("AlarmOnZero", value);
                }
            }
        }


        /// <summary>
        /// 1.0 is the default and is never stored. The comparison is exact, so 1.0000001 is kept
        /// and exported.
        /// </summary>
        public double DspScaleMultiplier {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("DspScaleMultiplier", out obj)) {
                    return (double)obj;
                }
                else {
                    return 1.0;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("DspScaleMultiplier")) {
                    m_PropertyStore.Remove("DspScaleMultiplier");
                }
                if (value != 1.0) {
                    m_PropertyStore.Add("DspScaleMultiplier", value);
                }
            }
        }


        /// <summary>
        /// 0.0 is the default offset and is never stored.
        /// </summary>
        public double DspScaleOffset {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("DspScaleOffset", out obj)) {
                    return (double)obj;
                }
                else {
                    return 0.0;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("DspScaleOffset")) {
                    m_PropertyStore.Remove("DspScaleOffset");
                }
                if (value != 0.0) {
                    m_PropertyStore.Add("DspScaleOffset", value);
                }
            }
        }


        /// <summary>
        /// 0 is both the default and the unset value; nonzero values are stored.
        /// </summary>
        public uint DspUsage {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("DspUsage", out obj)) {
                    return (uint)obj;
                }
                else {
                    return 0;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("DspUsage")) {
                    m_PropertyStore.Remove("DspUsage");
                }
                if (value != 0) {
                    m_PropertyStore.Add("DspUsage", value);
                }
            }
        }


        /// <summary>
        /// Exported and imported under the shorter attribute name DescAlt.
        /// </summary>
        public string DescriptionAlt {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("DescriptionAlt", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("DescriptionAlt")) {
                    m_PropertyStore.Remove("DescriptionAlt");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("DescriptionAlt", value);
                }
            }
        }


        /// <summary>
        /// Exported and imported under the shorter attribute name HmiRes.
        /// </summary>
        public string HmiResource {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("HmiResource", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("HmiResource")) {
                    m_PropertyStore.Remove("HmiResource");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("HmiResource", value);
                }
            }
        }


        /// <summary>
        /// A flag where presence in the store means true, written to XML as IsVirt.
        /// </summary>
        public bool IsVirtualHmiPoint {
            get {
                if (m_PropertyStore.ContainsKey("IsVirtualHmiPoint")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("IsVirtualHmiPoint")) {
                    m_PropertyStore.Remove("IsVirtualHmiPoint");
                }
                if (value == true) {
                    m_PropertyStore.Add("IsVirtualHmiPoint", value);
                }
            }
        }


        /// <summary>
        /// Shared is the default: it is never stored and is returned when nothing is stored, so
        /// ExportXml omits Scope for shared symbols.
        /// </summary>
        public Scope Scope {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("Scope", out obj)) {
                    return (Scope)obj;
                }
                else {
                    return Scope.Shared;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("Scope")) {
                    m_PropertyStore.Remove("Scope");
                }
                if (value != Scope.Shared) {
                    m_PropertyStore.Add("Scope", value);
                }
            }
        }


        public string PlantArea {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("PlantArea", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("PlantArea")) {
                    m_PropertyStore.Remove("PlantArea");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("PlantArea", value);
                }
            }
        }


        /// <summary>
        /// The getter's default (1) is not the value the setter treats as unset (0). Assigning 0
        /// removes the entry, so the property reports 1 and nothing is exported. Assigning 1 stores
        /// 1, and ExportXml then writes it.
        /// </summary>
        public uint NormalSeverity {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("NormalSeverity", out obj)) {
                    return (uint)obj;
                }
                else {
                    return 1;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("NormalSeverity")) {
                    m_PropertyStore.Remove("NormalSeverity");
                }
                if (value != 0) {
                    m_PropertyStore.Add("NormalSeverity", value);
                }
            }
        }


        /// <summary>
        /// Same pattern with a default of 2: assigning 0 reads back as 2 and is not exported, while
        /// assigning 2 is stored and exported.
        /// </summary>
        public uint ActiveSeverity {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("ActiveSeverity", out obj)) {
                    return (uint)obj;
                }
                else {
                    return 2;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("ActiveSeverity")) {
                    m_PropertyStore.Remove("ActiveSeverity");
                }
                if (value != 0) {
                    m_PropertyStore.Add("ActiveSeverity", value);
                }
            }
        }


        /// <summary>
        /// A flag where presence in the store means true, handled like Writable.
        /// </summary>
        public bool IsIntrinsic {
            get {
                if (m_PropertyStore.ContainsKey("IsIntrinsic")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("IsIntrinsic")) {
                    m_PropertyStore.Remove("IsIntrinsic");
                }
                if (value == true) {
                    m_PropertyStore.Add("IsIntrinsic", value);
                }
            }
        }


        /// <summary>
        /// Equals compares EgdPage ignoring case, so pages differing only in letter case count as
        /// equal. Copy compares with ordinal != and so still copies the other casing over.
        /// </summary>
        public string EgdPage {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("EgdPage", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("EgdPage")) {
                    m_PropertyStore.Remove("EgdPage");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("EgdPage", value);
                }
            }
        }


        /// <summary>
        /// Null or empty clears the entry, and the getter returns string.Empty when nothing is
        /// stored.
        /// </summary>
        public string Alias {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("Alias", out obj)) {
                    return (string)obj;
                }
                else {
                    return string.Empty;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("Alias")) {
                    m_PropertyStore.Remove("Alias");
                }
                if (!string.IsNullOrEmpty(value)) {
                    m_PropertyStore.Add("Alias", value);
                }
            }
        }


        /// <summary>
        /// Unlike the other flags the getter reads the stored boolean, but the setter only ever
        /// stores true, so the result is the same as a presence test.
        /// </summary>
        public bool Scanable {
            get {
                object obj;
                if (m_PropertyStore.TryGetValue("Scanable", out obj)) {
                    return (bool)obj;
                }
                else {
                    return false;
                }
            }
            set {
                if (m_PropertyStore.ContainsKey("Scanable")) {
                    m_PropertyStore.Remove("Scanable");
                }
                if (value == true) {
                    m_PropertyStore.Add("Scanable", value);
                }
            }
        }
        #endregion

        #region Alarm Condition Variable Support
        /// <summary>
        /// Null until AddAlarmCondition or ImportXml adds the first entry; Equals treats a null
        /// list and an empty list as different.
        /// </summary>
        private List<BrabeLorSymAlarmConditionInfo> _SymInfoAlarmConditions;
        /// <summary>
        /// Exposes the list itself, so it is null while no condition has been added, and callers
        /// that enumerate it must check for null.
        /// </summary>
        public List<BrabeLorSymAlarmConditionInfo> SymInfoAlarmConditions { get { return _SymInfoAlarmConditions; } }

        /// <summary>
        /// Creates the list on first use, wraps alarmCondition in a new
        /// BrabeLorSymAlarmConditionInfo, appends it and returns the wrapper. Calling it twice with
        /// the same condition adds two separate entries.
        /// </summary>
        public BrabeLorSymAlarmConditionInfo AddAlarmCondition(IAlarmCondition alarmCondition)
        {
            if(this._SymInfoAlarmConditions == null)
            {
                _SymInfoAlarmConditions = new List<BrabeLorSymAlarmConditionInfo>();
            }
            BrabeLorSymAlarmConditionInfo  newAlarmCondition = new BrabeLorSymAlarmConditionInfo(alarmCondition);
            _SymInfoAlarmConditions.Add(newAlarmCondition);
            return newAlarmCondition;
        }        
        #endregion

   
        /// <summary>
        /// Brings this instance in line with other, property by property, through the setters, so
        /// the default-is-unset rules still hold afterwards. Each value is assigned only when it
        /// differs from the current one. For the ID arrays, differing is judged by ArrayEquals,
        /// which ignores order. other must not be null, since its members are read directly.
        /// </summary>
        public void Copy(BrabeLorSymInfo other) {


            // Both alarm identifiers are copied, so IsAlarm and AlarmIDObj give the same results
            // as on other afterwards.
            if (FFAlarmID != other.FFAlarmID) {
                FFAlarmID = other.FFAlarmID;
            }

            if (AlarmID != other.AlarmID) {
                AlarmID = other.AlarmID;
            }

            if (AlarmClass != other.AlarmClass) {
                AlarmClass = other.AlarmClass;
            }

            if (FFEventID != other.FFEventID) {
                FFEventID = other.FFEventID;
            }

            if (EventID != other.EventID) {
                EventID = other.EventID;
            }

            if (HoldID != other.HoldID) {
                HoldID = other.HoldID;
            }

            if (SoeID != other.SoeID) {
                SoeID = other.SoeID;
            }

            if (SoeDescription != other.SoeDescription) {
                SoeDescription = other.SoeDescription;
            }

            if (ControlConstant != other.ControlConstant) {
                ControlConstant = other.ControlConstant;
            }

            if (Deadband != other.Deadband) {
                Deadband = other.Deadband;
            }

            if (LongTermDeadbandDefinition != other.LongTermDeadbandDefinition) {
                LongTermDeadbandDefinition = other.LongTermDeadbandDefinition;
            }

            if (ShortTermDeadband != other.ShortTermDeadband) {
                ShortTermDeadband = other.ShortTermDeadband;
            }

            if (ShortTermDeadbandDefinition != other.ShortTermDeadbandDefinition) {
                ShortTermDeadbandDefinition = other.ShortTermDeadbandDefinition;
            }

            if (InitialValue != other.InitialValue) {
                InitialValue = other.InitialValue;
            }

            if (Writable != other.Writable) {
                Writable = other.Writable;
            }

            if (AlarmOnZero != other.AlarmOnZero) {
                AlarmOnZero = other.AlarmOnZero;
            }

            if (DspScaleMultiplier != other.DspScaleMultiplier) {
                DspScaleMultiplier = other.DspScaleMultiplier;
            }

            if (DspScaleOffset != other.DspScaleOffset) {
                DspScaleOffset = other.DspScaleOffset;
            }

            if (DspUsage != other.DspUsage) {
                DspUsage = other.DspUsage;
            }

            if (InitialHealthValue != other.InitialHealthValue) {
                InitialHealthValue = other.InitialHealthValue;
            }

            if (DescriptionAlt != other.DescriptionAlt) {
                DescriptionAlt = other.DescriptionAlt;
            }

            if (HmiResource != other.HmiResource) {
                HmiResource = other.HmiResource;
            }

            if (IsVirtualHmiPoint != other.IsVirtualHmiPoint) {
                IsVirtualHmiPoint = other.IsVirtualHmiPoint;
            }

            if (Scope != other.Scope) {
                Scope = other.Scope;
            }

            if (PlantArea != other.PlantArea) {
                PlantArea = other.PlantArea;
            }

            if (IsIntrinsic != other.IsIntrinsic) {
                IsIntrinsic = other.IsIntrinsic;
            }

            if (NormalSeverity != other.NormalSeverity) {
                NormalSeverity = other.NormalSeverity;
            }

            if (ActiveSeverity != other.ActiveSeverity) {
                ActiveSeverity = other.ActiveSeverity;
            }

            if (EgdPage != other.EgdPage) {
                EgdPage = other.EgdPage;
            }

            if (Alias != other.Alias) {
                Alias = other.Alias;
            }

            if (AutoReset != other.AutoReset) {
                AutoReset = other.AutoReset;
            }

            if (AlarmShelving != other.AlarmShelving) {
                AlarmShelving = other.AlarmShelving;
            }

            if (AlarmShelvingMaxDuration != other.AlarmShelvingMaxDuration) {
                AlarmShelvingMaxDuration = other.AlarmShelvingMaxDuration;
            }

            // ArrayEquals counts arrays of equal length and equal value sets as the same, so [2,1]
            // is not replaced by [1,2] and the current order is kept.
            if (!ArrayEquals(ParentAlarmIDs, other.ParentAlarmIDs)) {
                ParentAlarmIDs = other.ParentAlarmIDs;
            }

            if (!ArrayEquals(ChildAlarmIDs, other.ChildAlarmIDs)) {
                ChildAlarmIDs = other.ChildAlarmIDs;
            }
            // The name strings are assigned without a comparison; the setters drop null or empty,
            // so an unset source clears these properties here.
            ParentAlarmNames = other.ParentAlarmNames;
            ChildAlarmNames = other.ChildAlarmNames;
        }
        #region Custom Column Support Functions
        /// <summary>
        /// Resolves the display precision. The symbol's own Precision wins when it is 0 or more.
        /// Otherwise the format specification named by the symbol, resolved for
        /// altMeasurementSystem, supplies it if it has one. -1 means no precision was found,
        /// including when sym is null. Example: sym.Precision -1 with a resolved spec of precision
        /// 2 gives 2.
        /// </summary>
        public int GetPrecision(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, string altMeasurementSystem) {
            if (sym != null) {
                // 0 is a valid precision, so only negative symbol values fall through to the
                // format specification.
                if (sym.Precision >= 0) {
                    return sym.Precision;
                }
                else if (fSpecList != null) {
                    IFormatSpecification fSpec = GetFormatSpecification(sym.FormatSpecification, altMeasurementSystem, fSpecList);
                    if (fSpec != null && fSpec.HasPrecision) {
                        return fSpec.Precision;
                    }
                }
            }
            return -1;
        }

        //Re-Written to support a default measurement system 
        IFormatSpecification GetFormatSpecification(string specName, string altMeasSys, IFormatSpecificationSetList list) {
            // Resolves a named specification for a measurement system. The spec is returned
            // directly when its system matches altMeasSys ignoring case, or when altMeasSys is
            // empty. Otherwise, if the spec belongs to a set, the set's entry for altMeasSys is
            // returned, falling back to the set's entry for the spec's own system. A missing spec,
            // or a non-matching spec outside any set, gives null.
            IFormatSpecification fSpec = list.GetFormatSpecification(specName);

            if (fSpec != null) {
                //If its not default or the matches then return that format spec
                if (string.Compare(fSpec.MeasurementSystem, altMeasSys, true) == 0 || altMeasSys == string.Empty) {
                    return fSpec;
                }
                // Only specs that belong to a set can be swapped for another measurement system;
                // the set is then fetched from the list by the spec's set name.
                if (fSpec.FormatSpecificationSet != null) {
                    IFormatSpecificationSet set = list[fSpec.FormatSpecificationSetName];
                    if (set != null) {
                        if (set[altMeasSys] != null) {
                            return set[altMeasSys];
                        }
                        else {
                            //if its not the altmeasurementsystem that was passed in then it will return the measurement system of the HMI Point. (Eng or Met)
                            return set[fSpec.MeasurementSystem];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Overload using an empty measurement system, which makes GetFormatSpecification return
        /// the named spec as it is.
        /// </summary>
        public int GetPrecision(IEgdSymbol sym, IFormatSpecificationSetList fSpecList) {
            return GetPrecision(sym, fSpecList, string.Empty);
        }

        /// <summary>
        /// Units come from the symbol when its Units string is non-empty, otherwise from the
        /// resolved format spec's UnitsDisplayString. An empty string means no units were found,
        /// including when sym is null.
        /// </summary>
        public string GetUnits(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, string altMeasurementSystem) {
            if (sym != null) {
                if (sym.Units != null && sym.Units.Length > 0) {
                    return sym.Units;
                }
                else if (fSpecList != null) {
                    IFormatSpecification fSpec = GetFormatSpecification(sym.FormatSpecification, altMeasurementSystem, fSpecList);
                    if (fSpec != null && fSpec.UnitsDisplayString != null && fSpec.UnitsDisplayString.Length > 0) {
                        return fSpec.UnitsDisplayString;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Overload using an empty measurement system, so the named spec supplies the units
        /// unchanged.
        /// </summary>
        public string GetUnits(IEgdSymbol sym, IFormatSpecificationSetList fSpecList) {
            return GetUnits(sym, fSpecList, string.Empty);
        }

        /// <summary>
        /// Starts from the identity conversion, gain 1 and offset 0. It keeps that when there is no
        /// list, when the named base spec or the spec resolved for altMeasurementSystem is missing,
        /// or when the list reports no conversion. Otherwise gain and offset are whatever the list
        /// produced for that pair. sym is read without a null check, so callers must pass one; the
        /// display-limit methods do.
        /// </summary>
        public void GetConversionFactors(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, string altMeasurementSystem,  out double gain, out double offset) {
            gain = 1.0;
            offset = 0.0;

            if(fSpecList == null) {
              return;
            }
            // The base spec is looked up by name without resolution, while altFormat is the one
            // chosen for altMeasurementSystem; both go to the list together.
            IFormatSpecification baseFormat = fSpecList.GetFormatSpecification(sym.FormatSpecification);
            IFormatSpecification altFormat =  GetFormatSpecification(sym.FormatSpecification, altMeasurementSystem,fSpecList);

            //This is to handle Def.fspec's that have no Eng Units
            if (baseFormat != null && altFormat != null && !fSpecList.GetConversionFactors(baseFormat, altFormat, out gain, out offset)) {
                // The failed call may already have written its out values, so the identity
                // conversion is restored explicitly.
                gain = 1.0;
                offset = 0.0;
            }
            return;
        }

        /// <summary>
        /// Returns the lower display limit. A limit set on the symbol is converted to the requested
        /// system. Without one, the resolved spec's DisplayLow, then its EngineeringMin, is
        /// returned without conversion. NaN means no limit was found, including when sym is null.
        /// </summary>
        public double GetDisplayLow(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, string altMeasurementSystem) {
            if (sym != null) {
                if (sym.HasDisplayLow) {
                    double gain = 1.0;
                    double offset = 0.0;

                    // Conversion needs both a format spec name on the symbol and a target system;
                    // with either empty the symbol's limit is returned unchanged, e.g. DisplayLow
                    // 10 stays 10.
                    if (!string.IsNullOrEmpty(sym.FormatSpecification) && !string.IsNullOrEmpty(altMeasurementSystem)) {
                        GetConversionFactors(sym, fSpecList, altMeasurementSystem, out gain, out offset);                       
                    }
                    // Linear conversion: DisplayLow 10 with gain 2 and offset 5 gives 10 × 2 + 5 =
                    // 25.
                    return (sym.DisplayLow * gain) + offset;
                }
                else if (fSpecList != null) {
                    IFormatSpecification fSpec = GetFormatSpecification(
                                                     sym.FormatSpecification, 
                                                     altMeasurementSystem,    
                                                     fSpecList);

                    if (fSpec != null) {
                        // The spec's display limit is preferred over its engineering minimum when
                        // both exist.
                        if (fSpec.HasDisplayLow) {
                            return fSpec.DisplayLow;
                        }
                        else if (fSpec.HasEngineeringMin) {
                            return fSpec.EngineeringMin;
                        }
                    }
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Overload using an empty measurement system, so a symbol limit is returned unconverted.
        /// </summary>
        public double GetDisplayLow(IEgdSymbol sym, IFormatSpecificationSetList fSpecList) {
            return GetDisplayLow(sym, fSpecList, string.Empty);
        }

        /// <summary>
        /// Mirror of GetDisplayLow for the upper limit. A symbol limit gets the same gain and
        /// offset conversion. Otherwise the resolved spec's DisplayHigh, then EngineeringMax, is
        /// used, and NaN is returned when none is found.
        /// </summary>
        public double GetDisplayHigh(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, string altMeasurementSystem) {
            if (sym != null) {
                if (sym.HasDisplayHigh) {
                    double gain = 1.0;
                    double offset = 0.0;

                    if (!string.IsNullOrEmpty(sym.FormatSpecification) && !string.IsNullOrEmpty(altMeasurementSystem)) {
                        GetConversionFactors(sym, fSpecList, altMeasurementSystem, out gain, out offset);
                    }
                    // Example: DisplayHigh 100 with gain 2 and offset 5 gives 205.
                    return (sym.DisplayHigh * gain) + offset;
                }
                else if (fSpecList != null) {
                    IFormatSpecification fSpec = GetFormatSpecification(
                                                     sym.FormatSpecification, 
                                                     altMeasurementSystem, 
                                                     fSpecList);

                    if (fSpec != null) {
                        if (fSpec.HasDisplayHigh) {
                            return fSpec.DisplayHigh;
                        }
                        else if (fSpec.HasEngineeringMax) {
                            return fSpec.EngineeringMax;
                        }
                    }
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Overload using an empty measurement system, so a symbol limit is returned unconverted.
        /// </summary>
        public double GetDisplayHigh(IEgdSymbol sym, IFormatSpecificationSetList fSpecList) {
            return GetDisplayHigh(sym, fSpecList, string.Empty);
        }

        /// <summary>
        /// Clears the stored error, then returns the span between the two display limits as an
        /// absolute value. Limits in either order work: low 0 with high 250 gives 250, as do low
        /// 250 with high 0. When either limit is NaN the result is NaN, and the error text records
        /// which limit was missing.
        /// </summary>
        public double GetDisplayRange(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, string altMeasurementSystem) {
            m_DeadbandCalcError = string.Empty;

            double low  = GetDisplayLow(sym, fSpecList, altMeasurementSystem);
            double high = GetDisplayHigh(sym, fSpecList,altMeasurementSystem);
            if (!double.IsNaN(low) && !double.IsNaN(high)) {
                return (Math.Abs(low - high));
            }

            // The case where both are missing is tested first so it gets its own message rather
            // than the one for a missing low limit.
            if (double.IsNaN(low) && double.IsNaN(high)) {
                m_DeadbandCalcError = EgdCoeConfigResources.CalcDeadbandNoDisplayorLowHigh;
            }
            else if (double.IsNaN(low)) {
                m_DeadbandCalcError = EgdCoeConfigResources.CalcDeadbandNoDisplayLow;
            }
            else if (double.IsNaN(high)) {
                m_DeadbandCalcError = EgdCoeConfigResources.CalcDeadbandNoDisplayHigh; 
            }            
            return double.NaN;
        }

        /// <summary>
        /// Overload using an empty measurement system.
        /// </summary>
        public double GetDisplayRange(IEgdSymbol sym, IFormatSpecificationSetList fSpecList) {
            return GetDisplayRange(sym, fSpecList, string.Empty);
        }

        // Calculate the Deadband as Percent of PV range
        public double CalcDeadbandAsPercentOfRange(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, 
                                                   double pctVal, string altMeasurementSystem) {
            // Percentages outside 0 to 100 inclusive are rejected with a formatted message and NaN
            // before any range lookup. The error field is therefore set, not cleared, on this
            // path.
            if (pctVal < 0 || pctVal > 100) {
               
                m_DeadbandCalcError = string.Format(EgdCoeConfigResources.CalcDeadbandPercentOutOfRange, pctVal);
                return double.NaN;
            }

            double range, deadband;
            deadband = double.NaN;
            // GetDisplayRange resets the error text and sets it again if the range cannot be
            // determined, leaving deadband at NaN.
            range = GetDisplayRange(sym, fSpecList, altMeasurementSystem);
            if (!double.IsNaN(range)) {
                // Example: range 250 with pctVal 4 gives 250 × 0.04 = 10.
                deadband = range * (pctVal / 100);
            }
            return deadband;
        }

        /// <summary>
        /// Overload using an empty measurement system.
        /// </summary>
        public double CalcDeadbandAsPercentOfRange(IEgdSymbol sym, IFormatSpecificationSetList fSpecList, double pctVal) {
            return CalcDeadbandAsPercentOfRange(sym, fSpecList, pctVal, string.Empty);
        }

        // Return the error message that was generated due to a problem with the calculation of Deadband
        public string DeadbandCalcErrMsg {
            // Null until a deadband calculation first runs; it is empty after a successful range
            // lookup and holds a message after a failure.
            get { return m_DeadbandCalcError; }
        }
        #endregion


        #region IXmlAble Members

        /// <summary>
        /// Element name that ImportXml requires on the reader and that the static constructor
        /// registers.
        /// </summary>
        public const string XmlElementName = "BrabeLorSymInfo";

        /// <summary>
        /// Runs once before the type is first used and registers the class with XmlReflectionUty
        /// under XmlElementName.
        /// </summary>
        static BrabeLorSymInfo() {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(BrabeLorSymInfo), XmlElementName);
        }


        /// <summary>
        /// Parses a comma-separated list of IDs in the form ExportXml writes. Empty pieces are
        /// dropped by the split, pieces that do not parse as int are skipped, and only IDs above 0
        /// are kept, in order and with duplicates. Example: "3,,x,-2,0,7" gives [3, 7]. Null, empty
        /// or wholly unusable input gives null, which the ID array setters treat as clearing.
        /// </summary>
        int [] ConvertCommaDelimitedStringToArray(string idstr) {

            int[] idlist = null;

            if (string.IsNullOrEmpty(idstr)) {
                return idlist;
            }

            List<int> ids = new List<int>();

            var strarrary = idstr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            idlist = new int[strarrary.Length];
            int val;
            for (int i = 0; i < strarrary.Length; i++) {
                if (int.TryParse(strarrary[i], out val) && val > 0) {
                    ids.Add(val);
                }
            }

            // A list with no valid ID becomes null rather than an empty array, matching what the
            // ID getters report when unset.
            if (ids.Count > 0) {
                idlist = ids.ToArray();
            }
            else {
                idlist = null;
            }

            return idlist;
        }


        /// <summary>
        /// Reads only when the reader is on a BrabeLorSymInfo element; otherwise nothing changes
        /// and this instance is returned. Each attribute found goes through its setter, so imported
        /// default values are dropped from the store. Properties whose attribute is absent keep
        /// their current values rather than being reset. Child SymAlarmConditionInfo elements are
        /// appended to any existing condition list.
        /// </summary>
        public object ImportXml(IXmlTextReaderEx reader) {

           
            if (reader.Name == XmlElementName) {

                // Read as a 64-bit unsigned value, matching the ulong that FFAlarmID stores.
                if (reader.HasAttribute("FFAlarmID")) {
                    this.FFAlarmID = reader.AttrToUInt64();
                }
                if (reader.HasAttribute("AlarmID")) {
                    this.AlarmID = reader.AttrToInt32();
                }
                if (reader.HasAttribute("HoldID")) {
                    this.HoldID = reader.AttrToInt32();
                }
                if (reader.HasAttribute("FFEventID")) {
                    this.FFEventID = reader.AttrToUInt64();
                }
                if (reader.HasAttribute("EventID")) {
                    this.EventID = reader.AttrToInt32();
                }
                if (reader.HasAttribute("SoeID")) {
                    this.SoeID = reader.AttrToInt32();
                }
                if (reader.HasAttribute("AlarmClass")) {
                    this.AlarmClass = reader.AttrToString();
                }
                if (reader.HasAttribute("SoeDescription")) {
                    this.SoeDescription = reader.AttrToString();
                }
                if (reader.HasAttribute("ControlConstant")) {
                    // A null result from AttrToObj leaves the current ControlConstant unchanged.
                    object obj = reader.AttrToObj(typeof(ControlConstant));
                    if (obj != null) {
                        this.ControlConstant = (ControlConstant)obj;
                    }
                }
                if (reader.HasAttribute("Deadband")) {
                    this.Deadband = reader.AttrToDouble();
                }
                if (reader.HasAttribute("ShortTermDeadband")) {
                    this.ShortTermDeadband = reader.AttrToDouble();
                }
                if (reader.HasAttribute("InitialValue")) {
                    this.InitialValue = reader.AttrToString();
                }
                if (reader.HasAttribute("Writable")) {
                    this.Writable = reader.AttrToBoolean();
                }
                if (reader.HasAttribute("InitialHealthValue")) {
                    this.InitialHealthValue = reader.AttrToBoolean();
                }
                if (reader.HasAttribute("AlarmOnZero")) {
                    this.AlarmOnZero = reader.AttrToBoolean();
                }
                if (reader.HasAttribute("DspScaleMultiplier")) {
                    this.DspScaleMultiplier = reader.AttrToDouble();
                }
                if (reader.HasAttribute("DspScaleOffset")) {
                    this.DspScaleOffset = reader.AttrToDouble();
                }
                if (reader.HasAttribute("DspUsage")) {
                    this.DspUsage = reader.AttrToUInt32();
                }
                // The short names DescAlt, HmiRes and IsVirt used here must match those ExportXml
                // writes.
                if (reader.HasAttribute("DescAlt")) {
                    this.DescriptionAlt = reader.AttrToString();
                }
                if (reader.HasAttribute("HmiRes")) {
                    this.HmiResource = reader.AttrToString();
                }
                if (reader.HasAttribute("IsVirt")) {
                    this.IsVirtualHmiPoint = reader.AttrToBoolean();
                }
                if (reader.HasAttribute("ShortTermDeadbandDefinition")) {
                    object obj = reader.AttrToObj(typeof(DeadbandDefinition));
                    if (obj != null) {
                        this.ShortTermDeadbandDefinition = (DeadbandDefinition)obj;
                    }
                }
                if (reader.HasAttribute("LongTermDeadbandDefinition")) {
                    object obj = reader.AttrToObj(typeof(DeadbandDefinition));
                    if (obj != null) {
                        this.LongTermDeadbandDefinition = (DeadbandDefinition)obj;
                    }
                }
                if (reader.HasAttribute("Scope")) {
                    object obj = reader.AttrToObj(typeof(Scope));
                    if (obj != null) {
                        this.Scope = (Scope)obj;
                    }
                }
                if (reader.HasAttribute("PlantArea")) {
                    this.PlantArea = reader.AttrToString();
                }
                if (reader.HasAttribute("IsIntrinsic")) {
                    this.IsIntrinsic = reader.AttrToBoolean();
                }
                if (reader.HasAttribute("NormalSeverity")) {
                    // The severities and AlarmShelvingMaxDuration are read as 16-bit unsigned
                    // values and widened to uint when passed to the setters.
                    this.NormalSeverity = reader.AttrToUInt16();
                }
                if (reader.HasAttribute("ActiveSeverity")) {
                    this.ActiveSeverity = reader.AttrToUInt16();
                }
                if (reader.HasAttribute("EgdPage")) {
                    this.EgdPage = reader.AttrToString();
                }
                if (reader.HasAttribute("Alias")) {
                    this.Alias = reader.AttrToString();
                }
                if (reader.HasAttribute("AutoReset")) {
                    AutoReset = (AutoReset)reader.AttrToObj(typeof(AutoReset));
                }
                if (reader.HasAttribute("AlarmShelving")) {
                    AlarmShelving = (AlarmShelving)reader.AttrToObj(typeof(AlarmShelving));
                }
                if (reader.HasAttribute("AlarmShelvingMaxDuration")) {
                    this.AlarmShelvingMaxDuration = reader.AttrToUInt16();
                }
                // Each ID list arrives as one comma-separated attribute; a list with no positive
                // ID clears the property through the setter.
                if (reader.HasAttribute("ParentAlarmIDs")) {
                    var strlist = reader.AttrToString("ParentAlarmIDs");
                    this.ParentAlarmIDs = ConvertCommaDelimitedStringToArray(strlist);
                }
                if (reader.HasAttribute("ChildAlarmIDs")) {
                    var strlist = reader.AttrToString("ChildAlarmIDs");
                    this.ChildAlarmIDs = ConvertCommaDelimitedStringToArray(strlist);
                }
                if (reader.HasAttribute("ParentAlarmNames")) {
                    this.ParentAlarmNames = reader.AttrToString("ParentAlarmNames");
                }
                if (reader.HasAttribute("ChildAlarmNames")) {
                    this.ChildAlarmNames = reader.AttrToString("ChildAlarmNames");
                }
                if (reader.HasAttribute("Scanable")) {
                    this.Scanable = reader.AttrToBoolean();
                }
                string elementName;
                // Walks the child elements; only those named SymAlarmConditionInfo, the name
                // ExportXml uses, are imported, and any others are passed over.
                for (elementName = reader.FirstChild(); elementName != null; elementName = reader.NextChild()) {
                    if (reader.Name == "SymAlarmConditionInfo") {
                        BrabeLorSymAlarmConditionInfo symInfoAlarmCondition = new BrabeLorSymAlarmConditionInfo();                        
                        // Each new condition reads itself from the reader before it is added; the
                        // list is created with the first one.
                        reader.Import(symInfoAlarmCondition);
                        if(this._SymInfoAlarmConditions == null)
                        {
                            _SymInfoAlarmConditions = new List<BrabeLorSymAlarmConditionInfo>();
                        }
                        _SymInfoAlarmConditions.Add(symInfoAlarmCondition);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Writes one attribute per key present in the store, so only non-default values appear and
        /// a later ImportXml rebuilds the same store. Attributes are all written before the child
        /// alarm condition elements, since an XML writer needs attributes ahead of child content.
        /// </summary>
        public void ExportXml(IXmlTextWriterEx writer) {

            object obj;

            // Each cast matches the type the corresponding setter stores under that key.
            if (m_PropertyStore.TryGetValue("FFAlarmID", out obj)) {
                writer.WriteAttr("FFAlarmID", (ulong)obj);
            }

            object obj2;
            if (m_PropertyStore.TryGetValue("AlarmID", out obj2)) {
                writer.WriteAttr("AlarmID", (int)obj2);
            }

            object obj3;
            if (m_PropertyStore.TryGetValue("FFEventID", out obj3)) {
                writer.WriteAttr("FFEventID", (ulong)obj3);
            }

            object obj4;
            if (m_PropertyStore.TryGetValue("EventID", out obj4)) {
                writer.WriteAttr("EventID", (int)obj4);
            }

            object obj5;
            if (m_PropertyStore.TryGetValue("HoldID", out obj5)) {
                writer.WriteAttr("HoldID", (int)obj5);
            }

            object obj6;
            if (m_PropertyStore.TryGetValue("SoeID", out obj6)) {
                writer.WriteAttr("SoeID", (int)obj6);
                // SoeDescription is written through its getter only when a SoeID is stored. A
                // description without an ID is therefore left out, and a missing description
                // beside an ID is written as an empty string.
                writer.WriteAttr("SoeDescription", this.SoeDescription);
            }

            object obj7;
            if (m_PropertyStore.TryGetValue("AlarmClass", out obj7)) {
                writer.WriteAttr("AlarmClass", (string)obj7);
            }

            object obj8;
            if (m_PropertyStore.TryGetValue("ControlConstant", out obj8)) {
                writer.WriteAttr("ControlConstant", (ControlConstant)obj8);
            }

            object obj9;
            if (m_PropertyStore.TryGetValue("Deadband", out obj9)) {
                writer.WriteAttr("Deadband", (double)obj9);
            }

            object obj10;
            if (m_PropertyStore.TryGetValue("ShortTermDeadband", out obj10)) {
                writer.WriteAttr("ShortTermDeadband", (double)obj10);
            }

            object InitialValue;
            if (m_PropertyStore.TryGetValue("InitialValue", out InitialValue)) {
                writer.WriteAttr("InitialValue", (string)InitialValue);
            }

            if (m_PropertyStore.ContainsKey("Writable")) {
                // Flags where presence means true are written as a literal true; false flags are
                // omitted entirely.
                writer.WriteAttr("Writable", true);
            }

            if (m_PropertyStore.ContainsKey("InitialHealthValue")) {
                writer.WriteAttr("InitialHealthValue", true);
            }

            if (m_PropertyStore.ContainsKey("AlarmOnZero")) {
                writer.WriteAttr("AlarmOnZero", true);
            }

            object obj11;
            if (m_PropertyStore.TryGetValue("DspScaleMultiplier", out obj11)) {
                writer.WriteAttr("DspScaleMultiplier", (double)obj11);
            }

            object DspScaleOffset;
            if (m_PropertyStore.TryGetValue("DspScaleOffset", out DspScaleOffset)) {
                writer.WriteAttr("DspScaleOffset", (double)DspScaleOffset);
            }

            object obj12;
            if (m_PropertyStore.TryGetValue("DspUsage", out obj12)) {
                writer.WriteAttr("DspUsage", (uint)obj12);
            }

            object obj13;
            if (m_PropertyStore.TryGetValue("DescriptionAlt", out obj13)) {
                // Written under the short name DescAlt that ImportXml reads.
                writer.WriteAttr("DescAlt", (string)obj13);
            }

            object obj14;
            if (m_PropertyStore.TryGetValue("HmiResource", out obj14)) {
                writer.WriteAttr("HmiRes", (string)obj14);
            }

            if (m_PropertyStore.ContainsKey("IsVirtualHmiPoint")) {
                writer.WriteAttr("IsVirt", true);
            }

            object obj17;
            if (m_PropertyStore.TryGetValue("ShortTermDeadbandDefinition", out obj17)) {
                writer.WriteAttr("ShortTermDeadbandDefinition", (DeadbandDefinition)obj17);
            }

            object obj18;
            if (m_PropertyStore.TryGetValue("LongTermDeadbandDefinition", out obj18)) {
                writer.WriteAttr("LongTermDeadbandDefinition", (DeadbandDefinition)obj18);
            }

            object obj19;
            if (m_PropertyStore.TryGetValue("Scope", out obj19)) {
                writer.WriteAttr("Scope", (Scope)obj19);
            }

            object obj20;
            if (m_PropertyStore.TryGetValue("PlantArea", out obj20)) {
                writer.WriteAttr("PlantArea", (string)obj20);
            }

            if (m_PropertyStore.ContainsKey("IsIntrinsic")) {
                writer.WriteAttr("IsIntrinsic", true);
            }

            object obj23;
            if (m_PropertyStore.TryGetValue("NormalSeverity", out obj23)) {
                writer.WriteAttr("NormalSeverity", (uint)obj23);
            }

            object obj24;
            if (m_PropertyStore.TryGetValue("ActiveSeverity", out obj24)) {
                writer.WriteAttr("ActiveSeverity", (uint)obj24);
            }

            object obj30;
            if (m_PropertyStore.TryGetValue("EgdPage", out obj30)) {
                writer.WriteAttr("EgdPage", (string)obj30);
            }

            object obj31;
            if (m_PropertyStore.TryGetValue("Alias", out obj31)) {
                writer.WriteAttr("Alias", (string)obj31);
            }

            object obj32;
            if (m_PropertyStore.TryGetValue("AutoReset", out obj32)) {
                writer.WriteAttr("AutoReset", (AutoReset)obj32);
            }

            object obj33;
            if (m_PropertyStore.TryGetValue("AlarmShelving", out obj33)) {
                writer.WriteAttr("AlarmShelving", (AlarmShelving)obj33);
            }

            object obj34;
            if (m_PropertyStore.TryGetValue("AlarmShelvingMaxDuration", out obj34)) {
                writer.WriteAttr("AlarmShelvingMaxDuration", (uint)obj34);
            }

            object pAlarmIDs;
            if (m_PropertyStore.TryGetValue("ParentAlarmIDs", out pAlarmIDs)) {
                var lst = (int[])pAlarmIDs;
                List<int> strlist =new List<int>(lst);
                // IDs are joined with commas, e.g. [3, 7] becomes "3,7", the form
                // ConvertCommaDelimitedStringToArray parses back.
                writer.WriteAttributeString("ParentAlarmIDs", string.Join(",", strlist.ToArray()));
            }

            object cAlarmIDs;
            if (m_PropertyStore.TryGetValue("ChildAlarmIDs", out cAlarmIDs)) {
                int[] cIds = (int[])cAlarmIDs;
                List<int> clist = (new List<int>(cIds));
                writer.WriteAttributeString("ChildAlarmIDs", string.Join(",", clist.ToArray()));
            }

            object parentAlarmNames;
            if (m_PropertyStore.TryGetValue("ParentAlarmNames", out parentAlarmNames)) {
                var parentList = (string)parentAlarmNames;
                writer.WriteAttributeString("ParentAlarmNames", parentList);
            }


            string childAlarmNames;
            // The lookup reuses the parentAlarmNames variable as its out slot; the value read here
            // is the child names string.
            if (m_PropertyStore.TryGetValue("ChildAlarmNames", out parentAlarmNames)) {
                childAlarmNames = (string)parentAlarmNames;
                writer.WriteAttributeString("ChildAlarmNames", childAlarmNames);
            }

            object obj35;
            if (m_PropertyStore.TryGetValue("Scanable", out obj35)) {
                writer.WriteAttr("Scanable", (bool)obj35);
            }

           
            if (_SymInfoAlarmConditions != null) {
                foreach (var alarm in _SymInfoAlarmConditions) {
                    // Each condition is written as a SymAlarmConditionInfo child, the element name
                    // ImportXml looks for, in list order.
                    writer.Export(alarm, "SymAlarmConditionInfo");
                }
            }
        }

        /// <summary>
        /// Compares two ID arrays as sets of equal length, for Copy and Equals. Both null is equal,
        /// one null is not, and differing lengths are not. Otherwise order and repeats are ignored:
        /// [1,1,2] and [1,2,2] both have length 3 and the set {1,2}, so they count as equal.
        /// </summary>
        static bool ArrayEquals(int[] x, int[] y) {

            if (x == null && y == null) {
                return true;
            }
            if (x == null || y == null) {
                return false;
            }
            if (x.Length != y.Length) {
                return false;
            }
            var result = new SortedSet<int>(x);
            var prev = new SortedSet<int>(y);
            return result.SetEquals(prev);
        }

        /// <summary>
        /// Compares every property with other. EgdPage and the alarm name strings ignore case, and
        /// the ID arrays use ArrayEquals. Only when all match are the alarm condition lists
        /// compared. other must not be null. This overload takes BrabeLorSymInfo and does not
        /// override object.Equals.
        /// </summary>
        public bool Equals(BrabeLorSymInfo other) {
            if (this.ActiveSeverity.Equals(other.ActiveSeverity) &&
                this.AlarmClass == other.AlarmClass &&
                this.AlarmID.Equals(other.AlarmID) &&
                this.FFAlarmID == other.FFAlarmID &&
                this.AlarmOnZero == other.AlarmOnZero &&
                this.ControlConstant == other.ControlConstant &&
                this.Deadband.Equals(other.Deadband) &&
                this.DescriptionAlt == other.DescriptionAlt &&
                this.DspScaleMultiplier.Equals(other.DspScaleMultiplier) &&
                this.DspScaleOffset.Equals(other.DspScaleOffset) &&
                this.DspUsage.Equals(other.DspUsage) &&
                this.EventID == other.EventID &&
                this.FFEventID == other.FFEventID &&
                this.HmiResource == other.HmiResource &&
                this.HoldID.Equals(other.HoldID) &&
                this.InitialHealthValue == other.InitialHealthValue &&
                this.InitialValue == other.InitialValue &&
                this.IsIntrinsic == other.IsIntrinsic &&
                this.IsVirtualHmiPoint == other.IsVirtualHmiPoint &&
                this.LongTermDeadbandDefinition == other.LongTermDeadbandDefinition &&
                this.NormalSeverity == other.NormalSeverity &&
                this.PlantArea == other.PlantArea &&
                this.Scope == other.Scope &&
                this.ShortTermDeadband.Equals(other.ShortTermDeadband) &&
                this.ShortTermDeadbandDefinition == other.ShortTermDeadbandDefinition &&
                this.SoeDescription == other.SoeDescription &&
                this.SoeID.Equals(other.SoeID) &&
                this.Writable == other.Writable &&
                this.EgdPage.Equals(other.EgdPage, StringComparison.InvariantCultureIgnoreCase) &&
                this.Alias == other.Alias &&
                this.AutoReset == other.AutoReset &&
                this.AlarmShelving == other.AlarmShelving &&
                this.AlarmShelvingMaxDuration == other.AlarmShelvingMaxDuration &&
                ArrayEquals(this.ParentAlarmIDs, other.ParentAlarmIDs) &&
                ArrayEquals(this.ChildAlarmIDs, other.ChildAlarmIDs) &&
                String.Compare(ChildAlarmNames, other.ChildAlarmNames, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                String.Compare(ParentAlarmNames, other.ParentAlarmNames, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                this.Scanable == other.Scanable) {

                // Exactly one null list makes the instances unequal, so a null list and an empty
                // list are treated as different.
                if (_SymInfoAlarmConditions == null && other._SymInfoAlarmConditions != null || _SymInfoAlarmConditions != null && other._SymInfoAlarmConditions == null) {
                    return false;
                }
                if (_SymInfoAlarmConditions != null && other._SymInfoAlarmConditions != null) {
                    if (_SymInfoAlarmConditions.Count != other.SymInfoAlarmConditions.Count) {
                        return false;
                    }                    
                    // Position matters: the same conditions in a different order make the
                    // instances unequal.
                    for(int i = 0; i < _SymInfoAlarmConditions.Count;i++ )
                    {
                        if(!_SymInfoAlarmConditions[i].Equals(other.SymInfoAlarmConditions[i])){
                            return false;
                        }
                    }
                    
                }
                return true;
            }
            return false;
        }

        #endregion
        public const string XmlConfigExtensionCode = "SymbolInfo";

        #region Private Methods and Data      

        /// <summary>
        /// Single backing store for every property except the alarm condition list. Keys are the
        /// property names, with ParentAlarmNames and ChildAlarmNames going through their key
        /// fields. Values are boxed in the property's own type. A key is present only when its
        /// value differs from that property's default, and the getters and ExportXml rely on both
        /// rules.
        /// </summary>
        IDictionary<string, object> m_PropertyStore = new Dictionary<string, object>();
        
        /// <summary>
        /// Last deadband calculation error.
        /// </summary>
        string m_DeadbandCalcError;
        #endregion
    }
}
