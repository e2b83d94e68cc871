namespace QuataTro.Automation
{
    /// <summary>
    /// Interface for module catalog info.
    /// </summary>
    public interface ICatalogInfo
    {
        /// <summary>
        /// Memo
        /// </summary>
        byte Revision { get; set; }

        /// <summary>
        /// Module name
        /// </summary>
        string CatalogNumber { get; set; }

        /// <summary>
        /// Memo
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Memo
        /// </summary>
        string OrderNumber { get; set; }

        /// <summary>
        /// Memo
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Memo
        /// </summary>
        string Spare { get; set; }

    }
}
