using System;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Delegate used when a system update completes. Allows
    /// rebinding devices as needed, etc.
    /// </summary>
    /// <param name="sender">The Egd Repository caller.</param>
    /// <param name="e">The eventargs are a EgdSystemUpdateCompleteArgs.</param>
    public delegate void
    EgdSystemUpdateCompleteHandler(
        object sender,
        EgdSystemUpdateCompleteArgs e);
}
