/*
 * Bundles an EgdSymbolTable, set once in the constructor and exposed read-only, with a
 * LoadFormatSpecsOnly flag that starts false and can be changed afterwards.
 */
namespace CalleRia.EgdConfig
{
    public class FormatSpecOnlyImportRequestArgs
    {
        bool m_LoadFormatSpecsOnly;
        EgdSymbolTable m_SymboltableWithAttributesOnly;
        public FormatSpecOnlyImportRequestArgs(EgdSymbolTable syms)
        {
            m_SymboltableWithAttributesOnly = syms;
        }
        public bool LoadFormatSpecsOnly
        {
            get { return m_LoadFormatSpecsOnly; }
            set { m_LoadFormatSpecsOnly = value; }
        }
        public EgdSymbolTable SymboltableWithAttributesOnly
        {
            get { return m_SymboltableWithAttributesOnly; }
        }
    }
}
