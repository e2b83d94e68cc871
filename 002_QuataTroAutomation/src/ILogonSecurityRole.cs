/*
 * Named role carrying one settable flag per privilege, such as modifying or forcing live data,
 * acknowledging alarms, shelving alarms and downloading.
 */
namespace QuataTro.Automation
{
    public interface ILogonSecurityRole
    {
        string Name { get; set; }
        bool LiveDataModifyPrivilege { get; set; }
        bool AlarmAckResetPrivilege { get; set; }
        bool LaunchToolboxSTPrivilege { get; set; }
        bool LiveDataForcePrivilege { get; set; }
        bool TagOutPrivilege { get; set; }
        bool AlarmServicePrivilege { get; set; }
        bool DownloadPrivilege { get; set; }
        bool AlarmShelvingPrivilege { get; set; }
        bool StartStopFeaturesPrivilege { get; set; }
        /// <summary>
        /// Redeclares object.ToString so that callers holding only the interface see it as a
        /// member.
        /// </summary>
        string ToString();

    }
}
