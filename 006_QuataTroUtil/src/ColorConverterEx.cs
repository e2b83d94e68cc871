/*
 * Extends the standard color converter so that a string it rejects is parsed as a list of channel
 * assignments, such as the "Color [A=128, R=10, G=20, B=30]" form that Color.ToString gives for
 * unnamed colors. The base converter is always tried first. The fallback is used only for strings,
 * and any other rejected value rethrows the base converter's exception. Conversion to other types
 * is left to the base class.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Drawing;

namespace QuataTro.Util
{
    public class ColorConverterEx : ColorConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                // The base converter accepts named colors and its own formats; anything it cannot
                // read falls to the catch.
                return base.ConvertFrom(context, culture, value);
            }
            catch
            {
                if (value is string)
                {


                    // These are the defaults for channels the string omits, so "R=10" alone yields
                    // opaque FromArgb(255, 10, 0, 0).
                    int a = 255;
                    int r = 0;
                    int g = 0;
                    int b = 0;


                    // Example: "Color [A=128, R=10, G=20, B=30]" splits into "Color [A=128", "
                    // R=10", " G=20" and " B=30]".
                    string[] strArray = ((string)value).Split(new char[] { ',' });
                    foreach (string str2 in strArray)
                    {
                        // Pieces without an '=' give a single element and are skipped.
                        string[] strArray2 = str2.Split(new char[] { '=' });
                        if (strArray2.Length > 1)
                        {
                            string a1 = strArray2[0].Trim();
                            if (a1.Length > 0)
                            {
                                // Only the last character of the key is kept, so "Color [A"
                                // becomes "A" and a lowercase "r" becomes "R".
                                a1 = a1.Substring(a1.Length - 1).ToUpper();
                            }
                            // Strips the closing bracket left on the last piece, so "30]" parses
                            // as 30.
                            string s = strArray2[1].TrimEnd(new char[] { ' ', ']' });
                            int i = 0;
                            try
                            {
                                i = int.Parse(s);
                            }
                            catch
                            {
                                // A value that is not an integer leaves that channel at its
                                // default.
                                continue;
                            }
                            // If a key appears more than once, the later value wins. Keys other
                            // than A, R, G and B are ignored.
                            if (string.Compare(a1, "A") == 0)
                                a = i;
                            else if (string.Compare(a1, "R") == 0)
                                r = i;
                            else if (string.Compare(a1, "G") == 0)
                                g = i;
                            else if (string.Compare(a1, "B") == 0)
                                b = i;

                        }
                    }
                    // Color.FromArgb throws ArgumentException when a channel is outside 0 to 255.
                    return Color.FromArgb(a, r, g, b);

                }
                else
                {
                    // Rethrows the original exception from the base converter with its stack
                    // intact.
                    throw;
                }

            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }


    }


}
