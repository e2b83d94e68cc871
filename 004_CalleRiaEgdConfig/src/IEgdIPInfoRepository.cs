/*
 * Declares a lookup that returns a device's IP binding information for a given 32-bit producer id.
 */
namespace CalleRia.EgdConfig
{
    public interface IEgdIPInfoRepository
    {
        IEgdDeviceIPInfo this[uint producerId]
        {
            get;
        }
    }
}
