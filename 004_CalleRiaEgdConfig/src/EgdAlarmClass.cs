/*
 * EgdAlarmClass keeps an alarm class's name, descriptions, priority, sound reference, symbol shape
 * and the colors used to draw its normal, active, acknowledged, blinking and out-of-service
 * states, including inner and outer border colors. ExportXmlAttributes writes these as XML
 * attributes after the base class's own attributes, and ImportXmlAttributes reads them back,
 * filling in some inner border colors from background or foreground colors before any explicit
 * border attributes are applied. Compare checks two alarm classes field by field.
 * CimplicityDefaultColors is a separate fixed palette of sixteen colors, exposed both as named
 * properties and as an ArrayList in a set order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	[DebuggerDisplay("EgdAlarmClass Name={Name} AlarmForegroundColor={m_AlarmForegroundColor} AlarmBackgroundColor={AlarmBackgroundColor} AckForegroundColor={AckForegroundColor} AckBackgroundColor={AckBackgroundColor} Priority={Priority}")]
	public class EgdAlarmClass : EgdCoeExtesionableBase, IEgdAlarmClass, IXmlSerialize
    {
		#region Attributes
		/// <summary>
		/// Element name under which alarm classes are stored; the reading and writing of the
		/// element itself happens outside this class.
		/// </summary>
		public const string XmlElementName = "AlarmClass";
        protected string m_Name;
        protected string m_Description;
        protected string m_DescriptionAlt;
        /// <summary>
        /// A fresh instance starts at 99. ExportXmlAttributes writes Priority only when it is above
        /// zero, and import only assigns it when the attribute exists. So a class saved with
        /// priority 0 comes back as 99 when read into a newly constructed instance.
        /// </summary>
        protected int m_Priority = 99;
        /// <summary>
        /// State colors without an initializer start as default(Color), which is Color.Empty, until
        /// AssignDefaultColors or an import sets them.
        /// </summary>
        protected System.Drawing.Color m_AlarmForegroundColor;
        protected System.Drawing.Color m_AlarmBackgroundColor;
        protected System.Drawing.Color m_AckForegroundColor;
        protected System.Drawing.Color m_AckBackgroundColor;
        protected System.Drawing.Color m_NormalForegroundColor;
        protected System.Drawing.Color m_NormalBackgroundColor;
        protected System.Drawing.Color m_OutOfServiceBackgroundColor;
        protected System.Drawing.Color m_OutOfServiceForegroundColor;
        protected bool m_IsIntrinsic;
        protected System.Drawing.Color m_BlinkForegroundColor;
        protected System.Drawing.Color m_BlinkBackgroundColor;
        /// <summary>
        /// Every border color starts black, even when AssignDefaultColors is never called.
        /// </summary>
        protected System.Drawing.Color m_NormalOuterBorderColor = Color.Black;
        protected System.Drawing.Color m_NormalInnerBorderColor = Color.Black;
        protected System.Drawing.Color m_ActiveOuterBorderColor = Color.Black;
        protected System.Drawing.Color m_ActiveInnerBorderColor = Color.Black;
        protected System.Drawing.Color m_AckOuterBorderColor = Color.Black;
        protected System.Drawing.Color m_AckInnerBorderColor = Color.Black;
        protected System.Drawing.Color m_BlinkInnerBorderColor = Color.Black;
        protected System.Drawing.Color m_BlinkOuterBorderColor = Color.Black;
        protected bool m_BlinkEnabled;
        /// <summary>
        /// Starts empty rather than null because ExportXmlAttributes reads its Length to decide
        /// whether to write it, so it must not be null at export time.
        /// </summary>
        protected string m_SoundReference = "";
        /// <summary>
        /// CornerTriangle is the value export leaves out and import keeps when the attribute is
        /// absent, so this default and those checks must change together.
        /// </summary>
        protected AlarmSymbolShapes m_AlarmSymbol = AlarmSymbolShapes.CornerTriangle;
        /// <summary>
        /// Always exported, so unlike Priority or AlarmSymbol it survives a round trip whatever its
        /// value.
        /// </summary>
        protected bool m_EnablePriorityInSymbol = true;
		#endregion
		#region Construction
		/// <summary>
		/// Leaves the state colors Empty and the borders black; use the two-argument constructor or
		/// AssignDefaultColors for a usable palette.
		/// </summary>
		public EgdAlarmClass(string name) : base()
		{
            m_Name = name;
		}
		public EgdAlarmClass(string name,bool assigndefaultcolors) : base()
		{
            m_Name = name;
			if (assigndefaultcolors )
			{
				AssignDefaultColors();
			}
		}
		/// <summary>
		/// Overwrites every state and border color except BlinkForegroundColor and
		/// BlinkBackgroundColor, which keep their current values. The assignment order matters:
		/// each inner border copies a color set a few lines earlier, so ActiveInnerBorderColor
		/// becomes Red from the alarm background and BlinkInnerBorderColor becomes White from the
		/// alarm foreground. Moving those lines above their sources would copy the previous values
		/// instead.
		/// </summary>
		public void AssignDefaultColors()
		{
			m_AlarmForegroundColor = System.Drawing.Color.White;
			m_AlarmBackgroundColor = System.Drawing.Color.Red;
			m_AckForegroundColor = System.Drawing.Color.Red;
			m_AckBackgroundColor = System.Drawing.Color.White;
			m_NormalForegroundColor = System.Drawing.Color.Black;
			m_NormalBackgroundColor = System.Drawing.Color.White;
			m_OutOfServiceBackgroundColor = System.Drawing.Color.White;
			m_OutOfServiceForegroundColor = System.Drawing.Color.Black;
			m_NormalOuterBorderColor = System.Drawing.Color.Black;
			m_NormalInnerBorderColor = m_NormalBackgroundColor;
			m_ActiveOuterBorderColor = System.Drawing.Color.Black;
			m_ActiveInnerBorderColor = m_AlarmBackgroundColor;
			m_AckOuterBorderColor = System.Drawing.Color.Black;
			m_AckInnerBorderColor = m_AckBackgroundColor;
			m_BlinkOuterBorderColor = System.Drawing.Color.Black;
			m_BlinkInnerBorderColor = m_AlarmForegroundColor;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Returns false at the first differing field and true only if all checked fields match.
		/// Strings use an invariant, case-insensitive comparison, so two null descriptions count as
		/// equal, and "Alarm" equals "ALARM". Colors use Color equality, which also compares the
		/// known-color and name information, so a named color and an ARGB color with the same value
		/// are not equal. IsIntrinsic is not compared. Passing null throws on the first property
		/// access.
		/// </summary>
		public bool Compare(IEgdAlarmClass alarmclass)
		{
            if (string.Compare(Name, alarmclass.Name, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
            if (string.Compare(Description, alarmclass.Description, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
            if (string.Compare(DescriptionAlt, alarmclass.DescriptionAlt, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
            if (Priority != alarmclass.Priority) return false;
            if (string.Compare(SoundReference, alarmclass.SoundReference, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
            if (AlarmForegroundColor != alarmclass.AlarmForegroundColor) return false;
            if (AlarmBackgroundColor != alarmclass.AlarmBackgroundColor) return false;
            if (BlinkBackgroundColor != alarmclass.BlinkBackgroundColor) return false;
            if (BlinkForegroundColor != alarmclass.BlinkForegroundColor) return false;
            if (BlinkEnabled != alarmclass.BlinkEnabled) return false;
            if (AckBackgroundColor != alarmclass.AckBackgroundColor) return false;
            if (AckForegroundColor != alarmclass.AckForegroundColor) return false;
            if (NormalForegroundColor != alarmclass.NormalForegroundColor) return false;
            if (NormalBackgroundColor != alarmclass.NormalBackgroundColor) return false;
            if (OutOfServiceBackgroundColor != alarmclass.OutOfServiceBackgroundColor) return false;
            if (OutOfServiceForegroundColor != alarmclass.OutOfServiceForegroundColor) return false;
            if (AlarmSymbol != alarmclass.AlarmSymbol) return false;
            if (NormalOuterBorderColor != alarmclass.NormalOuterBorderColor) return false;
            if (NormalInnerBorderColor != alarmclass.NormalInnerBorderColor) return false;
            if (ActiveOuterBorderColor != alarmclass.ActiveOuterBorderColor) return false;
            if (ActiveInnerBorderColor != alarmclass.ActiveInnerBorderColor) return false;
            if (AckOuterBorderColor != alarmclass.AckOuterBorderColor) return false;
            if (AckInnerBorderColor != alarmclass.AckInnerBorderColor) return false;
            if (BlinkOuterBorderColor != alarmclass.BlinkOuterBorderColor) return false;
            if (BlinkInnerBorderColor != alarmclass.BlinkInnerBorderColor) return false;
            if (EnablePriorityInSymbol != alarmclass.EnablePriorityInSymbol) return false;
            if (BlinkEnabled != alarmclass.BlinkEnabled) return false;
			return true;
		}
		#endregion
		#region Properties
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}
		public string DescriptionAlt
		{
			get { return m_DescriptionAlt; }
			set { m_DescriptionAlt = value; }
		}
		public bool EnablePriorityInSymbol
        {
            get { return m_EnablePriorityInSymbol; }
            set { m_EnablePriorityInSymbol = value; }
        }
        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }
        public string SoundReference
        {
            get { return m_SoundReference; }
            set { m_SoundReference = value; }
        }
        public AlarmSymbolShapes AlarmSymbol
        {
            get { return m_AlarmSymbol; }
            set { m_AlarmSymbol = value; }
        }
        public System.Drawing.Color AlarmForegroundColor
		{
			get { return m_AlarmForegroundColor; }
			set { m_AlarmForegroundColor = value; }
		}
		public System.Drawing.Color AlarmBackgroundColor
		{
			get { return m_AlarmBackgroundColor; }
			set { m_AlarmBackgroundColor = value; }
		}
		public System.Drawing.Color BlinkForegroundColor
		{
			get { return m_BlinkForegroundColor; }
			set { m_BlinkForegroundColor = value; }
		}
		public System.Drawing.Color BlinkBackgroundColor
		{
			get { return m_BlinkBackgroundColor; }
			set { m_BlinkBackgroundColor = value; }
		}
        public System.Drawing.Color BlinkOuterBorderColor
        {
            get { return m_BlinkOuterBorderColor; }
            set { m_BlinkOuterBorderColor = value; }
        }
        public System.Drawing.Color BlinkInnerBorderColor
        {
            get { return m_BlinkInnerBorderColor; }
            set { m_BlinkInnerBorderColor = value; }
        }
        public bool BlinkEnabled
        {
            get { return m_BlinkEnabled; }
            set { m_BlinkEnabled = value; }
        }
		public System.Drawing.Color AckForegroundColor
		{
			get { return m_AckForegroundColor; }
			set { m_AckForegroundColor = value; }
		}
		public System.Drawing.Color AckBackgroundColor
		{
			get { return m_AckBackgroundColor; }
			set { m_AckBackgroundColor = value; }
		}
		public System.Drawing.Color NormalBackgroundColor
		{
			get { return m_NormalBackgroundColor; }
			set { m_NormalBackgroundColor = value; }
		}
		public System.Drawing.Color NormalForegroundColor
		{
			get { return m_NormalForegroundColor; }
			set { m_NormalForegroundColor = value; }
        }
        public System.Drawing.Color NormalOuterBorderColor
        {
            get { return m_NormalOuterBorderColor; }
            set { m_NormalOuterBorderColor = value; }
        }
        public System.Drawing.Color NormalInnerBorderColor
        {
            get { return m_NormalInnerBorderColor; }
            set { m_NormalInnerBorderColor = value; }
        }
        public System.Drawing.Color ActiveOuterBorderColor
        {
            get { return m_ActiveOuterBorderColor; }
            set { m_ActiveOuterBorderColor = value; }
        }
        public System.Drawing.Color ActiveInnerBorderColor
        {
            get { return m_ActiveInnerBorderColor; }
            set { m_ActiveInnerBorderColor = value; }
        }
        public System.Drawing.Color AckOuterBorderColor
        {
            get { return m_AckOuterBorderColor; }
            set { m_AckOuterBorderColor = value; }
        }
        public System.Drawing.Color AckInnerBorderColor
        {
            get { return m_AckInnerBorderColor; }
            set { m_AckInnerBorderColor = value; }
        }
		public System.Drawing.Color OutOfServiceBackgroundColor
		{
			get { return m_OutOfServiceBackgroundColor; }
			set { m_OutOfServiceBackgroundColor = value; }
		}
		public System.Drawing.Color OutOfServiceForegroundColor
		{
			get { return m_OutOfServiceForegroundColor; }
			set { m_OutOfServiceForegroundColor = value; }
		}
        public bool IsIntrinsic
        {
            get { return m_IsIntrinsic; }
            set { m_IsIntrinsic = value; }
        }
        #endregion
		#region GEXmlData Methods
		
		/// <summary>
		/// Only the base class handles child elements here, so its result is returned as is; no
		/// alarm-class-specific elements are recognized.
		/// </summary>
		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (base.ImportXmlElement(reader)) return true;
			return false;
		}
		/// <summary>
		/// Writes the base attributes first, then this class's own. Priority, SoundReference,
		/// IsIntrinsic and AlarmSymbol are written only when they differ from their "empty" case
		/// (above zero, non-empty, true, not CornerTriangle). All other colors and flags are always
		/// written, Empty colors included.
		/// </summary>
		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			writer.WriteAttr("Name",m_Name);
			writer.WriteAttr("Description",m_Description);
			writer.WriteAttr("DescAlt" , m_DescriptionAlt);
            // Zero and negative priorities are not written at all; see the default on m_Priority
            // for what import then produces.
            if (m_Priority > 0)
            {
                writer.WriteAttr("Priority", m_Priority);
            }
            if (m_SoundReference.Length > 0)
            {
                writer.WriteAttr("SoundReference", SoundReference);
            }
			writer.WriteAttr("NormalBackgroundColor",m_NormalBackgroundColor);
			writer.WriteAttr("NormalForegroundColor",m_NormalForegroundColor);
			writer.WriteAttr("AlarmBackgroundColor",m_AlarmBackgroundColor);
			writer.WriteAttr("AlarmForegroundColor",m_AlarmForegroundColor);
			writer.WriteAttr("AckBackgroundColor",m_AckBackgroundColor);
			writer.WriteAttr("AckForegroundColor",m_AckForegroundColor);
			writer.WriteAttr("OutOfServiceForegroundColor",m_OutOfServiceForegroundColor);
			writer.WriteAttr("OutOfServiceBackgroundColor",m_OutOfServiceBackgroundColor);
			if (m_IsIntrinsic) writer.WriteAttr("IsIntrinsic",m_IsIntrinsic);
            writer.WriteAttr("BlinkBackgroundColor",BlinkBackgroundColor);
            writer.WriteAttr("BlinkForegroundColor", BlinkForegroundColor);
            writer.WriteAttr("BlinkInnerBorderColor", BlinkInnerBorderColor);
            writer.WriteAttr("BlinkOuterBorderColor", BlinkOuterBorderColor);
            writer.WriteAttr("BlinkEnabled", BlinkEnabled);
            // Omitting the default shape keeps the output short; import relies on the field
            // initializer to restore it.
            if (AlarmSymbol != AlarmSymbolShapes.CornerTriangle)
            {
                writer.WriteAttr("AlarmSymbol",AlarmSymbol);
            }
            writer.WriteAttr("NormalOuterBorderColor", NormalOuterBorderColor);
            writer.WriteAttr("NormalInnerBorderColor", NormalInnerBorderColor);
			writer.WriteAttr("ActiveOuterBorderColor", ActiveOuterBorderColor);
			writer.WriteAttr("ActiveInnerBorderColor", ActiveInnerBorderColor);
			writer.WriteAttr("AckOuterBorderColor", AckOuterBorderColor);
			writer.WriteAttr("AckInnerBorderColor", AckInnerBorderColor);
            writer.WriteAttr("EnablePriorityInSymbol", EnablePriorityInSymbol);
		}
		/// <summary>
		/// Name is read unconditionally. Every other attribute is applied only when present, so
		/// reading into an existing instance overwrites just the attributes found and keeps the
		/// rest.
		/// </summary>
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			m_Name = reader.AttrToString("Name");
			if (reader.HasAttribute("Description")) m_Description = reader.AttrToString();
			if (reader.HasAttribute("DescAlt")) m_DescriptionAlt = reader.AttrToString();
			if (reader.HasAttribute("Priority")) Priority = reader.AttrToInt32("Priority");
            if (reader.HasAttribute("EnablePriorityInSymbol")) EnablePriorityInSymbol = reader.AttrToBoolean("EnablePriorityInSymbol");
            if (reader.HasAttribute("SoundReference")) SoundReference = reader.AttrToString("SoundReference");
			// When a state color is read, its inner border is set from it too. This gives files
			// written without border attributes a matching inner border. For example,
			// AlarmBackgroundColor Red with no ActiveInnerBorderColor leaves the active inner
			// border Red.
			if (reader.HasAttribute("NormalBackgroundColor"))
            {
                NormalBackgroundColor = reader.AttrToColor("NormalBackgroundColor");
                NormalInnerBorderColor = NormalBackgroundColor;
            }
			if (reader.HasAttribute("NormalForegroundColor")) NormalForegroundColor = reader.AttrToColor("NormalForegroundColor");
			if (reader.HasAttribute("AlarmBackgroundColor"))
            {
                AlarmBackgroundColor = reader.AttrToColor("AlarmBackgroundColor");
                ActiveInnerBorderColor = AlarmBackgroundColor;
            }
			if (reader.HasAttribute("AlarmForegroundColor")) AlarmForegroundColor = reader.AttrToColor("AlarmForegroundColor");
			if (reader.HasAttribute("AckBackgroundColor")) AckBackgroundColor = reader.AttrToColor("AckBackgroundColor");
			// Here the inner border follows AckForegroundColor, whereas AssignDefaultColors
			// derives AckInnerBorderColor from the acknowledged background.
			if (reader.HasAttribute("AckForegroundColor"))
            {
                AckForegroundColor = reader.AttrToColor("AckForegroundColor");
                AckInnerBorderColor = AckForegroundColor;
            }
			if (reader.HasAttribute("OutOfServiceForegroundColor")) OutOfServiceForegroundColor = reader.AttrToColor("OutOfServiceForegroundColor");
			if (reader.HasAttribute("OutOfServiceBackgroundColor")) OutOfServiceBackgroundColor = reader.AttrToColor("OutOfServiceBackgroundColor");
			if (reader.HasAttribute("IsIntrinsic")) IsIntrinsic = reader.AttrToBoolean();
            // Blink inner border follows the blink background read from the file.
            if (reader.HasAttribute("BlinkBackgroundColor"))
            {
                BlinkBackgroundColor = reader.AttrToColor("BlinkBackgroundColor");
                BlinkInnerBorderColor = BlinkBackgroundColor;
            }
			if (reader.HasAttribute("BlinkForegroundColor")) BlinkForegroundColor = reader.AttrToColor("BlinkForegroundColor");
            if (reader.HasAttribute("BlinkEnabled")) BlinkEnabled = reader.AttrToBoolean("BlinkEnabled");
            // The enum is converted by the reader from the attribute text and then cast.
            if (reader.HasAttribute("AlarmSymbol")) 
                AlarmSymbol = (AlarmSymbolShapes)reader.AttrToObj(typeof(AlarmSymbolShapes));
            // The explicit border attributes are read after all the state colors on purpose: when
            // both a state color and its border are present, the border value read here replaces
            // the one copied above. Moving these lines earlier would let the derived values win.
            if (reader.HasAttribute("NormalOuterBorderColor")) NormalOuterBorderColor = reader.AttrToColor("NormalOuterBorderColor");
            if (reader.HasAttribute("NormalInnerBorderColor")) NormalInnerBorderColor = reader.AttrToColor("NormalInnerBorderColor");
            if (reader.HasAttribute("ActiveOuterBorderColor")) ActiveOuterBorderColor = reader.AttrToColor("ActiveOuterBorderColor");
            if (reader.HasAttribute("ActiveInnerBorderColor")) ActiveInnerBorderColor = reader.AttrToColor("ActiveInnerBorderColor");
            if (reader.HasAttribute("AckOuterBorderColor")) AckOuterBorderColor = reader.AttrToColor("AckOuterBorderColor");
            if (reader.HasAttribute("AckInnerBorderColor")) AckInnerBorderColor = reader.AttrToColor("AckInnerBorderColor");
            if (reader.HasAttribute("BlinkInnerBorderColor")) BlinkInnerBorderColor = reader.AttrToColor("BlinkInnerBorderColor");
            if (reader.HasAttribute("BlinkOuterBorderColor")) BlinkOuterBorderColor = reader.AttrToColor("BlinkOuterBorderColor");
        }
		/// <summary>
		/// Child content consists only of the configuration extensions held by the base class.
		/// </summary>
		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			ExportConfigExtensions(writer);
		}
		#endregion
    }
	/// <summary>
	/// Fixed palette of sixteen colors. Most are standard System.Drawing colors; Dark and Rose come
	/// from AlarmClassSpecialCimplicityColors.
	/// </summary>
	public class CimplicityDefaultColors
	{
		/// <summary>
		/// Holds the palette in the order added by the constructor, so an index into it picks a
		/// color by position, for example index 1 is Red and index 7 is White.
		/// </summary>
		private ArrayList m_ColorsInOrder;
		/// <summary>
		/// Each Add goes through the matching property getter, so the list holds the same values
		/// the named properties return. Changing a property changes both, and the Add order defines
		/// the indices.
		/// </summary>
		public CimplicityDefaultColors()
		{
			m_ColorsInOrder = new ArrayList();
			m_ColorsInOrder.Add(Black);
			m_ColorsInOrder.Add(Red);
			m_ColorsInOrder.Add(Lime);
			m_ColorsInOrder.Add(Blue);
			m_ColorsInOrder.Add(Maroon);
			m_ColorsInOrder.Add(Green);
			m_ColorsInOrder.Add(Purple);
			m_ColorsInOrder.Add(White);
			m_ColorsInOrder.Add(Teal);
			m_ColorsInOrder.Add(Gray);
			m_ColorsInOrder.Add(Olive);
			m_ColorsInOrder.Add(Dark);
			m_ColorsInOrder.Add(Rose);
			m_ColorsInOrder.Add(Fuchsia);
			m_ColorsInOrder.Add(Aqua);
			m_ColorsInOrder.Add(Yellow);
		}
		public System.Drawing.Color Black {get{return System.Drawing.Color.Black;}}
		public System.Drawing.Color Red {get{return System.Drawing.Color.Red;}}
		public System.Drawing.Color Lime {get{return System.Drawing.Color.Lime;}}
		public System.Drawing.Color Blue {get{return System.Drawing.Color.Blue;}}
		public System.Drawing.Color Maroon {get{return System.Drawing.Color.Maroon;}}
		public System.Drawing.Color Green {get{return System.Drawing.Color.Green;}}
		public System.Drawing.Color Purple {get{return System.Drawing.Color.Purple;}}
		public System.Drawing.Color White {get{return System.Drawing.Color.White;}}
		public System.Drawing.Color Teal {get{return System.Drawing.Color.Teal;}}
		public System.Drawing.Color Gray {get{return System.Drawing.Color.Gray;}}
		public System.Drawing.Color Olive {get{return System.Drawing.Color.Olive;}}
		/// <summary>
		/// Value comes from AlarmClassSpecialCimplicityColors rather than a standard named color.
		/// </summary>
		public System.Drawing.Color Dark {get{return AlarmClassSpecialCimplicityColors.Dark;}}
		public System.Drawing.Color Rose {get{return AlarmClassSpecialCimplicityColors.Rose;}}
		public System.Drawing.Color Fuchsia {get{return System.Drawing.Color.Fuchsia;}}
		public System.Drawing.Color Aqua {get{return System.Drawing.Color.Aqua;}}
		public System.Drawing.Color Yellow {get{return System.Drawing.Color.Yellow;}}
		/// <summary>
		/// Returns the same list instance on every call, so a caller that adds, removes or reorders
		/// entries changes the palette for every other user of this object.
		/// </summary>
		public ArrayList ColorsInOrder{get{return m_ColorsInOrder;}}
	}
}
