/*
 * Describes a menu entry by its text, a command tag, an insert location and a Windows Forms
 * Shortcut key.
 */
using System.Windows.Forms;

using QuataTro.Automation;

namespace QuataTro.Automation
{
    public interface IUIMenuItem
    {
        string MenuItemText { get; }
        string CommandTag { get; }
        string InsertLocation { get; }
        Shortcut Shortcut { get; }
    }
}
