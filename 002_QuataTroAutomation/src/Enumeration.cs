namespace QuataTro.Automation
{
    /// <summary>
    ///  Define the recorder time source enum
    /// </summary>
    public enum RecorderTimeStampSource
    {
        /// <summary>
        /// Egd
        /// </summary>
        Egd,

        /// <summary>
        /// Workstation
        /// </summary>
        Workstation
    }


    /// <summary>
    /// Sixteen colours with implicit values 0 to 15, so inserting or reordering members changes
    /// every stored number.
    /// </summary>
    public enum AlarmColor
    {
        Black,
        Red,
        Lime,
        Blue,
        Maroon,
        Green,
        Purple,
        White,
        Teal,
        Gray,
        Olive,
        Dark,
        Rose,
        Fuchsia,
        Aqua,
        Yellow

    }

    /// <summary>
    /// The type of the recorder collection type
    /// </summary>
    public enum RecorderTriggeredCollectionType
    {
       /// <summary>
       /// Continuous
       /// </summary>
       Continuous = 0,

       /// <summary>
       /// TriggeredLevel
       /// </summary>
       TriggeredLevel = 1,

       /// <summary>
       /// TriggeredEdge
       /// </summary>
       TriggeredEdge = 2
    }
}
