/*
 * Holds sound definitions in a dictionary keyed by sound name and serializes them as
 * SoundDefinition elements inside a SoundDefinitions root. Content comes from XML import, from a
 * copy of an ISoundListContainer through Create, or from direct use of the exposed dictionary.
 * Create() only builds a definition and leaves inserting it to the caller.
 */
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Holds the list of sound definitions
    /// </summary>
    public class EgdSoundListContainer : EgdCoeExtesionableBase, IEgdSoundListContainer, IXmlSerialize
    {
        #region XML manifest constants description

        /// <summary>
        /// Defines the SoundDefinitions Section
        /// </summary>
        public const string XmlElementName = "SoundDefinitions";

        /// <summary>
        /// 
        /// </summary>
        public const string XmlConfigExtensionCode = "MasterSoundDefinitions";

        #endregion

        /// <summary>
        /// Constructor - default
        /// </summary>
        public EgdSoundListContainer()
        {
            // Each container gets a fresh empty dictionary, and the SoundList setter can swap in
            // another one later.
            m_SoundList = new Dictionary<string, IEgdSoundDefinition>();
        }

        private IDictionary<string, IEgdSoundDefinition> m_SoundList = null;

        /// <summary>
        /// 
        /// </summary>
        public IDictionary<string, IEgdSoundDefinition> SoundList
        {
            get
            {
                return m_SoundList;
            }
            set
            {
                m_SoundList = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IEgdSoundDefinition Create()
        {
            // The new definition is not added to the list; the caller must insert it under its
            // name.
            EgdSoundDefinition soundDefinition = new EgdSoundDefinition();
            return soundDefinition;
        }

        #region IEgdSoundListContainer Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="list"></param>
        public void Create(ISoundListContainer list)
        {
            // The previous content is replaced entirely, not merged.
            m_SoundList.Clear();

            foreach (string countedname in list.SoundList.Keys)
            {
                ISoundDefinition inSounddef = list.SoundList[countedname];

                EgdSoundDefinition outSoundDef = new EgdSoundDefinition();

                outSoundDef.Name = inSounddef.Name;
                outSoundDef.RepeatQty = inSounddef.RepeatQty;
                outSoundDef.Delay = inSounddef.Delay;
                outSoundDef.Duration = inSounddef.Duration;
                outSoundDef.Frequency = inSounddef.Frequency;
                // SoundType is converted between the two enum types by numeric value.
                outSoundDef.SoundType = (EgdSoundType)inSounddef.SoundType;
                outSoundDef.WaveFile = inSounddef.WaveFile;

                // When two source entries carry the same Name, the first one copied is kept and
                // later ones are skipped.
                if (!m_SoundList.ContainsKey(inSounddef.Name))
                {
                    m_SoundList.Add(outSoundDef.Name, outSoundDef);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        #endregion

        static EgdSoundListContainer()
        {
            // Registers this class once, before its first use, as the handler for the
            // SoundDefinitions root element.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdSoundListContainer), XmlElementName);
        }

        #region IXmlSerialize Members

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == "SoundDefinition")
            {
                EgdSoundDefinition soundDef = new EgdSoundDefinition();
                reader.Import(soundDef);
                // With the default Dictionary, a second definition of the same name throws
                // ArgumentException. One without a Name attribute throws ArgumentNullException,
                // because its name is still null.
                m_SoundList.Add(soundDef.Name, soundDef);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            foreach (string soundKey in m_SoundList.Keys)
            {
                // Each value is cast to EgdSoundDefinition, so any other IEgdSoundDefinition
                // stored through SoundList throws InvalidCastException here. The element is named
                // SoundDefinition, which is what import looks for.
                EgdSoundDefinition sound = (EgdSoundDefinition)m_SoundList[soundKey];
                writer.Export(sound, EgdSoundDefinition.XmlElementName);
            }
        }

        #endregion
    }
}
