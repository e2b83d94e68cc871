namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Interface wrapper for IEgdNetworkInfo objects.
    /// </summary>
    public interface IEgdNetworkInfo
    {
        /// <summary>Returns the name of the Network</summary>
        string Name { get; }
    }
}
