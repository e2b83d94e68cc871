/*
 * Stores a settings object's instance fields as text values keyed by field name, under Path, in a
 * shared memory-mapped settings store chosen by the object's category. Load switches to invariant
 * culture and reads each field from the store; a field missing there is taken from the registry
 * hive matching the category and copied into the store, or else the field's current value is
 * written as its default. Save writes each non-null field through GetValue and then calls
 * Settings.DelayedPersist. GetValue and SetValue are the two halves of the text round trip, and
 * the registry routines let callers read or write a given key directly.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO;
using QuataTro.Automation;


namespace QuataTro.Util
{
    /// <summary>
    /// Subclasses declare plain fields; each instance field not marked [NonSerialized] becomes one
    /// named value, and nested SettingsObject fields are neither read nor filled in.
    /// </summary>
    public class SettingsObject
    {
        /// <summary>
        /// Picks the store used by Load and Save, and the registry hive the memory-mapped load
        /// falls back to; Application has no hive fallback.
        /// </summary>
        private SettingsCategory m_Category;
        /// <summary>
        /// Names both the path context opened in the memory-mapped store and the registry key read
        /// as fallback.
        /// </summary>
        private string m_Path;

        private SettingsCategory Category { get { return m_Category; } }
        public string Path { get { return m_Path; } set { m_Path = value; } }

        public SettingsObject(SettingsCategory category, string path)
        {
            m_Category = category;
            m_Path = path;
        }

        public SettingsObject(SettingsCategory category, string path, string productNameOverride)
            : this(category, path)
        {
            m_ProductNameOverride = productNameOverride;
        }
        /// <summary>
        /// Passed to Settings.GetCurrentUserApplicationSettings; it stays null when the
        /// two-argument constructor is used.
        /// </summary>
        private string m_ProductNameOverride;

        /// <summary>
        /// Registry absent gives a default write-back of the field's current value (Color by Name,
        /// others by ToString); registry present is parsed by field type. No culture switch is done
        /// here, so numbers parse in the caller's current culture.
        /// </summary>
        protected void LoadFieldsFromRegistry(RegSettings regKey, bool bPrivateFields)
        {
            FieldInfo[] fis = GetType().GetFields(
                BindingFlags.Instance |
                (bPrivateFields ? BindingFlags.NonPublic : BindingFlags.Public));

            foreach (FieldInfo fi in fis)
            {
                // [NonSerialized] fields are skipped here and in every other loader and saver.
                if (fi.IsNotSerialized)
                    continue;
                object regVal = regKey.GetValue(fi.Name);
                object instVal = fi.GetValue(this);
                if (regVal == null)
                {
                    if (instVal != null)
                    {
                        if (instVal.GetType() == typeof(Color))
                        {
                            regKey.SetValue(fi.Name, ((Color)instVal).Name);
                        }
                        else
                        {
                            regKey.SetValue(fi.Name, instVal.ToString());
                        }
                    }
                }
                else
                {
                    try
                    {
                        string sVal = regVal.ToString();
                        if (fi.FieldType == typeof(string))
                        {
                            fi.SetValue(this, sVal);
                        }
                        else if (fi.FieldType == typeof(int))
                        {
                            fi.SetValue(this, int.Parse(sVal));
                        }
                        else if (fi.FieldType == typeof(uint))
                        {
                            fi.SetValue(this, uint.Parse(sVal));
                        }
                        else if (fi.FieldType == typeof(short))
                        {
                            fi.SetValue(this, short.Parse(sVal));
                        }
                        else if (fi.FieldType == typeof(ushort))
                        {
                            fi.SetValue(this, ushort.Parse(sVal));
                        }
                        else if (fi.FieldType.BaseType == typeof(Enum))
                        {
                            fi.SetValue(this, Enum.Parse(fi.FieldType, sVal));
                        }
                        else if (fi.FieldType == typeof(double))
                        {
                            fi.SetValue(this, double.Parse(sVal));
                        }
                        else if (fi.FieldType == typeof(float))
                        {
                            // The literal "NaN" is mapped directly rather than depending on the
                            // current culture's NaN symbol.
                            if (sVal == "NaN")
                            {
                                fi.SetValue(this, float.NaN);
                            }
                            else
                            {
                                fi.SetValue(this, float.Parse(sVal));
                            }
                        }
                        else if (fi.FieldType == typeof(bool))
                        {
                            fi.SetValue(this, bool.Parse(sVal));
                        }
                        else if (fi.FieldType == typeof(Point))
                        {
                            fi.SetValue(this, ParsePoint(sVal));
                        }
                        else if (fi.FieldType == typeof(Size))
                        {
                            fi.SetValue(this, ParseSize(sVal));
                        }
                        else if (fi.FieldType == typeof(RectangleF))
                        {
                            fi.SetValue(this, ParseRectangleF(sVal));
                        }
                        else if (fi.FieldType == typeof(Color))
                        {
                            try
                            {
                                // A name that is not a known color falls through to hex ARGB:
                                // "ff0000ff" parses to -16776961 and gives opaque blue; text that
                                // is neither raises FormatException and the field becomes
                                // Color.Empty.
                                Color c = Color.FromName(sVal);
                                if (!c.IsKnownColor)
                                {
                                    c = Color.FromArgb(
                                        int.Parse(sVal, NumberStyles.HexNumber));
                                }
                                fi.SetValue(this, c);
                            }
                            catch (FormatException)
                            {
                                fi.SetValue(this, Color.Empty);
                            }
                        }
                        else if (fi.FieldType.IsSubclassOf(typeof(SettingsObject)))
                        {
                        }
                        else
                        {
                            // Any other field type with a stored value raises GEException instead
                            // of being skipped.
                            throw new GEException(BelroBex.UnsupportedSettingsType);
                        }
                    }
                    catch (System.FormatException)
                    {
                        if (instVal != null)
                        {
                            regKey.SetValue(fi.Name, instVal.ToString());
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        if (instVal != null)
                        {
                            regKey.SetValue(fi.Name, instVal.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lookup order per field: the store's value wins; else a registry value from the hive
        /// matching Category, copied into the store and applied; else the field's current value is
        /// written to the store as its default. The path context is disposed by the using block.
        /// </summary>
        private void LoadFieldsFromMemoryMappedFile(SettingsMemoryMappedFile mmf, bool bPrivateFields)
        {
            using (SettingsMemoryMappedFile.PathContext ctx = mmf.CreatePathContext(Path))
            {
                FieldInfo[] fis = GetType().GetFields(
                    BindingFlags.Instance |
                    (bPrivateFields ? BindingFlags.NonPublic : BindingFlags.Public));

                foreach (FieldInfo fi in fis)
                {
                    if (fi.IsNotSerialized)
                        continue;
                    string sVal;
                    // An absent entry is detected by sVal being null, not by the method's return
                    // value.
                    ctx.TryGetValue(fi.Name, out sVal);
                    object instVal = fi.GetValue(this);
                    if (sVal == null)
                    {
                        // Application and None leave regKey null, so for them only the store and
                        // the field default count.
                        RegSettings regKey = null;
                        switch (Category)
                        {
                            case SettingsCategory.CurrentUser:
                                regKey = new RegSettingsCU(Path, false);
                                break;
                            case SettingsCategory.LocalMachine:
                                regKey = new RegSettingsLM(Path, false);
                                break;
                        }
                        if (regKey != null && regKey.Key != null)
                        {
                            object regVal = regKey.GetValue(fi.Name);
                            if (regVal != null)
                            {
                                ctx.SetValue(fi.Name, regVal.ToString());
                                SetValue(regVal.ToString(), fi);
                                // Skips the default write below so the value just copied from the
                                // registry is not overwritten.
                                continue;
                            }
                        }
                        if (instVal != null)
                        {
                            // Written through GetValue so colors land in the form SetValue reads
                            // back.
                            ctx.SetValue(fi.Name, GetValue(fi, instVal));
                        }
                    }
                    else
                    {
                        SetValue(sVal, fi);
                    }
                }
            }
        }

        /// <summary>
        /// Named colors are written by name, other colors as signed decimal ARGB:
        /// Color.FromArgb(255, 0, 0, 255) is not a named color and gives "-16776961". Other types
        /// use ToString in the current culture, which Load and the savers set to invariant. Null
        /// field or value gives null.
        /// </summary>
        protected string GetValue(FieldInfo fi, object value)
        {
            if (fi == null || value == null)
                return null;
            if (fi.FieldType == typeof(Color))
            {
                Color c = (Color)value;
                return c.IsNamedColor ? ((Color)value).Name : ((Color)value).ToArgb().ToString();
            }
            else if (fi.FieldType == typeof(ColorEx))
            {
                Color c = ((ColorEx)value).Color;
                return c.IsNamedColor ? ((ColorEx)value).Color.Name : ((ColorEx)value).Color.ToArgb().ToString();
            }
            else
            {
                return value.ToString();
            }
        }
        /// <summary>
        /// Inverse of GetValue for store text; unlike the registry loader, parse exceptions for
        /// numbers, enums, bools and geometry types are not caught here and propagate out through
        /// Load.
        /// </summary>
        protected void SetValue(string sval, FieldInfo fi)
        {
            if (fi.FieldType == typeof(string))
            {
                fi.SetValue(this, sval);
            }
            else if (fi.FieldType == typeof(int))
            {
                fi.SetValue(this, int.Parse(sval));
            }
            else if (fi.FieldType == typeof(uint))
            {
                fi.SetValue(this, uint.Parse(sval));
            }
            else if (fi.FieldType == typeof(short))
            {
                fi.SetValue(this, short.Parse(sval));
            }
            else if (fi.FieldType == typeof(ushort))
            {
                fi.SetValue(this, ushort.Parse(sval));
            }
            else if (fi.FieldType.BaseType == typeof(Enum))
            {
                fi.SetValue(this, Enum.Parse(fi.FieldType, sval));
            }
            else if (fi.FieldType == typeof(double))
            {
                fi.SetValue(this, double.Parse(sval));
            }
            else if (fi.FieldType == typeof(float))
            {
                if (sval == "NaN")
                {
                    fi.SetValue(this, float.NaN);
                }
                else
                {
                    fi.SetValue(this, float.Parse(sval));
                }
            }
            else if (fi.FieldType == typeof(bool))
            {
                fi.SetValue(this, bool.Parse(sval));
            }
            else if (fi.FieldType == typeof(Point))
            {
                fi.SetValue(this, ParsePoint(sval));
            }
            else if (fi.FieldType == typeof(Size))
            {
                fi.SetValue(this, ParseSize(sval));
            }
            else if (fi.FieldType == typeof(RectangleF))
            {
                fi.SetValue(this, ParseRectangleF(sval));
            }
            else if (fi.FieldType == typeof(Color))
            {
                // Any exception while setting a Color is swallowed and the field keeps its
                // previous value.
                try
                {
                    int iVal = 0;
                    // Decimal text is tried first, so "-16776961" becomes an ARGB color while
                    // "Red" fails TryParse and goes to FromName.
                    if (int.TryParse(sval, out iVal))
                    {
                        fi.SetValue(this, Color.FromArgb(iVal));
                    }
                    else
                    {
                        fi.SetValue(this, Color.FromName(sval));
                    }
                }
                catch
                {
                }
            }
            else if (fi.FieldType == typeof(ColorEx))
            {
                try
                {
                    int iVal = 0;
                    if (int.TryParse(sval, out iVal))
                    {
                        fi.SetValue(this, new ColorEx(Color.FromArgb(iVal)));
                    }
                    else
                    {
                        fi.SetValue(this, new ColorEx(Color.FromName(sval)));
                    }
                }
                catch (Exception ex)
                {
                    // ColorEx failures are only logged; the field keeps its previous value.
                    JalmeDor.WriteLine("ColorEx from name error in PropertySettings, error :" + ex.Message);
                }
            }
            else if (fi.FieldType.IsSubclassOf(typeof(SettingsObject)))
            {
            }
            else
            {
                throw new GEException(BelroBex.UnsupportedSettingsType);
            }
        }

        public virtual void Load()
        {
            Load(false);
        }
        /// <summary>
        /// Invariant culture is set for the whole load so values such as "1.5" parse with '.'
        /// whatever the user's locale, and the finally block restores the caller's culture even
        /// when a field throws. LocalMachine and Application share
        /// Settings.ApplicationSettingsData; None does nothing; any other category throws.
        /// </summary>
        public virtual void Load(bool bPrivateFields)
        {
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                switch (Category)
                {
                    case SettingsCategory.CurrentUser:
                        LoadFieldsFromMemoryMappedFile(CurrentUserApplicationSettings, bPrivateFields);
                        break;
                    case SettingsCategory.LocalMachine:
                    case SettingsCategory.Application:
                        LoadFieldsFromMemoryMappedFile(Settings.ApplicationSettingsData, bPrivateFields);
                        break;
                    case SettingsCategory.None:
                        break;
                    default:
                        throw new GEException(BelroBex.UnsupportedSettingsType);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = ci;
            }
        }

        /// <summary>
        /// Null fields are not written, so their existing registry values stay unchanged; colors
        /// are stored in the GetValue form.
        /// </summary>
        public void SaveFieldsToRegistry(RegSettings regKey, bool bPrivateFields)
        {
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                FieldInfo[] fis = GetType().GetFields(
                    BindingFlags.Instance |
                    (bPrivateFields ? BindingFlags.NonPublic : BindingFlags.Public));

                foreach (FieldInfo fi in fis)
                {
                    if (fi.IsNotSerialized)
                        continue;
                    object objval = fi.GetValue(this);
                    if (objval != null)
                    {
                        regKey.SetValue(fi.Name, GetValue(fi, objval));
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = ci;
            }
        }

        /// <summary>
        /// The path context is created before the try and disposed in finally together with the
        /// culture restore. The empty catch ends the loop silently on the first exception, leaving
        /// later fields unwritten.
        /// </summary>
        public void SaveFieldsToMemoryMappedFile(SettingsMemoryMappedFile mmf, bool bPrivateFields)
        {
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            SettingsMemoryMappedFile.PathContext ctx = mmf.CreatePathContext(Path);
            try
            {
                FieldInfo[] fis = GetType().GetFields(
                    BindingFlags.Instance |
                    (bPrivateFields ? BindingFlags.NonPublic : BindingFlags.Public));

                foreach (FieldInfo fi in fis)
                {
                    if (fi.IsNotSerialized)
                        continue;
                    object objval = fi.GetValue(this);
                    if (objval != null)
                    {
                        ctx.SetValue(fi.Name, GetValue(fi, objval));
                    }
                }
            }
            catch
            { }
            finally
            {
                ctx.Dispose();
                Thread.CurrentThread.CurrentCulture = ci;
            }
        }

        public virtual void Save()
        {
            Save(false);
        }
        /// <summary>
        /// Culture switching is left to SaveFieldsToMemoryMappedFile; both store categories then
        /// call Settings.DelayedPersist, None writes nothing and unknown categories throw.
        /// </summary>
        public virtual void Save(bool bPrivateFields)
        {
            switch (Category)
            {
                case SettingsCategory.CurrentUser:
                    SaveFieldsToMemoryMappedFile(CurrentUserApplicationSettings, bPrivateFields);
                    Settings.DelayedPersist();
                    break;
                case SettingsCategory.LocalMachine:
                case SettingsCategory.Application:
                    SaveFieldsToMemoryMappedFile(Settings.ApplicationSettingsData, bPrivateFields);
                    Settings.DelayedPersist();
                    break;
                case SettingsCategory.None:
                    break;
                default:
                    throw new GEException(BelroBex.UnsupportedSettingsType);
            }
        }
        /// <summary>
        /// Accepts exactly the Point.ToString form with no spaces: "{X=10,Y=-3}" gives Point(10,
        /// -3); anything else throws GEException.
        /// </summary>
        public static Point ParsePoint(string text)
        {
            if (!Regex.IsMatch(text, @"^{X=\-?\d+,Y=\-?\d+}$"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, "System.Drawing.Point");
            }
            Match m = Regex.Match(text, @"^{X=(?<xval>\-?\d+),Y=(?<yval>\-?\d+)}$");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, "System.Drawing.Point");
            }
            string xstr = m.Groups["xval"].Value;
            string ystr = m.Groups["yval"].Value;
            return new Point(int.Parse(xstr), int.Parse(ystr));
        }
        /// <summary>
        /// Expects the Size.ToString form with one space after the comma: "{Width=640, Height=480}"
        /// gives Size(640, 480).
        /// </summary>
        public static Size ParseSize(string text)
        {
            if (!Regex.IsMatch(text, @"^{Width=\-?\d+, Height=\-?\d+}$"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, "System.Drawing.Point");
            }
            Match m = Regex.Match(text, @"^{Width=(?<xval>\-?\d+), Height=(?<yval>\-?\d+)}$");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, "System.Drawing.Point");
            }
            string xstr = m.Groups["xval"].Value;
            string ystr = m.Groups["yval"].Value;
            return new Size(int.Parse(xstr), int.Parse(ystr));
        }
        /// <summary>
        /// The pattern has no closing $, so text after the closing brace is ignored; values are
        /// digits and dots only, so exponent forms such as 1E+10 are rejected. Example:
        /// "{X=1.5,Y=2,Width=10,Height=4.25}" parses in the current culture.
        /// </summary>
        public static RectangleF ParseRectangleF(string text)
        {
            if (!Regex.IsMatch(text, @"^{X=\-?[0-9\.]+,Y=\-?[0-9\.]+,Width=\-?[0-9\.]+,Height=\-?[0-9\.]+}"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, "System.Drawing.RectangleF");
            }
            Match m = Regex.Match(text, @"^{X=(?<xval>\-?[0-9\.]+),Y=(?<yval>\-?[0-9\.]+),Width=(?<wval>\-?[0-9\.]+),Height=(?<hval>\-?[0-9\.]+)}");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, "System.Drawing.RectangleF");
            }
            string xstr = m.Groups["xval"].Value;
            string ystr = m.Groups["yval"].Value;
            string wstr = m.Groups["wval"].Value;
            string hstr = m.Groups["hval"].Value;
            return new RectangleF(float.Parse(xstr), float.Parse(ystr), float.Parse(wstr), float.Parse(hstr));
        }

        /// <summary>
        /// Fetched from Settings on each access, keyed by the product-name override, which may be
        /// null.
        /// </summary>
        public SettingsMemoryMappedFile CurrentUserApplicationSettings
        {
            get
            {
                return Settings.GetCurrentUserApplicationSettings(m_ProductNameOverride);
            }
        }
    }


    /// <summary>
    /// Fixes the category to LocalMachine, so Load reads Settings.ApplicationSettingsData and falls
    /// back to RegSettingsLM under the given path.
    /// </summary>
    public class LocalMachineSettings : SettingsObject
    {
        public LocalMachineSettings(string path)
            : base(SettingsCategory.LocalMachine, path)
        {
        }
    }


}
