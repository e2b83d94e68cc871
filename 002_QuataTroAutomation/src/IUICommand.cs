/*
 * Describes a tagged UI command whose checked, enabled, tooltip and visible state callers can set,
 * plus Execute and ProcessUpdates.
 */
using QuataTro.Automation;

namespace QuataTro.Automation
{
    public interface IUICommand
    {
        string Tag { get; }
        bool Checked { get; set; }
        bool Enabled { get; set; }
        string ToolTip { get; set; }
        bool Visible { get; set; }


        void Execute();
        void ProcessUpdates();
    }
}
