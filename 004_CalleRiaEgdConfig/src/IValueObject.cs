using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define the interface used to fetch the value of an exchange variable.
    /// </summary>
    public interface IValueObject
    {
        /// <summary>
        /// Returns the value of an exchange variable obtained from an OpcClientServer object.
        /// </summary>
        /// <param name="symAttr">The exchange variable symbol attributes (name, type).</param>
        /// <param name="server">The OpcClientServer object.</param>
        /// <returns>Returns the value of the specified exchange variable.</returns>
        object GetValue(EgdSymbolAttribute symAttr, OpcClientServer server);
    }
}
