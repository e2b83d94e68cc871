/*
 * Creates settings objects for a given path under the CurrentUser category, through the base
 * constructor, with or without a product name.
 */
namespace QuataTro.Util
{
    public class CurrentUserSettings : SettingsObject
    {
        public CurrentUserSettings(string path) : base(SettingsCategory.CurrentUser, path) { }
        /// <summary>
        /// Also forwards productName to the base constructor.
        /// </summary>
        public CurrentUserSettings(string path, string productName) : base(SettingsCategory.CurrentUser, path, productName) { }
    }
}
