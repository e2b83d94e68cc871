/*
 * Editable logon security configuration: role and user lists, a timeout interval, forced-modify
 * and service-account settings, a protection object, and Open, Save and Clear operations.
 */
namespace QuataTro.Automation
{
    public interface ILogonSecurity
    {
        ILogonSecurityRoleList Roles { get; }
        ILogonSecurityUserList Users { get; }
        void Save();
        void Open();
        void Clear();
        int UserLogupTimoutInterval { get; set; }
        bool BlockModifyIfForcedAndNoForcePriv { get; set;}
        bool AllowServiceAccounts { get; set; }
        object Protection { get; }
        string ServiceAccountHMIResources { get; set; }
    }
}
