/*
 * Holds alarm display settings: a sort method and a list of features, where each feature gives a
 * name a symbol shape and four colors. The container and each feature read and write themselves
 * through the IXmlSerialize reader and writer calls. Single settings travel as attributes, the
 * feature list as an "AlarmFeatures" child element, and config extensions through the shared base
 * class. Equals and Copy work through the interface members, handling the sort method first and
 * then the feature list.
 */
using System;
using QuataTro.Automation;


namespace CalleRia.EgdConfig
{
	public class EgdAlarmSymbolsAndFeatures : EgdCoeExtesionableBase, IAlarmSymbolsAndFeatures, IXmlSerialize
	{
		public const string XmlConfigExtensionCode = "AlarmSymbolsAndFeatures";
		public const string XmlElementName = "AlarmSymbolsFeatures";

		/// <summary>
		/// Runs once, before the type is first used, so the root element name
		/// "AlarmSymbolsFeatures" is registered for this type before any instance is read or
		/// written.
		/// </summary>
		static EgdAlarmSymbolsAndFeatures()
		{
			QuataTro.Util.XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdAlarmSymbolsAndFeatures), XmlElementName);
		}

		//============================================================
		private EgdAlarmFeatures m_Features;
		private AlarmSortMethods m_SortMethod;

		//============================================================
		public EgdAlarmSymbolsAndFeatures()
		{
			// The feature list is created here and never replaced; Clear, Copy and XML import all
			// work on this same instance.
			m_Features = new EgdAlarmFeatures();
		}

		public EgdAlarmFeatures Features { get { return m_Features; } }

		public IAlarmSymbolList SymbolList { get { return null; } }

		public IAlarmFeatureList FeatureList { get { return m_Features; } }

		public void Save() { }

		public void Open() { }

		public void Clear() { m_Features.Clear(); }

		public string ToolRevision { get { return null; } }

		public AlarmSortMethods SortMethod
		{
			get => m_SortMethod;
			set => m_SortMethod = value;
		}

		public bool Equals(IAlarmSymbolsAndFeatures alarmSymbolsFeatures)
		{
			// A differing sort method returns false without comparing any features.
			if (SortMethod != alarmSymbolsFeatures.SortMethod)
				return false;

			return Features.Equals(alarmSymbolsFeatures.FeatureList);
		}

		public void Copy(IAlarmSymbolsAndFeatures other)
		{
			// Emptying the feature list first means the copy starts from an empty list before the
			// other object's sort method and features are taken over.
			Clear();
			SortMethod = other.SortMethod;
			Features.Copy(other.FeatureList);
		}

		public void UpdateClassName(string oldName, string newName) { }


		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// When the attribute is absent the sort method keeps its current value, which on a new
			// instance is the enum's default.
			if (reader.HasAttribute("SortMethod"))
				m_SortMethod = (AlarmSortMethods)reader.AttrToObj(typeof(AlarmSortMethods));
		}

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// The base class gets the first chance at each element; only names it leaves unhandled
			// reach the feature check, and false reports the element as unrecognized.
			if (base.ImportXmlElement(reader))
				return true;
			if (reader.Name == "AlarmFeatures")
			{
				reader.Import(m_Features);
				return true;
			}
			return false;
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			writer.WriteAttr("SortMethod", m_SortMethod);
		}

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// Written under the same "AlarmFeatures" name that ImportXmlElement matches, followed
			// by the config extensions.
			writer.Export(m_Features, "AlarmFeatures");
			ExportConfigExtensions(writer);
		}
	}

	/// <summary>
	/// One named alarm style, made of a symbol shape and foreground, background, inner border and
	/// outer border colors, that serializes itself only as XML attributes.
	/// </summary>
	public class EgdAlarmFeature : EgdCoeExtesionableBase, IAlarmFeature, IXmlSerialize
	{
		public const string XmlElementName = "AlarmFeature";


		protected string m_Name;
		protected AlarmSymbolShapes m_AlarmSymbol;
		protected System.Drawing.Color m_AlarmForegroundColor;
		protected System.Drawing.Color m_AlarmBackgroundColor;
		protected System.Drawing.Color m_InnerBorderColor;
		/// <summary>
		/// The outer border starts as Black, while the other colors start as the default empty
		/// Color until they are set or imported.
		/// </summary>
		protected System.Drawing.Color m_OuterBorderColor = System.Drawing.Color.Black;

		//============================================================


		public EgdAlarmFeature(string name)
		{
			m_Name = name;
		}

		public bool Equals(IAlarmFeature alarmFeature)
		{
			// Names match case-insensitively under the invariant culture, so "High" and "HIGH" are
			// equal. The colors and the symbol must match exactly, and System.Drawing.Color
			// equality also tells a named color apart from the same ARGB value.
			if (String.Compare(Name, alarmFeature.Name, StringComparison.InvariantCultureIgnoreCase) != 0)
				return false;

			if (ForegroundColor != alarmFeature.ForegroundColor)
				return false;

			if (BackgroundColor != alarmFeature.BackgroundColor)
				return false;

			if (InnerBorderColor != alarmFeature.InnerBorderColor)
				return false;

			if (OuterBorderColor != alarmFeature.OuterBorderColor)
				return false;

			if (Symbol != alarmFeature.Symbol)
				return false;

			return true;
		}

		public string Name { get => m_Name; set => m_Name = value; }
		public AlarmSymbolShapes Symbol { get => m_AlarmSymbol; set => m_AlarmSymbol = value; }
		public System.Drawing.Color ForegroundColor { get => m_AlarmForegroundColor; set => m_AlarmForegroundColor = value; }
		public System.Drawing.Color BackgroundColor { get => m_AlarmBackgroundColor; set => m_AlarmBackgroundColor = value; }
		public System.Drawing.Color OuterBorderColor { get => m_OuterBorderColor; set => m_OuterBorderColor = value; }
		public System.Drawing.Color InnerBorderColor { get => m_InnerBorderColor; set => m_InnerBorderColor = value; }

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// A feature has no child elements of its own, so anything the base class does not
			// handle is reported as unhandled.
			if (base.ImportXmlElement(reader))
				return true;

			return false;
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			// Every attribute is written, including colors still at their defaults.
			writer.WriteAttr("Name", m_Name);
			writer.WriteAttr("AlarmBackgroundColor", m_AlarmBackgroundColor);
			writer.WriteAttr("AlarmForegroundColor", m_AlarmForegroundColor);
			writer.WriteAttr("InnerBorderColor", m_InnerBorderColor);
			writer.WriteAttr("OuterBorderColor", m_OuterBorderColor);
			writer.WriteAttr("AlarmSymbol", m_AlarmSymbol);
		}

		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// Name is read without a presence check, unlike the attributes after it.
			m_Name = reader.AttrToString("Name");
			if (reader.HasAttribute("AlarmBackgroundColor"))
				BackgroundColor = InnerBorderColor = reader.AttrToColor("AlarmBackgroundColor");
			if (reader.HasAttribute("AlarmForegroundColor"))
				ForegroundColor = reader.AttrToColor("AlarmForegroundColor");
			if (reader.HasAttribute("InnerBorderColor"))
				InnerBorderColor = reader.AttrToColor("InnerBorderColor");
			if (reader.HasAttribute("OuterBorderColor"))
				OuterBorderColor = reader.AttrToColor("OuterBorderColor");
			if (reader.HasAttribute("AlarmSymbol"))
				Symbol = (AlarmSymbolShapes)reader.AttrToObj(typeof(AlarmSymbolShapes));
		}

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			ExportConfigExtensions(writer);
		}
	}
}
