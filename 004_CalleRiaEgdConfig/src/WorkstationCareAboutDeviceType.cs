namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define the enumerations specifying the devicec care-about
    /// policy for adding devices to the health tree and device list.
    /// </summary>
    /// <remarks>
    /// Tag names attached to the enumerations indicate the device
    /// type specified from the Config Util UI.
    /// What used to get mapped to
    /// NotKnown_except_health_marker, is deprecated in this version of the
    /// Config Utility.  Health Map Editor in the ConfigTool is able to edit
    /// the health tree and health trees from Workstations may contain
    /// unknown device types without errors, however, the Config Desktop
    /// Utility no longer populates the health tree with any unknown devices
    /// for performance reasons, unless one or more of the unknown device
    /// types are marked in the health map for inclusion.
    /// </remarks>
    public enum WorkstationCareAboutDeviceType
    {
        /// <summary>X as cased, eg "BOB"; no non-EGD devices</summary>
        UnKnown,
        /// <summary>X as cased, eg "MarkVIe"; no non-EGD devices</summary>
        MarkVIe,
        /// <summary>X as cased, eg "MarkVI"; no non-EGD devices</summary>
        MarkVI,
        /// <summary>X as cased, eg "Workstation"; no non-EGD devices</summary>
        Workstation,
        /// <summary>X as cased, eg "GenericEgd"; no non-EGD devices</summary>
        GenericEgd,
        /// <summary>X as cased, eg "PowerConversion"; no non-EGD devices</summary>
        PowerConversion,
        /// <summary>X as cased, eg "External"; all non-EGD devices</summary>
        External,
        /// <summary>X as cased, eg "MarkV"; no non-EGD devices</summary>
        MarkV,
        /// <summary>X as cased, eg "MarkIV"; no non-EGD devices</summary>
        MarkIV,
        /// <summary>X as cased, eg "UC2000"; no non-EGD devices</summary>
        UC2000,
        /// <summary>X as cased, eg "EX2100"; no non-EGD devices</summary>
        EX2100,
        /// <summary>X as cased, eg "LS2100"; no non-EGD devices</summary>
        LS2100,
        /// <summary>X as cased, eg "MarkVIeS"; no non-EGD devices</summary>
        MarkVIeS,
        /// <summary>X as cased, eg "EX2100ST"; no non-EGD devices</summary>
        EX2100ST,
        /// <summary>X as cased, eg "EX2100e"; no non-EGD devices</summary>
        EX2100e,
        /// <summary>X as cased, eg "LS2100e"; no non-EGD devices</summary>
        LS2100e,
	    /// <summary>X as cased, eg "MarkStat"; no non-EGD devices</summary>
		MarkStat
	}
}
