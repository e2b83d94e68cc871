/*
 * A GUI-side device that is both a standard EGD XML document and a UDP/IP node, and can be cloned.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdGuiDevice : IStandardEgdXmlDocument, IHasConfigExtensions, IEgdUdpIpNode
    {
        string Collection { get; set; }
        bool HasCollection { get; }

        string AppName { get; set; }

        uint ProducerId { get; set; }

        IEgdGuiDevice Clone();
    }
}
