/*
 * Read-only identity of a repository: identification, spec version, system name.
 */
namespace CalleRia.EgdConfig
{

    public interface IEgdRepositoryProperties
    {
        string IdentificationString { get; }

        string EgdSpecVersion { get; }

        string SystemName { get; }
    }
}
