/*
 * Event data for search results, built in one of two shapes. One is a hit wrapping a locatable
 * object with an optional icon. The other is a message with a clear flag and text but no location.
 * Hit constructors set Clear false and Text null. The message constructor sets the location null
 * and the icon NoIcon.
 */
using System;
using System.Windows.Forms;


namespace QuataTro.Automation
{
    public class SearchResultsEventArgs : EventArgs
    {
        private ILocatable m_Location;
        private String m_Text;
        private Boolean m_Clear;
        private CommonBitmaps imageListIndex;

        public SearchResultsEventArgs(ILocatable loc)
        {
            m_Location = loc;
            m_Clear = false;
            m_Text = null;
            imageListIndex = CommonBitmaps.NoIcon;
        }

        public SearchResultsEventArgs(ILocatable loc, CommonBitmaps imageIndex)
        {
            m_Location = loc;
            m_Clear = false;
            m_Text = null;
            imageListIndex = imageIndex;
        }

        public SearchResultsEventArgs(Boolean clear, String text)
        {
            m_Location = null;
            m_Clear = clear;
            m_Text = text;
            imageListIndex = CommonBitmaps.NoIcon;
        }

        /// <summary>
        /// Returns null for message-shaped args instead of dereferencing a missing object;
        /// otherwise returns the wrapped object's own Location, which can also be null, as
        /// TextLocator's is.
        /// </summary>
        public Locator Location
        {
            get
            {
                if (m_Location == null)
                    return null;
                else
                    return m_Location.Location;
            }
        }

        /// <summary>
        /// Gives the wrapped object itself, so handlers can reach members beyond its Locator.
        /// </summary>
        public ILocatable LocatableObject
        {
            get
            {
                return m_Location;
            }
        }

        public Boolean Clear
        {
            get
            {
                return m_Clear;
            }
        }

        public String Text
        {
            get
            {
                return m_Text;
            }
        }

        public CommonBitmaps ImageIndex
        {
            get
            {
                return imageListIndex;
            }
        }
    }
}
