using System.Globalization;

namespace QuataTro.Util
{
    /// <summary>
    /// These methods reject group separators, so text such as "1,234.5" fails in a culture that
    /// uses a comma for grouping.
    /// </summary>
    public static class ConvertExtensionMethods
    {
        /// <summary>
        /// Converts representation of double value to double. Group separators (like thousand separator or monetary separator) are not allowed.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ToDoubleNoGroups(this string value)
        {
            // Null gives 0.0 rather than an exception. Any other text that cannot be parsed still
            // throws a FormatException.
            return value==null ? 0.0d 
                : double.Parse(value, NumberStyles.Float, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Checks for valid value of double type. Current UI culture settings are used. Group separators (like thousand separator or monetary separator) are not allowed.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValidDoubleNoGroups(this string value)
        {
            if (value == null)
                return false;
            double d = 0.0d;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentUICulture, out d))
                return true;
            return false;
        }

        /// <summary>
        /// Converts representation of float value to float. Group separators (like thousand separator or monetary separator) are not allowed.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float ToFloatNoGroups(this string value)
        {
            return value==null ? 0.0f 
                : float.Parse(value, NumberStyles.Float, CultureInfo.CurrentUICulture);
        }
        /// <summary>
        /// Float version of IsValidDoubleNoGroups, with the same null and culture rules.
        /// </summary>
        public static bool IsValidFloatNoGroups(this string value)
        {
            if (value == null)
                return false;
            float d = 0.0f;
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentUICulture, out d))
                return true;
            return false;
        }


    }
}
