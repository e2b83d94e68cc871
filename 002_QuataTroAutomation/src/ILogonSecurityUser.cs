/*
 * User entry with a name, role name and comma-separated HMI resource list, plus Role and
 * HmiResources objects.
 */
namespace QuataTro.Automation
{
    public interface ILogonSecurityUser
    {
        string Name { get; set; }
        string RoleName { get; set; }
        string HmiResourceCommaSepList { get; set; }
        ILogonSecurityRole Role { get; }
        ILogonSecurityHmiResourceList HmiResources { get; }
    }
}
