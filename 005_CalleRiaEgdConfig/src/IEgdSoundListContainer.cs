/*
 * Sound definitions keyed by name; the Create overload taking an ISoundListContainer builds the
 * list from that source.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections.Generic;

    using QuataTro.Automation;

    public interface IEgdSoundListContainer
    {
        IDictionary<string, IEgdSoundDefinition> SoundList { get; }

        /// <summary>
        /// Create an empty object
        /// </summary>
        /// <returns></returns>
        IEgdSoundDefinition Create();

        void Create(ISoundListContainer list);
    }
}
