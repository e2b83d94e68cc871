/*
 * Sixteen named alarm colors, each fixed to a distinct integer code from 0 to 15.
 */
namespace CalleRia.EgdConfig
{
    public enum AlarmColor
    {
        /// <summary>
        /// Black is the default AlarmColor, since it has value zero.
        /// </summary>
        Black = 0,
        Red = 1,
        Lime = 2,
        Blue = 3,
        Maroon = 4,
        Green = 5,
        Purple = 6,
        White = 7,
        Teal = 8,
        Gray = 9,
        Olive = 10,
        Dark = 11,
        Rose = 12,
        Fuchsia = 13,
        Aqua = 14,
        Yellow = 15
    };
}
