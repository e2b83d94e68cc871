/*
 * Represents a named UI command whose enabled, checked and visible state and tooltip are set by an
 * update callback, and whose action runs through an execute callback. Handlers are stored as
 * multicast delegates and changed with lock-free compare-and-swap loops, so subscriptions made
 * from several threads are not lost. Hosts call ProcessUpdates to let the update handlers set the
 * state, and Execute to run the command.
 */
using System.Diagnostics;
using System.Threading;

namespace QuataTro.Automation
{
    [DebuggerDisplay("Tag={Tag}")] 
    public class UICommand : IUICommand
    {
        public delegate void UpdateHandler(UICommand cmd);
        public delegate void ExecuteHandler(UICommand cmd);

        private UpdateHandler m_UpdateHandler;
        private ExecuteHandler m_ExecuteHandler;

        public UICommand(string tag, ExecuteHandler handlerExecute, UpdateHandler handlerUpdate)
        {
            Tag = tag;
            // Only Visible gets a starting value; Enabled stays false until ProcessUpdates or a
            // handler sets it. Null handlers passed here leave the event empty.
            Visible = true;
            OnUpdate += handlerUpdate;
            OnExecute += handlerExecute;
        }

        public override string ToString()
        {
            return Tag;
        }

        public event UpdateHandler OnUpdate
        {
            add
            {
                // Reads the current delegate, builds the combined one and swaps it in only if the
                // field still holds the value that was read. If another thread changed the field
                // in the meantime, the loop retries with the newer value.
                UpdateHandler update = m_UpdateHandler;
                UpdateHandler g;
                do
                {
                    g = update;
                    var h = (UpdateHandler) System.Delegate.Combine(g, value);
                    update = Interlocked.CompareExchange(ref m_UpdateHandler, h, g);
                } while (update != g);
            }
            remove
            {
                UpdateHandler update = m_UpdateHandler;
                UpdateHandler g;
                do
                {
                    g = update;
                    // Uses the same retry loop; Delegate.Remove takes out the last matching
                    // subscription.
                    var h = (UpdateHandler) System.Delegate.Remove(g, value);
                    update = Interlocked.CompareExchange(ref m_UpdateHandler, h, g);
                } while (update != g);
            }
        }

        public event ExecuteHandler OnExecute
        {
            add
            {
                ExecuteHandler executeHandler = m_ExecuteHandler;
                ExecuteHandler g;
                do
                {
                    g = executeHandler;
                    var h = (ExecuteHandler)System.Delegate.Combine(g, value);
                    executeHandler = Interlocked.CompareExchange(ref m_ExecuteHandler, h, g);
                } while (executeHandler != g);
            }
            remove
            {
                ExecuteHandler executeHandler = m_ExecuteHandler;
                ExecuteHandler g;
                do
                {
                    g = executeHandler;
                    var h = (ExecuteHandler)System.Delegate.Remove(g, value);
                    executeHandler = Interlocked.CompareExchange(
                        ref m_ExecuteHandler, h, g);
                } while (executeHandler != g);
            }
        }

        #region IUICommand Members

        public string Tag { get; private set; }

        public bool Enabled { get; set; }

        public string ToolTip { get; set; }
      
        public bool Checked { get; set; }

        public bool Visible { get; set; }

        public virtual void Execute()
        {
            if (m_ExecuteHandler != null)
            {
                m_ExecuteHandler(this);
            }
        }

        protected bool HasExecuteHandler
        {
            get { return m_ExecuteHandler != null; }
        }

        public virtual void ProcessUpdates()
        {
            // A command with no update handler counts as always enabled.
            if (m_UpdateHandler == null)
            {
                Enabled = true;
                return;
            }

            m_UpdateHandler(this);
        }

        /// <summary>
        /// Unlike ProcessUpdates, this leaves Enabled unchanged when no handler is attached.
        /// </summary>
        protected void Update()
        {
            if (m_UpdateHandler != null)
            {
                m_UpdateHandler(this);
            }
        }

        protected bool HasUpdateHandler
        {
            get { return m_UpdateHandler != null; }
        }

        #endregion
    }
}
