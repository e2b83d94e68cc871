/*
 * How a recorder is reached: Network is 0, Direct is 1 and ByProxy is 2.
 */
namespace QuataTro.Automation
{
    public enum RecorderConnectionType
    {
        Network = 0,
        Direct = 1,
        ByProxy = 2,
    }
}
