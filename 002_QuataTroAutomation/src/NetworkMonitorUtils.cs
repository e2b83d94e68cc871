/*
 * Answers two network-monitoring questions about a ComponentType: whether it has redundant
 * channels, and which name suffix marks a given channel.
 */
namespace QuataTro.Automation
{
    public class NetworkMonitorUtils
    {
        /// <summary>
        /// Does the EX2100e, EX2100e, EX2100ST, LS2100e, LS2100, MarkVIe, MarkVIeS, MarkVI, MarkStat support a redundancy channel for failure.
        /// </summary>
        public static bool DeviceTypeSupportsRedundancy(ComponentType deviceType)
        {
            // Nine types return true; any other value returns false.
            if (deviceType == ComponentType.EX2100e)
            { return true; }
            if (deviceType == ComponentType.EX2100)
            { return true; }
            if (deviceType == ComponentType.EX2100ST)
            { return true; }
            if (deviceType == ComponentType.LS2100e)
            { return true; }
            if (deviceType == ComponentType.LS2100)
            { return true; }
            if (deviceType == ComponentType.MarkStat)
            { return true; }
            if (deviceType == ComponentType.MarkVIe)
            { return true; }
            if (deviceType == ComponentType.MarkVIeS)
            { return true; }
            if (deviceType == ComponentType.MarkVI)
            { return true; }

            return false;
        }
        public static string RedundantDevicePostFix(ComponentType deviceType, int channelNumber)
        {
            // The three EX2100 variants get their own suffixes. All other types, whether or not
            // DeviceTypeSupportsRedundancy accepts them, use -R, -S and -T.
            switch (deviceType)
            {
                case Automation.ComponentType.EX2100ST:
                case Automation.ComponentType.EX2100e:
                case Automation.ComponentType.EX2100:
                    // Channel 0 gives -M1 and channel 1 gives -M2; any other number, negatives
                    // included, gives -C.
                    if (channelNumber == 0) return "-M1";
                    if (channelNumber == 1) return "-M2";
                    return "-C";
            }
            // Channel 0 gives -R and channel 1 gives -S; every other number gives -T.
            if (channelNumber == 0) return "-R";
            if (channelNumber == 1) return "-S";
            return "-T";
        }
    }
}
