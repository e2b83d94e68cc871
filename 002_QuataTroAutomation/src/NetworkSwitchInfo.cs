/*
 * Enums that describe network switches: the model, the transport, the port speed and what a port
 * connects to. NetworkSwitchType values are explicit and run without gaps from 0 to 21, so a new
 * entry that reuses a number would alias an existing one. The last two enums are ushort-backed.
 */
namespace QuataTro.Automation
{
    public enum NetworkSwitchType
    {
        Unknown = 0,
        AlliedTelesyn_Rapier24i = 1,
        AlliedTelesyn_AT8624T = 2,
        Avaya_Cajun = 3,
        Cisco_Catalyst2900 = 4,
        AlliedTelesyn_AT8524M = 5,

        Enterasys_N3 = 6,
        Enterasys_N1 = 7,
        Enterasys_N5 = 8,
        Enterasys_N7 = 9,
        Cisco_Catalyst_3750 = 10,
        Linksys_SFE2000 = 11,
        Linksys_SRW2008 = 12,
        AlliedTelesyn_AT8516M = 13,


        // the new default generic "devices" we are using to
        // represent 4 main classes of switches in the ECA.
        Generic_Type1_AlliedTelesyn = 14,
        Generic_Type2_Cisco = 15,
        Generic_Type3_Avaya = 16,
        Generic_Type4_Linksys = 17,

        /// <summary>
        /// Specific models resume at 18, after the four generic entries numbered 14 to 17.
        /// </summary>
        Cisco_SG300 = 18,
        Hirschmann_MACH1020 = 19,
        Cisco_Catalyst_2960 = 20,
        Cisco_IE2000 = 21
    }

    public enum NetworkTransport
    {
        Other = 0,
        IP = 1
    }

    public enum NetworkSwitchPortType : ushort
    {
        TenBaseT = 0,
        HundredBaseT = 1,
        HundredBaseFX = 2,
        ThousandBaseT = 3
    }

    /// <summary>
    /// Zero covers both a native device connection and an unused port, so the default value cannot
    /// tell the two apart.
    /// </summary>
    public enum NetworkSwitchPortConnectionType : ushort
    {
        Default_NativeDeviceConnectionOrNotUsed = 0,
        TrunkPort = 1,
        PeripheralDeviceConnection = 2,
        ThirdPartyCriticalDeviceConnection = 3
    }
}
