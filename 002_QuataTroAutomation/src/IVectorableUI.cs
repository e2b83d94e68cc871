using System.Windows.Forms;

using QuataTro.Automation;

namespace QuataTro.Automation
{
    /// <summary>Common interface for all vectorable UI components</summary>
    public interface IVectorableUI
    {
        /// <summary>
        /// Unique ${Product} locator ID for each IVectorableUI
        /// </summary>
        string LocatorID { get; }

        /// <summary>
        /// UI Locator for this vectorable UI "object"
        /// </summary>
        UILocator UILocation { get; }
        
        /// <summary>
        /// Navigate to the location
        /// </summary>
        /// <param name="loc">locator</param>
        /// <param name="level">navigation level</param>
        /// <returns>false if to go to location</returns>
        bool NavigateTo(Locator loc, int level);

        /// <summary>
        /// Navigate to UILocator
        /// </summary>
        /// <param name="loc">UILocator</param>
        /// <param name="level">navigation level</param>
        /// <returns>false if to go to location</returns>
        bool NavigateTo(UILocator loc, int level);

        /// <summary>
        /// Data Object of this UI Object
        /// </summary>
        ILocatable DataObject { get; }

        /// <summary>
        /// UI Location of this UI Object
        /// </summary>
        IVectorableUI CurrentUILocation { get; }

        /// <summary>
        /// Location of this UI Object
        /// </summary>
        ILocatable CurrentLocation { get; }

        /// <summary>
        /// Media Pipeline display text of this UI Object
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Full Text for UI Object
        /// </summary>
        string FullText { get; }
    }
}
