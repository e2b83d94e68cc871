namespace QuataTro.Automation
{
    /// <summary>
    /// Symbol list shared across devices, with a prompt handler.
    /// </summary>
    public interface IGlobalSymbolList
    {
        // Methods/Attributes specific to global lists

        //Accessors
        ISymbolListPromptHandler PromptHandler { get; set; }
    }
}
