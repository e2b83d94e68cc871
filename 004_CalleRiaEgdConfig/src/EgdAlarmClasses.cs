using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Reflection;

using QuataTro.Util;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    public class EgdAlarmClasses : EgdCoeExtesionableBase, IEgdAlarmClasses, IEnumerable<IAlarmClass>, IEnumerable, IXmlSerialize, IXmlSerializable
    {
        #region Construction
        static EgdAlarmClasses()
        {
            // Runs once, before the first use of the type, so the root element name is registered
            // before any XML is read or written.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdAlarmClasses), XmlElementName);
        }
        public EgdAlarmClasses()
        {
            // Names are matched case-insensitively, so "High" and "HIGH" are one entry; every
            // lookup, Add and Remove follows this rule.
            m_AlarmClasses = new Dictionary<string, IEgdAlarmClass>(StringComparer.InvariantCultureIgnoreCase);
        }
        #endregion

        public const string XmlElementName = "AlarmClasses";
        public const string XmlConfigExtensionCode = "MasterAlarms";

        #region IXmlSerializable Members
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // initialize:
            if (base.ImportXmlElement(reader)) return true;

            // The element name test is case-sensitive. The class is filled by the reader before
            // Add, so Add sees its real name; a later element repeating a name is dropped
            // silently.
            if (reader.Name == "AlarmClass")
            {
                EgdAlarmClass alarmClass = new EgdAlarmClass("");
                reader.Import(alarmClass);
                this.Add(alarmClass);
                return true;
            }

            return false;
        }

        /// <summary> Export all attribute-type fields to the user.
        /// </summary>                
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // initialize:
            base.ExportXmlAttributes(writer);
        }
        /// <summary> Import all attribute-type fields from the user.
        /// </summary>                
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // An empty set writes no AlarmClass elements, but the config extensions below are
            // still written.
            if (this.Count > 0)
            {
                // Sorting by name makes the output order independent of dictionary order. The copy
                // cannot collide on keys, because the source already rejects names differing only
                // in case.
                var sortedList = new SortedDictionary<string, IEgdAlarmClass>(m_AlarmClasses);
                // Every stored entry must be an EgdAlarmClass, or this cast throws; the same holds
                // for the other loops over the set.
                foreach (EgdAlarmClass alarmClass in sortedList.Values)
                {
                    writer.Export(alarmClass, "AlarmClass");
                }
            }

            ExportConfigExtensions(writer);
        }
        #endregion

        public void ShiftMagentaColor()
        {
            // Magenta (255,255,0,255) becomes (255,255,0,254), one blue step off, so it no longer
            // matches Magenta by ARGB value.
            Color shiftedMagenta = Color.FromArgb(Color.Magenta.A, Color.Magenta.R, Color.Magenta.G, Color.Magenta.B - 1);

            PropertyInfo[] properties = typeof(EgdAlarmClass).GetProperties();
            foreach (EgdAlarmClass alarmClass in this)
            {
                foreach (PropertyInfo prop in properties)
                {
                    if (prop.PropertyType == typeof(Color))
                    {
                        Color color = (Color)prop.GetValue(alarmClass, null);
                        // ToArgb compares value only, so named Magenta and an ARGB-built magenta
                        // both match. Read-only Color properties stay magenta.
                        if (color.ToArgb() == Color.Magenta.ToArgb())
                        {
                            if (prop.CanWrite)
                            {
                                prop.SetValue(alarmClass, shiftedMagenta, null);
                            }
                        }
                    }
                }
            }
        }
        public bool Compare(IEgdAlarmClasses alarmclasses)
        {
            // A null argument returns false rather than throwing.
            if (alarmclasses == null || this.Count != alarmclasses.Count)
            {
                return false;
            }

            foreach (EgdAlarmClass alarmclass in this)
            {
                if (!alarmclasses.Contains(alarmclass.Name))
                {
                    return false;
                }

                if (!alarmclass.Compare(alarmclasses[alarmclass.Name]))
                {
                    return false;
                }
            }
            // The second pass uses the other set's Compare on each pair, so the result does not
            // depend on which set the call is made on.
            foreach (EgdAlarmClass alarmclass in (IEnumerable<IAlarmClass>)alarmclasses)
            {
                if (!this.Contains(alarmclass.Name))
                {
                    return false;
                }

                if (!alarmclass.Compare(this[alarmclass.Name]))
                {
                    return false;
                }
            }

            return true;
        }

        #region I - IEgdAlarmClasses
        public IEgdAlarmClass this[string name]
        {
            get
            {
                IEgdAlarmClass ret;
                // Unknown names return null; a null name throws from the dictionary.
                m_AlarmClasses.TryGetValue(name, out ret);
                return ret;
            }
        }
        public IEnumerator GetEnumerator() { return m_AlarmClasses.Values.GetEnumerator(); }
        public int Count { get { return m_AlarmClasses.Count; } }
        public void Remove(IEgdAlarmClass alarmClass) { Remove(alarmClass.Name); }
        /// <summary>
        /// Removing an unknown name does nothing.
        /// </summary>
        public void Remove(string name) { if (m_AlarmClasses.ContainsKey(name)) m_AlarmClasses.Remove(name); }
        public bool Contains(string name) { return m_AlarmClasses.ContainsKey(name); }
        public void Clear() { m_AlarmClasses.Clear(); }
        /// <summary>
        /// When the name already exists in any case, the stored entry is kept and the argument is
        /// returned anyway, not the stored one.
        /// </summary>
        public IEgdAlarmClass Add(IEgdAlarmClass alarmClass) { if (!m_AlarmClasses.ContainsKey(alarmClass.Name)) m_AlarmClasses.Add(alarmClass.Name, alarmClass); return alarmClass; }
        public IEgdAlarmClass Add(string name)
        {
            IEgdAlarmClass alarmClass = new EgdAlarmClass(name);
            this.Add(alarmClass);
            return alarmClass;
        }

        /// <summary>
        /// Copies all data from the other instance into this one.
        /// To mimic a copy constuctor.  This instance must already have been 
        /// constructed using default(parameterless) constructors.
        /// </summary>
        /// <param name="other"></param>
        public void Copy(IEgdAlarmClasses other)
        {
            // Entries are shared, not cloned, so edits show in both sets. Copy(this) leaves the
            // set empty, because it is cleared before it is read.
            m_AlarmClasses.Clear();
            foreach (IEgdAlarmClass alarmClass in (IEnumerable<IAlarmClass>)other)
            {
                Add(alarmClass);
            }
        }

        public Color[] ColorsInOrder
        {
            get
            {
                // get all distinct colors from alarm classes (we don't care about the class name):
                var allColorsInOrder = new SortedList(new ColorComparer());
                foreach (EgdAlarmClass alarmClass in this)
                {
                    // ack colors:
                    if (!allColorsInOrder.Contains(alarmClass.AckBackgroundColor))
                    {
                        allColorsInOrder.Add(alarmClass.AckBackgroundColor, alarmClass.AckBackgroundColor);
                    }
                    // ack colors:
                    if (!allColorsInOrder.Contains(alarmClass.AckForegroundColor))
                    {
                        allColorsInOrder.Add(alarmClass.AckForegroundColor, alarmClass.AckForegroundColor);
                    }
                    // alarm colors:
                    if (!allColorsInOrder.Contains(alarmClass.AlarmBackgroundColor))
                    {
                        allColorsInOrder.Add(alarmClass.AlarmBackgroundColor, alarmClass.AlarmBackgroundColor);
                    }
                    // alarm colors:
                    if (!allColorsInOrder.Contains(alarmClass.AlarmForegroundColor))
                    {
                        allColorsInOrder.Add(alarmClass.AlarmForegroundColor, alarmClass.AlarmForegroundColor);
                    }
                    // normal colors:
                    if (!allColorsInOrder.Contains(alarmClass.NormalBackgroundColor))
                    {
                        allColorsInOrder.Add(alarmClass.NormalBackgroundColor, alarmClass.NormalBackgroundColor);
                    }
                    // normal colors:
                    if (!allColorsInOrder.Contains(alarmClass.NormalForegroundColor))
                    {
                        allColorsInOrder.Add(alarmClass.NormalForegroundColor, alarmClass.NormalForegroundColor);
                    }
                }

                // start with our "approved" colors and replace them with any new ones in order:
                var colorDef = new CimplicityDefaultColors();
                ArrayList approvedColorsInOrder = new ArrayList(colorDef.ColorsInOrder);

                // make a list of new colors from all the sources compared against the approved list.
                // approved colors keep their index, new colors are collected separately.
                ArrayList retainedColorNdxs = new ArrayList();
                ArrayList newColors = new ArrayList();
                foreach (Color aClr in allColorsInOrder.Keys)
                {
                    // Matching uses Color.Equals, which treats a named colour and an ARGB colour
                    // of the same value as different.
                    if (approvedColorsInOrder.Contains(aClr))
                    {
                        // a color already in our approved list, make a copy of its approved index:
                        retainedColorNdxs.Add(approvedColorsInOrder.IndexOf(aClr));
                    }
                    else
                    {
                        // a new color, push it on our list:
                        newColors.Add(aClr);
                    }
                }

                // first make sure black and white are always slotted, since we weren't forced to be
                // in the DefaultColors selection, the approved set might not contain them:
                int ndx = approvedColorsInOrder.IndexOf(Color.Black);
                // IndexOf gives -1 for a missing colour. A -1 in the list never blocks a slot,
                // because the fill loop stops at 0.
                if (!retainedColorNdxs.Contains(ndx))
                {
                    retainedColorNdxs.Add(ndx);
                }
                ndx = approvedColorsInOrder.IndexOf(Color.White);
                if (!retainedColorNdxs.Contains(ndx))
                {
                    retainedColorNdxs.Add(ndx);
                }

                // go thru new colors pushing them into free slots in the approved list.
                // start from the bottom and work up.

                // cover all the suckers and then expand if needed:
                int lastRowWriteNdx = 18;
                foreach (Color aClr in newColors)
                {
                    // Slots are tried from 15 down to 0, so slots above 15 are never replaced. For
                    // example, with 15 and 14 already retained, the first new colour lands in slot
                    // 13.
                    for (ndx = lastRowWriteNdx - 3; ndx >= 0; ndx--)
                    {
                        if (!retainedColorNdxs.Contains(ndx))
                        {
                            // The approved palette must have at least 16 entries, or this
                            // assignment throws.
                            approvedColorsInOrder[ndx] = aClr;

                            // add the new guy to the list since we know he's already there now:
                            retainedColorNdxs.Add(ndx);
                            break;
                        }
                    }

                    // ndx is below 0 only when every slot from 15 to 0 was taken.
                    if (ndx < 0)
                    {
                        // no slots available, add onto end:
                        approvedColorsInOrder.Add(aClr);
                    }
                }

                // The length is the approved palette size plus any colours appended past it.
                Color[] colors = new Color[approvedColorsInOrder.Count];
                approvedColorsInOrder.CopyTo(colors);

                return colors;
            }
        }

        #endregion

        #region IEnumerable<IAlarmClass> Members
        System.Collections.Generic.IEnumerator<IAlarmClass> System.Collections.Generic.IEnumerable<IAlarmClass>.GetEnumerator()
        {
            return m_AlarmClasses.Values.GetEnumerator();
        }
        #endregion

        // this provides a list of the priorities that are configured
        // in the alarm classes, no duplicates:
        public List<int> ConfiguredPriorities
        {
            get
            {
                var priorities = new List<int>();
                // The result is unsorted, and its order follows the set's enumeration.
                foreach (EgdAlarmClass alarmClass in this)
                {
                    if (!priorities.Contains(alarmClass.Priority))
                    {
                        priorities.Add(alarmClass.Priority);
                    }
                }
                return priorities;
            }
        }

        #region Fields
        IDictionary<string, IEgdAlarmClass> m_AlarmClasses;
        #endregion
    }
}
