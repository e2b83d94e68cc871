
/*
 * Pairs a security role with a handled flag, both set by the constructor and both writable by
 * handlers. Unlike the search event data here, it does not derive from EventArgs.
 */
namespace QuataTro.Automation
{
    public class IsOsmApalEventArgs
    {
        private ILogonSecurityRole m_Role;
        private bool m_Handled;


        public IsOsmApalEventArgs(bool handled, ILogonSecurityRole role)
        {
            m_Handled = handled;
            m_Role = role;
        }

        public ILogonSecurityRole Role
        {
            get
            {
                return m_Role;
            }
            set
            {
                m_Role = value;
            }

        }
        public bool Handled
        {
            get
            {
                return m_Handled;
            }
            set
            {
                m_Handled = value;
            }

        }

    }
}
