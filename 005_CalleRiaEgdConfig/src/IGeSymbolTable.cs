namespace CalleRia.EgdConfig
{
    /// <summary>
    /// The GE symbol table document of a single node (GE device symbols, kept apart from the EGD symbols).
    /// </summary>
    public interface IGeSymbolTable : IEgdSymbolTableBase, IStandardEgdXmlDocument, IHasConfigExtensions
    {
    }
}
