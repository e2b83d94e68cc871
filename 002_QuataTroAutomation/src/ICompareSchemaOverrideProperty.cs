namespace QuataTro.Automation
{
    /// <summary>
    /// Interface to use in order to override comparison checking of a particular
    /// property name on a specific interface. 
    /// </summary>
    public interface ICompareSchemaOverrideProperty
    {
        /// <summary>
        /// Called to determine whether or not the given property name should be ignored
        /// when doing the schema comparison.
        /// </summary>
        bool IgnoreProperty(string propertyName);

        /// <summary>
        /// Called to determine whether the implementing class has a custom compare value
        /// set for the given property name.
        /// </summary>
        bool HasCustomCompareValue(string propertyName);

        /// <summary>
        /// Called to retrieve a custom compare value for the given property name.
        /// </summary>
        string GetCustomCompareValue(string propertyName);
    }
}
