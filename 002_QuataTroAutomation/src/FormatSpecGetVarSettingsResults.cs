/*
 * Holds the result of a format-settings lookup. The flags and the format specification it was
 * resolved against are fixed at construction and have no setters. Units, precision, the display
 * range and the enumeration list can be overwritten afterwards. The two-argument constructor
 * leaves those five at their defaults (null for units and list, zero for the numbers). The long
 * constructor chains to it before storing them.
 */
using System;

namespace QuataTro.Automation
{
    public class FormatSpecGetVarSettingsResults
    {
        private FormatSpecGetVarSettingsFlags m_Flags;
        private String m_Units;
        private Int32 m_Precision;
        private Double m_DisplayHigh;
        private Double m_DisplayLow;
        private IEnumerationList m_EnumList;
        private IFormatSpecification m_FormatSpecUsedForArbritrate;

        public FormatSpecGetVarSettingsResults(FormatSpecGetVarSettingsFlags flags, IFormatSpecification fspec)
        {
            m_Flags = flags;
            m_FormatSpecUsedForArbritrate = fspec;
        }

        /// <summary>
        /// Chains to the two-argument constructor so flags and specification are set first, then
        /// stores the five display settings as passed, with no check that displayLow lies below
        /// displayHigh.
        /// </summary>
        public FormatSpecGetVarSettingsResults(FormatSpecGetVarSettingsFlags flags, IFormatSpecification fspec, String units, Int32 precision, Double displayHigh, Double displayLow, IEnumerationList enumList)
            : this(flags, fspec)
        {
            m_Units = units;
            m_Precision = precision;
            m_DisplayHigh = displayHigh;
            m_DisplayLow = displayLow;
            m_EnumList = enumList;
        }

        /// <summary>
        /// Fixed at construction, unlike the display settings below.
        /// </summary>
        public FormatSpecGetVarSettingsFlags Flags
        {
            get
            {
                return m_Flags;
            }
        }

        public String Units
        {
            get
            {
                return m_Units;
            }
            set
            {
                m_Units = value;
            }
        }

        public Int32 Precision
        {
            get
            {
                return m_Precision;
            }
            set
            {
                m_Precision = value;
            }
        }

        public Double DisplayHigh
        {
            get
            {
                return m_DisplayHigh;
            }
            set
            {
                m_DisplayHigh = value;
            }
        }

        public Double DisplayLow
        {
            get
            {
                return m_DisplayLow;
            }
            set
            {
                m_DisplayLow = value;
            }
        }

        public IEnumerationList EnumList
        {
            get
            {
                return m_EnumList;
            }
            set
            {
                m_EnumList = value;
            }
        }

        /// <summary>
        /// Returns the specification given to the constructor; there is no setter, so it cannot be
        /// swapped afterwards.
        /// </summary>
        public IFormatSpecification FormatSpecUsedForArbritrate
        {
            get
            {
                return m_FormatSpecUsedForArbritrate;
            }
        }
    }
}
