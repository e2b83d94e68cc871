using System.Drawing;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface that is used to access data related to the AlarmFeatureObj stored
    /// in the hdfs file (intrinsic alarm features) or the conf file (custom alarm features).
    /// </summary>
    public interface IAlarmFeature
    {
        /// <summary>
        /// System wide unique name WITHOUT any control characters (broken bar).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Symbol associated with this alarm feature.
        /// </summary>
        AlarmSymbolShapes Symbol { get; set; }

        /// <summary>
        /// Foreground color.
        /// </summary>
        Color ForegroundColor { get; set; }

        /// <summary>
        /// Background color.
        /// </summary>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Compares the current alarm feature with the given alarm feature
        /// and returns true if they are equivalent.
        /// </summary>
        bool Equals(IAlarmFeature other);

        /// <summary>
        /// Outer border color.
        /// </summary>
        Color OuterBorderColor { get; set; }

        /// <summary>
        /// Inner border color.
        /// </summary>
        Color InnerBorderColor { get; set; }

    }
}
