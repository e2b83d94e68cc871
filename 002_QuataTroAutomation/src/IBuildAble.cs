namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to buildable objects.
    /// </summary>
    /// <remarks>
    /// Note that this interface supports the IValidateAble interface.
    /// </remarks>
    public interface IBuildAble : IValidateAble
    {
        /// <summary>
        /// Converts an object into a byte stream for building.  Note that the first call to Build will require
        /// that the user references an IBuildContext object (i.e. a pointer).  Subsequent calls within the
        /// same build should use the same build context.
        /// </summary>
        /// <param name="bldContext">
        /// IBuildContext interface that represents an allocated build context.
        /// </param>
        /// <returns>
        /// TRUE if successful.
        /// </returns>
        bool Build(ref IBuildContext bldContext);

    }
}
