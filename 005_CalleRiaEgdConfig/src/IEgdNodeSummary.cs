/*
 * One node in a configuration summary: name, producer id, collection and documents, with Has flags
 * for the optional parts.
 */
namespace CalleRia.EgdConfig
{

    public interface IEgdNodeSummary : IHasConfigExtensions
    {
        string Name { get; set; }

        bool HasName { get; }

        uint ProducerId { get; set; }

        string Collection { get; set; }
        bool HasCollection { get; }

        bool HasDocuments { get; }

        IEgdNodeDocumentSummaryCollection Documents { get; }
    }
}
