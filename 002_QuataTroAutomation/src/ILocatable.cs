/*
 * Contract for items with a locator ID and location: find by locator and index, search into a
 * results object, and replace, which returns an undo record and a change effect level.
 */
namespace QuataTro.Automation
{
    public interface ILocatable
    {
        string LocatorID { get; }

        Locator Location { get; }

        ILocatable Find(Locator loc, int index);

        bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results);

        bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect);
    }
}
