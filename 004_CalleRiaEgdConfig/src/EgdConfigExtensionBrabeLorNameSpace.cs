namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Configuration extension data specific to a Distributed Process Logic Configuration toolset
    /// </summary>
    public class EgdConfigExtensionBrabeLorNameSpace
    {
        public const string CompanyName = "http://intranet.example";
        /// <summary>
        /// The namespace is built from CompanyName, so changing CompanyName also changes this
        /// value.
        /// </summary>
        public const string NameSpace = CompanyName + "/WorkstationST";
        /// <summary>
        /// The prefix is defined separately from the namespace, so changing one does not change the
        /// other.
        /// </summary>
        public const string NameSpacePrefix = "WST";

        #region ----- construction ------
        #endregion
    }
}
