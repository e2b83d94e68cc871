/*
 * Implemented by any config object that may carry extension entries.
 */
namespace CalleRia.EgdConfig
{
    public interface IHasConfigExtensions
    {
        bool HasConfigExtensions { get; }

        IEgdConfigExtensionCollection ConfigExtensions { get; }
    }
}
