/*
 * Orders boxed Color values for sorting by alpha first, then hue, then saturation, then
 * brightness, so fully opaque colors sort after translucent ones and colors of equal alpha group
 * by hue around the color wheel. Values that cannot be compared as colors are reported as equal.
 */
using System.Collections;
using System.Drawing;

namespace QuataTro.Util
{
    /// <summary>
    /// Provide color for compare operations
    /// </summary>
    public class ColorComparer : IComparer
    {
        // Compares colors by alpha, hue, saturation and brightness.
        public int Compare(object x, object y)
        {
            // A null or non-Color argument makes the unboxing cast throw, and the catch below
            // turns that into 0.
            try
            {
                Color first = (Color)x;
                Color second = (Color)y;

                // Color equality also compares name and kind, so named Red against
                // FromArgb(255,0,0) is not equal here; it still ends at 0 because every component
                // matches.
                if (first == second)
                    return 0;
                else if (first.A < second.A)
                    return -1;
                else if (first.A > second.A)
                    return 1;
                else
                {
                    if (first.GetHue() < second.GetHue())
                        return -1;
                    else if (first.GetHue() > second.GetHue())
                        return 1;
                    else
                    {
                        if (first.GetSaturation() < second.GetSaturation())
                            return -1;
                        else if (first.GetSaturation() > second.GetSaturation())
                            return 1;
                        else
                        {
                            if (first.GetBrightness() < second.GetBrightness())
                                return -1;
                            else if (first.GetBrightness() > second.GetBrightness())
                                return 1;
                            else return 0;
                        }
                    }
                }
            }
            catch
            {
                // Returning 0 lets a sort carry on rather than fail over a mismatched element.
                return 0;
            }
        }
    }
}
