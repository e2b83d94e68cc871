/*
 * Carries a SampleFlag update type and, optionally, the live client variables that changed with it
 * to handlers of list updates.
 */
namespace QuataTro.Automation
{
    public class UpdateListEventArgs
    {
        protected SampleFlag m_UpdateType;
        protected ILiveClientVar[] m_ChangedVars;

        /// <summary>
        /// This overload leaves ChangedVars null, so handlers must allow for no variable list.
        /// </summary>
        public UpdateListEventArgs(SampleFlag updateType)
            : this(updateType, null)
        {
        }
        public UpdateListEventArgs(SampleFlag updateType, ILiveClientVar[] changedVariables)
        {
            m_UpdateType = updateType;
            m_ChangedVars = changedVariables;
        }

        public SampleFlag UpdateType
        {
            get { return m_UpdateType; }
        }

        public ILiveClientVar[] ChangedVars
        {
            get { return m_ChangedVars; }
        }
    }
}
