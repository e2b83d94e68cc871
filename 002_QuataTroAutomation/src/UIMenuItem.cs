/*
 * Describes a menu entry by its text, the tag of the command it triggers, the entry it goes after
 * and an optional keyboard shortcut, all fixed at construction.
 */
using System.Windows.Forms;

namespace QuataTro.Automation
{
    public class UIMenuItem : IUIMenuItem
    {
        public UIMenuItem(string menuText, string tag, string insertAfter, Shortcut shortcut = Shortcut.None)
        {
            MenuItemText = menuText;
            CommandTag = tag;
            InsertLocation = insertAfter;
            Shortcut = shortcut;
        }

        public string InsertLocation { get; private set; }

        public string MenuItemText { get; private set; }

        public string CommandTag { get; private set; }

        public Shortcut Shortcut { get; private set; }
    }
}
