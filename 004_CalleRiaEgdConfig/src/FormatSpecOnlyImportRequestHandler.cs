using System;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Delegate for the format spec only import request callback
    /// </summary>
    /// <param name="args">The format spec only import request argument.</param>
    public delegate void
        FormatSpecOnlyImportRequestHandler(FormatSpecOnlyImportRequestArgs args);
}
