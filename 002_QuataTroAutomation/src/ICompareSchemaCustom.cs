namespace QuataTro.Automation
{
    /// <summary>
    /// Interface used to swap out different objects to use during the 
    /// schema compare.
    /// </summary>
    public interface ICompareSchemaCustom
    {
        /// <summary>
        /// Returns the object to compare in place of the implementing object during a schema
        /// compare.
        /// </summary>
        object GetCustomTargetObject();
    }
}
