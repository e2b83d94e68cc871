using System;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Delegate used when a health update completes. Allows
    /// updating the Alarm Observer display.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The intent of this delegate is to provide any notification
    /// needed when the Egd Repository has completed a status update
    /// against the Egd Server. Any additional alarms that need to be
    /// represented can be posted here.
    /// </para>
    /// </remarks>
    /// <param name="sender">The Egd Repository caller.</param>
    /// <param name="e">The eventargs are a EgdHealthUpdateCompleteArgs.</param>
    public delegate void
    EgdHealthUpdateCompleteHandler(
        object sender,
        EgdHealthUpdateCompleteArgs e);
}
