namespace QuataTro.Automation
{
    using System;
    using System.Collections;

    /// <summary>
    /// Interface used to access a profiling frame.
    /// </summary>
    public interface IProfilerList : IDisposable
    {
        /// <summary>
        /// Add a profiling list.
        /// </summary>
        /// <param name="frameMultiplier">The number of base frames that correspond the with duration of the
        /// profiling frame during which data is accumulated.</param>
        /// <param name="numFrames">The number of profile frames the profiling data is spread across.</param>
        /// <param name="startFrame">The base frame at which the profiling data should start accumulating.</param>
        /// <param name="taskNames">The task's whose profiling data is desired.</param>
        /// <param name="target">A delegate the method will call with resulting data.</param>
        /// <returns>A value indicating success, or failure.</returns>
        bool AddProfilerList(ushort frameMultiplier, ushort numFrames, ushort startFrame, ArrayList taskNames, ProfilerDelegate target);

        /// <summary>
        /// Remove a profiling list.
        /// </summary>
        /// <returns>A value indicating success, or failure.</returns>
        bool DeleteProfilerList();
    }
}
