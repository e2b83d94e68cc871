/*
 * Holds fixed names for built-in service accounts as role strings, display names and resource
 * names.
 */
namespace QuataTro.Automation
{
    public class LoginServiceAccountInfo
    {
        public const string MasterAccountGUID = "{F471B309-B2E7-4513-97FD-B5FB9F407C87}";
        /// <summary>
        /// Role strings append the same GUID constant to a plain prefix, so they differ from the
        /// bare display names alongside them.
        /// </summary>
        public const string MasterAccountRole = "Master"+MasterAccountGUID;
        public const string MasterAccountDisplayName = "Master";
        public const string ServiceTechRole = "SvcsTech";
        public const string MasterResource = "Service Account Master";
        public const string ServiceTechResource = "Service Account";
        public const string DeveloperResource = "Developer Account";
        public const string DeveloperAccountRole = "Developer"+MasterAccountGUID;
        public const string DeveloperAccountDisplayName = "Developer";
    }
}
