/*
 * Client-side view of logon security: the current user, session and role, regional settings, and
 * HMI resource permission checks, with events for role changes, regional changes and role access.
 * Its forced-modify and service-account settings are read-only here.
 */
using System;

namespace QuataTro.Automation
{
    public interface ILogonSecurityClient
    {
        string CurrentUserName { get; }
        int CurrentSessionNumber { get; }
        ILogonSecurityRole CurrentRole { get; }
        event EventHandler UserRoleChanged;
        string MeasurementSystem { get; }
        bool UseSecondLanguage { get; }
        event EventHandler RegionalSettingsChanged;
        bool IsHmiResourcePermitted(string hmiResource);
        string DesiredSystemName { get; set; }
        event IsOsmApalEventHandler CurrentRoleAccess;
        bool BlockModifyIfForcedAndNoForcePriv { get; }
        bool AllowServiceAccounts { get; }
        string ServiceAccountHMIResources { get; }
    }
}
