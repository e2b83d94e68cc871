/*
 * Marks a position within a named text source for ILocatable consumers. Only the identifying
 * members carry data: Source, Position, ReadOnly and the combined LocatorID. Location, Find,
 * Search and Replace return null, false or a no-change result. Subclasses can read the protected
 * fields directly.
 */
using System;


namespace QuataTro.Automation
{
    public class TextLocator : ILocatable
    {
        protected String m_Source;
        protected UInt32 m_Position;
        protected Boolean m_ReadOnly;

        /// <summary>
        /// ReadOnly keeps its default of false with this constructor.
        /// </summary>
        public TextLocator(String source, UInt32 position)
        {
            m_Source = source;
            m_Position = position;
        }

        public TextLocator(String source, UInt32 position, Boolean readOnly)
        {
            m_Source = source;
            m_Position = position;
            m_ReadOnly = readOnly;
        }

        #region ILocatable Members

        public String Source
        {
            get
            {
                return m_Source;
            }
        }

        public UInt32 Position
        {
            get
            {
                return m_Position;
            }
        }

        public Boolean ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
        }

        /// <summary>
        /// Joins source and position with a colon, so source "Main" at position 42 gives "Main:42";
        /// equal source and position give equal IDs.
        /// </summary>
        public String LocatorID
        {
            get
            {
                return m_Source + ":" + m_Position;
            }
        }

        public Locator Location
        {
            get
            {
                return null;
            }
        }

        public ILocatable Find(Locator loc, Int32 index)
        {
            return null;
        }

        public Boolean Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            return false;
        }

        /// <summary>
        /// Both out parameters must be assigned before returning, so they come back as null and
        /// None alongside false.
        /// </summary>
        public Boolean Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.None;
            return false;
        }

        #endregion

    }
}
