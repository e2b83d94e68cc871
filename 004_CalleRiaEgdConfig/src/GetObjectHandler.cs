using System;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Delegate used to allow the repository Update task obtain a configuration object.
    /// The application may not be able to determine which node should be used when
    /// obtaining a configuration object.  Prior to calling this callback, the
    /// repository Update task prepares the OPC Server by setting the plant area
    /// and requestIncludeChildren as needed.
    /// </summary>
    /// <returns>The configuration document object.</returns>
    public delegate IStandardEgdXmlDocument GetObjectHandler(
        EgdConfigDocType docType, uint producerId);
}
