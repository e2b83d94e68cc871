/*
 * Declares read access to a recorded data file: open and close it, read the signal header and
 * records with bool results, and read the headers and current record.
 */
namespace QuataTro.Automation
{
    public interface IDcaFile
    {
        bool OpenFileForRead(string filename);
        void CloseFile();
        bool ReadSignalHeader();
        bool ReadRecord();

        IDcaFileHeader FileHeader { get; }
        IDcaCollectionHdr CollectionHeader { get; }
        IDcaSignalHdr SignalHeader { get; }

        IDcaVariableRecord Record { get; }
    }
}
