/*
 * Reads a binary file by its relative name and returns it as an object.
 */
namespace QuataTro.Automation
{
    public interface IRepositoryReaderBinaryFileGet
    {
        object GetBinaryFile(string relativeFileName);
    }

}
