namespace CalleRia.EgdConfig
{
    using CalleRia.Utilities;

    /// <summary>
    /// Fixed properties that identify a repository and its EGD spec version.
    /// </summary>
    public interface IEgdRepositoryProperties
    {
        string IdentificationString { get; }

        string EgdSpecVersion { get; }

        string SystemName { get; }
    }
}
