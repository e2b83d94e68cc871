namespace QuataTro.Automation
{
    /// <summary>
    /// Data record carried inside a recorder variable record; DataSize is its payload length in
    /// bytes.
    /// </summary>
    public interface IDcaDataRecord
    {
        int DataSize { get; }
    }
}
