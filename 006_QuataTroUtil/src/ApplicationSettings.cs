/*
 * Creates a settings object for the given path under the Application settings category, with only
 * the path forwarded to the base.
 */
namespace QuataTro.Util
{
    public class ApplicationSettings : SettingsObject
    {
        public ApplicationSettings(string path) : base(SettingsCategory.Application, path) { }
    }
}
