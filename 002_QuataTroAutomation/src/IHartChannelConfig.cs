/*
 * Settings and counters for one HART channel: polling address, initialization state, manufacturer,
 * device type and ID, plus AMS, HART error and total message counts.
 */
namespace QuataTro.Automation
{
    public interface IHartChannelConfig
    {
        // HART IO Pack channel number starts at 0
        int ChannelNumber { get; set; }
        int PollingAddress { get; set; }
        int Initialized { get; set; }
        int ManufactureID { get; set; }
        int DeviceType { get; set; }
        int DeviceID { get; set; }
        uint AmsMessageCount { get; set; }
        uint HartErrorCount { get; set; }
        uint TotalMessageCount { get; set; }
    }
}
