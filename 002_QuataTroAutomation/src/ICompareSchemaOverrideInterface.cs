namespace QuataTro.Automation
{
    /// <summary>
    /// Interface to use in order to override comparison checking of a particular 
    /// interface name. 
    /// </summary>
    public interface ICompareSchemaOverrideInterface
    {
        /// <summary>
        /// Returns whether or not to ignore the given interface name in a compare schema.
        /// </summary>
        /// <param name="interfaceName">Interface name of object being compared.</param>
        /// <returns>True means to ignore the object. False means to not ignore the object.</returns>
        bool IgnoreInterface(string interfaceName);

        /// <summary>
        /// Gets an alternate object implementation of the given interface name.
        /// </summary>
        /// <param name="interfaceName">Interface name of object to retrieve.</param>
        /// <returns>Alternate object implementation of requested interface.</returns>
        object GetCustomInterfaceImplementation(string interfaceName);
    }
}
