namespace QuataTro.Automation
{
    /// <summary>
    /// This interface defines a symbol that can validate a name.
    /// </summary>
    public interface ISymbolValidate
    {
        /// <summary>
        /// Checks if a symbol name is valid for this type of symbol.
        /// </summary>
        void ValidateName(string name);
    }
}
