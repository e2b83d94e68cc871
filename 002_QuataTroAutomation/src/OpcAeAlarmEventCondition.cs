namespace QuataTro.Automation
{
    /// <summary>
    /// Active is zero and the rest count up implicitly, so inserting a member shifts every later
    /// value.
    /// </summary>
    public enum OpcAeAlarmEventCondition
    {
        Active = 0,

        Normal,

        Override,

        Ignore,

        HiHiHi,

        HiHi,

        Hi,

        Lo,

        LoLo,

        LoLoLo,

        Inhibit,

        Rate,

        Deviation,

        BadQuality,

        /// <summary>
        /// internal only state used for OPCAEServer to know when to
        /// also get the Alarm/operator interface messages for 
        /// an event. (used in OnPropertyChanging in Apal)
        /// </summary>
        Undefined
    }
}
