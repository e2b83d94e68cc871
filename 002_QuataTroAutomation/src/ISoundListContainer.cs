/*
 * XML-serializable container of sound definitions keyed by string, with a factory, lookup by
 * index, reference names, and Open, Save and Clear.
 */
namespace QuataTro.Automation
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public interface ISoundListContainer : IXmlSerialize
    {
        IDictionary<string, ISoundDefinition> SoundList { get; }

        ISoundDefinition Create();

        void Save();

        void Open();

        void Clear();

        ISoundDefinition Find(int index);

        string[] SoundReferences { get; }
    }
}
