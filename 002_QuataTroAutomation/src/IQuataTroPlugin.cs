using System.ComponentModel;

namespace QuataTro.Automation
{
    /// <summary>
    /// Plugin identity; the host checks ToolType, Role and the version range.
    /// </summary>
    public interface IQuataTroPlugin
    {
        [Description("Name of the plungin."), ReadOnly(true)]
        string Name { get; }
        /// <summary>
        /// Tool type and role identify the plugin to the host.
        /// </summary>
        string ToolType { get; }
        string Role { get; }
        /// <summary>
        /// The plugin declares the range of tool versions it supports.
        /// </summary>
        string MinimumToolVersion { get; }
        string MaximumToolVersion { get; }
        /// <summary>
        /// Returns the fullner type name of the plugin's Factory type.
        /// </summary>
        string FactoryTypeName { get; }
        /// <summary>
        /// Combination of FeatureFlags values.
        /// </summary>
        int FeatureFlags { get; }
    }
}
