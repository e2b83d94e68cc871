/*
 * Summary of one config document on a node: its type, configuration and modified times, each
 * comparable with a client's copy.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdNodeDocumentSummary
    {
        EgdConfigDocType DocType { get; }
        IEgdTimeSpec CfgTime { get; set; }
        IEgdTimeSpec ModifiedTime { get; set; }

        bool DoesConfigTimeMatch(IEgdTimeSpec clientsConfigTime);
        bool DoesModifiedTimeMatch(IEgdTimeSpec clientsModTime);
    }
}
