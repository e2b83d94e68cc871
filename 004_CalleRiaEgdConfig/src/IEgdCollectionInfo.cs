namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Interface wrapper for IEgdCollectionInfo objects.
    /// </summary>
    public interface IEgdCollectionInfo
    {
        /// <summary>Returns the name of the collection</summary>
        string Name { get; }
    }
}
