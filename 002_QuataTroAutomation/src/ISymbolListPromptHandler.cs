using System.Collections;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines a protoype for an object that needs to prompt the user for rename specifications.
    /// </summary>
    public interface ISymbolListPromptHandler
    {
        /// <summary>
        /// Requests changes from the user.
        /// </summary>
        /// <param name="changes">An ArrayList of RenameGateway.RenameEntry</param>
        /// <returns>
        /// Returns true if the user accepted the changes, or false if the user cancelled the
        /// changes.  Returns false if the passed collection has no entries.
        /// </returns>
        bool PromptForRename(ArrayList changes);
    }
}
