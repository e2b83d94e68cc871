using System;
using System.Text;
using System.Globalization;
using System.Resources;

namespace QuataTro.Util
{
    /// <summary>
    /// Wraps a CultureInfo so a list control shows the language name translated through the
    /// TorbeRia resources instead of the raw culture name.
    /// </summary>
    public class CultureInfoEx
    {
        CultureInfo m_CultureInfo;
        string m_TranslatedDisplayName;

        public CultureInfoEx(System.Globalization.CultureInfo info)
        {
            m_CultureInfo = info;
            // The null check follows the assignment, so a null argument leaves the field null but
            // the constructor still throws before the object can be used.
            if (m_CultureInfo == null)
            {
                throw new Exception("CultureInfo item cannot be null in class CultureInfoEx");
            }

            //Get translated language name by using Resources/TorbeRia.resx file
            string s = TorbeRia.ResourceManager.GetString(m_CultureInfo.Name.Replace('-', '_'));
            // An empty resource string counts as missing, so the culture name (for example
            // "de-DE") is shown as it stands.
            if (string.IsNullOrEmpty(s))
            {
                //Cannot find translated one, use default
                m_TranslatedDisplayName = m_CultureInfo.Name;
            }
            else
            {
                //Use translated culture name here.
                m_TranslatedDisplayName = s;
            }
        }

        #region public properties
        /// <summary>
        /// Culture info associated with this object
        /// </summary>
        public CultureInfo CultureInfo
        {
            get { return m_CultureInfo; }
        }

        /// <summary>
        /// The display name for the culture.
        /// </summary>
        public string DisplayName
        {
            get { return m_CultureInfo.DisplayName; }
        }

        /// <summary>
        /// The name of the culture in English.
        /// </summary>
        public string EnglishName
        {
            get { return m_CultureInfo.EnglishName; }
        }

        /// <summary>
        /// Gets the full language and country/region name of the current instance
        /// </summary>
        public string Name
        {
            get { return m_CultureInfo.Name; }
        }

        /// <summary>
        /// The name of the culture in the language native to the culture.
        /// </summary>
        public string NativeName
        {
            get { return m_CultureInfo.NativeName; }
        }

        /// <summary>
        /// Whether current language uses a right-to-left script.
        /// </summary>
        public bool RightToLeft
        {
            get { return m_CultureInfo.TextInfo.IsRightToLeft; }
        }

        // Override the Tostring method
        public override string ToString()
        {
            // Lists and combo boxes call ToString, so this is what they display.
            return TranslatedDisplayName;
        }

        /// <summary>
        /// Current language translated in display language
        /// </summary>
        public string TranslatedDisplayName
        {
            get { return m_TranslatedDisplayName; }
        }
        #endregion

    }
}
