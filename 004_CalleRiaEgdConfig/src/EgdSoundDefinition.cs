/*
 * Describes one alarm sound, either a wave file or a tone given by frequency, duration, repeat
 * count and delay, and reads and writes it as XML attributes only. The constructor sets defaults,
 * and import overwrites each one only when its attribute is present. Export writes the wave file
 * only for wave sounds and the four tone values only for other types, so a round trip keeps just
 * the fields of the chosen type. Compare checks all seven values, treating names and file paths
 * without regard to case.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Defines a sound used for alarm annunciation
    /// </summary>
    public class EgdSoundDefinition : EgdCoeExtesionableBase, IEgdSoundDefinition, IXmlSerialize
    {
        #region XML manifest constants description

        /// <summary>
        /// Defines the EgdSoundDefinition Section
        /// </summary>
        public const string XmlElementName = "SoundDefinition";

        #endregion

        /// <summary>
        /// Constructor default
        /// </summary>
        public EgdSoundDefinition()
        {
            // Defaults are a wave-file sound with an empty file, 200 for frequency, 250 for
            // duration, one repeat and no delay. Name has no default and stays null.
            m_SoundType = EgdSoundType.WaveFile;
            m_WaveFile = "";
            m_Frequency = 200;
            m_Duration = 250;
            m_RepeatQty = 1;
            m_Delay = 0;
        }

        /// <summary>
        /// EgdSoundListContainer stores definitions under this name, so it needs a value before the
        /// definition goes into that list.
        /// </summary>
        private string m_Name;

        /// <summary>
        /// Gets the Name 
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        private string m_WaveFile;

        /// <summary>
        /// The Sound File
        /// </summary>
        public string WaveFile
        {
            get
            {
                return m_WaveFile;
            }
            set
            {
                m_WaveFile = value;
            }
        }

        private EgdSoundType m_SoundType;
        /// <summary>
        /// 
        /// </summary>
        public EgdSoundType SoundType
        {
            get
            {
                return m_SoundType;
            }
            set
            {
                m_SoundType = value;
            }
        }
        private int m_Frequency;

        /// <summary>
        /// 
        /// </summary>
        public int Frequency
        {
            get
            {
                return m_Frequency;
            }
            set
            {
                m_Frequency = value;
            }
        }

        private int m_Duration;

        /// <summary>
        /// 
        /// </summary>
        public int Duration
        {
            get
            {
                return m_Duration;
            }
            set
            {
                m_Duration = value;
            }
        }

        private int m_RepeatQty;

        /// <summary>
        /// 
        /// </summary>
        public int RepeatQty
        {
            get 
            {
                return m_RepeatQty;
            }
            set
            {
                m_RepeatQty = value;
            }
        }
        private int m_Delay;

        /// <summary>
        /// 
        /// </summary>
        public int Delay
        {
            get 
            {
                return m_Delay;
            }
            set
            {
                m_Delay = value;
            }
        }  
    
        #region IEgdSoundDefinition Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sounddef"></param>
        /// <returns></returns>
        public bool Compare(IEgdSoundDefinition sounddef)
        {
            // Returns false at the first field that differs, and a null sounddef throws
            // NullReferenceException. Names and files are compared with the invariant culture,
            // ignoring case, and two null names count as equal.
            if (sounddef.SoundType != m_SoundType)
            {
                return false;
            }

            if (sounddef.Frequency != m_Frequency)
            {
                return false;
            }

            if (sounddef.Duration != m_Duration)
            {
                return false;
            }

            if (sounddef.RepeatQty != m_RepeatQty)
            {
                return false;
            }

            if (sounddef.Delay != m_Delay)
            {
                return false;
            }

            if (string.Compare(sounddef.WaveFile, m_WaveFile, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            if (string.Compare(sounddef.Name, m_Name, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region IXmlSerialize Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("Name"))
            {
                m_Name = reader.AttrToString("Name");
            }

            if (reader.HasAttribute("SoundType"))
            {
                string soundtunestr = reader.AttrToString("SoundType");

                // Enum.IsDefined matches the string exactly, so a type written in a different case
                // or as a number is skipped and the earlier SoundType remains.
                if (Enum.IsDefined(typeof(EgdSoundType), soundtunestr))
                {
                    m_SoundType = (EgdSoundType)Enum.Parse(typeof(EgdSoundType), soundtunestr, true);
                }
            }

            if (reader.HasAttribute("WaveFile"))
            {
                m_WaveFile = reader.AttrToString("WaveFile");
            }

            // Missing numeric attributes leave the constructor defaults in place.
            if (reader.HasAttribute("Frequency"))
            {
                m_Frequency = reader.AttrToInt32("Frequency");
            }

            if (reader.HasAttribute("Duration"))
            {
                m_Duration = reader.AttrToInt32("Duration");
            }

            if (reader.HasAttribute("RepeatQty"))
            {
                m_RepeatQty = reader.AttrToInt32("RepeatQty");
            }

            if (reader.HasAttribute("Delay"))
            {
                m_Delay = reader.AttrToInt32("Delay");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // No child elements are recognized, because everything is carried in attributes.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("SoundType", m_SoundType);

            // A wave-file sound stops after its file name, so frequency, duration, repeat count
            // and delay are not written and come back as defaults on import.
            if (m_SoundType == EgdSoundType.WaveFile)
            {
                writer.WriteAttr("WaveFile", m_WaveFile);
                return;
            }

            writer.WriteAttr("Frequency", m_Frequency);
            writer.WriteAttr("Duration", m_Duration);
            writer.WriteAttr("RepeatQty", m_RepeatQty);
            writer.WriteAttr("Delay", m_Delay);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }

        #endregion
    
    }
}
