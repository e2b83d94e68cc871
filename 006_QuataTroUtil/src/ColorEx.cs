/*
 * Wraps a drawing Color with a display name taken from the TorbeRia resources, so list controls
 * show the translated name through ToString. The name is recomputed whenever the Color property is
 * set, which keeps it in step with the stored color. The static Compare orders wrapped colors by
 * alpha, hue, saturation and brightness. Any failure, such as a null argument, is reported as
 * equal.
 */
using System.Data;
using System.Text;
using System.Web;


namespace QuataTro.Util
{
    /// <summary>
    /// Pairs a Color with a display name translated through the TorbeRia resources.
    /// </summary>
    public class ColorEx
    {
        System.Drawing.Color m_Color;
        /// <summary>
        /// Holds the translated name, or the raw Color.Name when no resource exists for it.
        /// </summary>
        string m_AltColorName;

        public ColorEx(System.Drawing.Color color)
        {
            Color = color;
            // The Color setter has already filled the name; this call computes it again.
            SetAltColorName();
        }

        public System.Drawing.Color Color
        {
            get
            {
                return m_Color;
            }
            set
            {
                m_Color = value;
                // Every assignment refreshes the display name, so the name never describes an
                // older color.
                SetAltColorName();
            }
        }

        /// <summary>
        /// Unnamed colors have a hex string as their Name, which usually has no resource entry and
        /// is then shown as is.
        /// </summary>
        private void SetAltColorName()
        {
            //Get translated color name by using Resources/TorbeRia.resx file
            string translatedColorName = TorbeRia.ResourceManager.GetString(m_Color.Name);
            if (translatedColorName != null)
                m_AltColorName = translatedColorName;
            else
                m_AltColorName = Color.Name;
        }

        public string AltColorName
        {
            get
            {
                return m_AltColorName;
            }
        }

        public override string ToString()
        {
            return AltColorName;
        }

        /// <summary>
        /// Alpha is always 255 here.
        /// </summary>
        public static ColorEx FromArgb(int r, int g, int b)
        {
            System.Drawing.Color c = System.Drawing.Color.FromArgb(r, g, b);
            return new ColorEx(c);
        }

        /// <summary>
        /// A null x or y throws inside the try and yields 0.
        /// </summary>
        public static int Compare(ColorEx x, ColorEx y)
        {
            try
            {
                System.Drawing.Color first = x.Color;
                System.Drawing.Color second = y.Color;

                // Color equality also compares name and kind, so named Red and FromArgb(255,0,0)
                // differ here.
                if (first == second)
                    return 0;
                // Equal ARGB values catch the case above and return 0 before any hue arithmetic.
                if (first.ToArgb() == second.ToArgb()) 
                    return 0;
                else if (first.A < second.A)
                    return -1;
                else if (first.A > second.A)
                    return 1;

                // Hue is in degrees from 0 to 360, so at equal alpha, reds sort before greens and
                // greens before blues.
                if (first.GetHue() < second.GetHue())
                    return -1;
                else if (first.GetHue() > second.GetHue())
                    return 1;

                if (first.GetSaturation() < second.GetSaturation())
                    return -1;
                else if (first.GetSaturation() > second.GetSaturation())
                    return 1;

                if (first.GetBrightness() < second.GetBrightness())
                    return -1;
                else if (first.GetBrightness() > second.GetBrightness())
                    return 1;
                else return 0;
            }
            catch
            {
                // Failures compare as equal rather than interrupting a sort.
                return 0;
            }
        }
    }
}
