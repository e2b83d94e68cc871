namespace QuataTro.Automation
{
    /// <summary>
    /// Class to define Opc Item Properties in the Media Pipeline
    /// </summary>
    public struct OpcUaItemProperty
    {
        /// <summary>
        /// All three fields are strings, including the data type and the value.
        /// </summary>
        public string PropertyName;
        public string PropertyDataType;
        public string PropertyValue;
    }
}
