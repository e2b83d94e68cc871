using System.Drawing;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface that is used to access data related to the AlarmClassObj stored
    /// in the hdfs file (intrinsic alarm classes) or the conf file (custom alarm classes).
    /// </summary>
    public interface IAlarmClass
    {
        /// <summary>
        /// Alarm class name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Alarm class description.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Customer language alarm class description.
        /// </summary>
        string DescriptionAlt { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Normal" condition. Normal foreground.
        /// </summary>
        Color NormalForegroundColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Normal" condition. Normal background.
        /// </summary>
        Color NormalBackgroundColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Normal" condition. Normal outer border.
        /// </summary>
        Color NormalOuterBorderColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Normal" condition. Normal inner border.
        /// </summary>
        Color NormalInnerBorderColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Alarmed" condition. Alarm foreground.
        /// </summary>
        Color AlarmForegroundColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Alarmed" condition. Alarm background.
        /// </summary>
        Color AlarmBackgroundColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Unacknowledged
        /// -Alarmed" condition. Active outer border.
        /// </summary>
        Color ActiveOuterBorderColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the Unacknowledged
        /// -Alarmed" condition. Active inner border.
        /// </summary>
        Color ActiveInnerBorderColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Acknowledged
        /// -Normal" condition. Ack foreground.
        /// </summary>
        Color AckForegroundColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Acknowledged
        /// -Normal" condition. Ack background.
        /// </summary>
        Color AckBackgroundColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Acknowledged
        /// -Normal" condition. Ack outer border.
        /// </summary>
        Color AckOuterBorderColor { get; set; }

        /// <summary>
        /// Describes normal alarm symbol colors. This is the "Acknowledged
        /// -Normal" condition. Ack inner border.
        /// </summary>
        Color AckInnerBorderColor { get; set; }

        /// <summary>
        /// Describes out of service alarm symbol colors. This is the "Out of
        /// Service" condition in the runtime. Out of service foreground.
        /// </summary>
        Color OutOfServiceForegroundColor { get; set; }

        /// <summary>
        /// Describes out of service alarm symbol colors. This is the "Out of
        /// Service" condition in the runtime. Out of service background.
        /// </summary>
        Color OutOfServiceBackgroundColor { get; set; }

        /// <summary>
        /// Alarm priority (0-255).
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Determines if prioritization is enabled for this alarm class.
        /// </summary>
        /// <remarks>
        /// TRUE - symbol priority in alarm list = active severity + alarm class priority.
        /// FALSE - symbol priority in alarm list = alarm class priority.
        /// </remarks>
        bool EnablePriorityInSymbol { get; set; }

        /// <summary>
        /// Determines if alarms of this class will blink in the real-time alarm list. If
        /// blink is enabled, the alarm symbol, text, and checkbox will alternate between
        /// the two color sets for blink.
        /// </summary>
        bool BlinkEnabled { get; set; }

        /// <summary>
        /// Describes blinking alarm symbol colors. This is the "Unacknowledged
        /// -Alarm" condition. Blink foreground.
        /// </summary>
        Color BlinkForegroundColor { get; set; }

        /// <summary>
        /// Describes blinking alarm symbol colors. This is the "Unacknowledged
        /// -Alarm" condition. Blink background.
        /// </summary>
        Color BlinkBackgroundColor { get; set; }

        /// <summary>
        /// Describes blinking alarm symbol colors. This is the "Unacknowledged
        /// -Alarm" condition. Blink outer border.
        /// </summary>
        Color BlinkOuterBorderColor { get; set; }

        /// <summary>
        /// Describes blinking alarm symbol colors. This is the "Unacknowledged
        /// -Alarm" condition. Blink inner border.
        /// </summary>
        Color BlinkInnerBorderColor { get; set; }

        /// <summary>
        /// Determines if the alarm class is one of 3 intrinsic alarm classes - watch,
        /// advisory, or critical.
        /// </summary>
        bool IsIntrinsic { get; }

        /// <summary>
        /// Sound file reference (*.wav). Sound file used with this alarm class.
        /// </summary>
        string SoundReference { get; set; }

        /// <summary>
        /// Alarm symbol for this alarm class.
        /// </summary>
        AlarmSymbolShapes AlarmSymbol { get; }
    }
}
