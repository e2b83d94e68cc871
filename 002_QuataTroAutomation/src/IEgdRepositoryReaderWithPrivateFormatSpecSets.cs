/*
 * Looks up a format specification by name and device and also returns its set list. It lists
 * measurement systems and can turn caching on or off.
 */
namespace QuataTro.Automation
{
    public interface IEgdRepositoryReaderWithPrivateFormatSpecSets
    {
        IFormatSpecification GetFormatSpecification(string formatSpecName, string deviceName, out IFormatSpecificationSetList list);
        string[] GetMeasurementSystems(string devName, bool useDeviceListOnly);
        bool CacheFormatSpecSetList { get; set; }
    }
}
