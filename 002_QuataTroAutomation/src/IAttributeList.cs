using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to a collection of IAttribute objects.
    /// </summary>
    /// <remarks>
    /// Note that this interface supports the ISymbol interface.
    /// </remarks>
    public interface IAttributeList : ISymbolList
    {
        /// <summary>
        /// Gets the attribute with the given name.
        /// May return null if no attrib with the given name is found.
        /// </summary>
        IAttribute this[string name] { get; }

        /// <summary>
        /// Adds a new attribute with the given name.
        /// Throws an exception if an attribute with that name already exists.
        /// </summary>
        IAttribute Add(string name);

        /// <summary>
        /// Copies all the attributes into the given array.
        /// The array must be large enough to hold all the attributes.
        /// </summary>
        void CopyTo(IAttribute[] array);

        /// <summary>
        /// Copies the attributes into the given array, starting at index.
        /// The array must be large enough to hold all the attributes.
        /// </summary>
        void CopyTo(IAttribute[] array, int index);

        /// <summary>
        /// Returns a subset of this AttributeList that only contains the desired attributes.
        /// The order of the returned attributes will match the order given in the 'names'
        /// array. It is still the responsibility of the caller to RELEASE the contents
        /// and free the returned array.
        /// </summary>
        /// <param name="names">
        /// Array of AttributeObj names that should be part of the returned array. This
        /// array can also have duplicate named attributes to that the resulting array
        /// will have replicated (AddOberference'ed attributes).
        /// </param>
        /// <returns>
        /// Array of IAttribute's that match the requested names. The array will be
        /// ordered the same as the 'names' parameter. An empty array is returned if None
        /// of the 'names' were found. IAttribute's named 'NoAttrib' are returned for
        /// 'names' that could not be matched up to an Attribute.   It is the responsibility
        /// of the caller to release and free the returned array.
        /// </returns>
        IAttribute[] GetSubset(string[] names);
    }

}
