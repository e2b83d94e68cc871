/*
 * Per-property modifiability queries keyed by property name, with a derived interface that adds a
 * separate query for edits made in a browser.
 */
namespace QuataTro.Automation
{
    public interface IModifiable
    {
        PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify);
    }

    public interface IModifiableInBrowser : IModifiable
    {
        PropertyModifiableInfo GetPropertyModifiableInBrowserInfo(string propName, bool authorizeModify);
    }
}
