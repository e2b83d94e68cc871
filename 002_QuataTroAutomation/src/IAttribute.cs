using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface used to access data related to the AttributeObj stored
    /// in the hierarchy.
    /// </summary>
    /// <remarks>
    /// Note that this interface supports the ISymbol interface.
    /// </remarks>
    public interface IAttribute : IConfigurableSymbol
    {
        /// <summary>
        /// Boolean Attribute Value
        /// </summary>
        bool BoolValue { get; }

        /// <summary>
        /// Numeric (short, int, float,  double)Value
        /// </summary>
        double NumValue { get; }

        /// <summary>
        /// Bool may be used to indicate that the value is prompted at instantiation.
        /// </summary>
        bool PromptForInput { get; set; }

        /// <summary>
        /// String Attribute Value
        /// </summary>
        object StringValue { get; }
    }
}
