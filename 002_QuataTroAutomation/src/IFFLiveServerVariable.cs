/*
 * A live server and client variable that exposes its type code, its size and its raw value bytes.
 */
namespace QuataTro.Automation
{
    public interface IFFLiveServerVariable : ILiveServerVar, ILiveClientVar
    {
        int FFType {get;}
        int DataSize {get;}
        byte[] ValueBuffer {get;}
    }
}
