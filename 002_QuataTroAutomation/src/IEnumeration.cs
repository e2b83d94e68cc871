namespace QuataTro.Automation
{
    /// <summary>
    /// One name-value pair of an IEnumerationList; Value holds the value as text.
    /// </summary>
    public interface IEnumeration : ISymbol
    {
    }
}
