/*
 * Models one format specification: a name, a measurement system, units, optional engineering and
 * display limits, a precision and a list of named enumeration values. Unset numeric values are
 * held as NaN, and an unset precision as -1. The owning set stores specs keyed by measurement
 * system, so changing MeasurementSystem, or the set name during CSV import, moves the spec between
 * keys or sets. The spec reads and writes XML through attribute and element hooks, with extra
 * descriptive data kept in a config extension that is refreshed during attribute export. It also
 * reads and writes CSV, one row per enumeration. Arbritrate resolves display settings for a
 * variable by falling back from the variable to this spec or to a sibling spec for another
 * measurement system, and Clone makes an unowned copy.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// A spec belongs to at most one EgdFormatSpecificationSet through m_OwningSet; the field can
	/// be null, as in a Clone, and owner-dependent code checks for that before touching the set.
	/// </summary>
	[QuataTro.Util.PrimaryInterface (typeof(IEgdFormatSpecification))]
	[DebuggerDisplay ("EgdFormatSpecification Name={Name} MeasurementSystem={MeasurementSystem} EngineeringMax={EngineeringMax} EngineeringMin={EngineeringMin} HasEnumerations={HasEnumerations}")]
	public class EgdFormatSpecification : EgdCoeExtesionableBase, IEgdFormatSpecification, IFormatSpecification, IXmlSerialize
	{		
		/// <summary>
		/// Leaves Name and MeasurementSystem null so ImportXmlAttributes or CsvToObject can fill
		/// them; the chained constructor still creates the enumeration list.
		/// </summary>
		internal EgdFormatSpecification (EgdFormatSpecificationSet owningSet)
			: this (owningSet, null, null)
		{
		}

		public const string XmlElementName = "FormatSpec";

		/// <summary>
		/// Null for a spec without a set (Clone passes null); the MeasurementSystem setter and the
		/// CSV code skip set bookkeeping in that case.
		/// </summary>
		protected EgdFormatSpecificationSet m_OwningSet;
		protected string		m_Name;
		protected string		m_MeasurementSystem;
		/// <summary>
		/// Starts empty rather than null, so ExportXmlAttributes omits the Units attribute for a
		/// fresh spec.
		/// </summary>
		protected string m_Units = "";
		/// <summary>
		/// NaN is the "no value" marker: HasEngineeringMin and HasEngineeringMax test IsNaN, and
		/// Clear writes NaN back.
		/// </summary>
		protected double		m_EngineeringMin = Double.NaN;
		protected double		m_EngineeringMax = Double.NaN;
		/// <summary>
		/// Same NaN convention for the display range; HasDisplayHigh and HasDisplayLow read it.
		/// </summary>
		protected double _DisplayHigh = Double.NaN;
		protected double _DisplayLow = Double.NaN;
		/// <summary>
		/// -1 marks no precision; HasPrecision accepts any value &gt;= 0, so every negative value
		/// counts as unset and 0 decimal places counts as set.
		/// </summary>
		protected int				m_Precision = -1;

		/// <summary>
		/// Built on the first read of CsvColumnDescriptor and cached, so the column names keep
		/// whatever prefix was in place at that moment.
		/// </summary>
		private ICsvColumnDescriptor m_CsvColumnDescriptor;
		private string m_CsvColumnDescriptorNamePrefix = "";

		/// <summary>
		/// Enumeration values keyed by name; the add, remove and lookup methods all go through the
		/// name.
		/// </summary>
		private IEnumerationList m_Enumerations;

		/// <summary>Constructs a format specificaiton object.</summary>
		/// <param name="owningSet">The format specification set that owns this format spec.</param>
		/// <param name="name">The name of this format spec.</param>
		/// <param name="measurementSystem">The measurement system for this format spec.</param>
		public EgdFormatSpecification (EgdFormatSpecificationSet owningSet,
			string name, string measurementSystem)
        {
			// Only stores the set reference; the spec is not added to the set here, so the caller
			// must register it.
			m_OwningSet = owningSet;
            m_Name = name;
            m_MeasurementSystem = measurementSystem;
			// Created on every constructor path, so the enumeration members and the XML and CSV
			// code use it without null checks.
			m_Enumerations = new EnumerationList ();
		}

		public EgdFormatSpecification (EgdFormatSpecificationSet owningSet,
			string name, string measurementSystem, string unitsDisplayString,
			double engineeringMin, double engineeringMax, int precision,
			double displayHigh, double displayLow )
			: this (owningSet, name, measurementSystem)
		{
			// Assigned straight to the field; the remaining values go through setters that only
			// store them.
			m_Units = unitsDisplayString;
			// The setters store NaN as given, so passing Double.NaN keeps the value unset. Clone
			// depends on this to copy unset limits unchanged.
			this.EngineeringMin = engineeringMin;
			this.EngineeringMax = engineeringMax;
			this.DisplayHigh = displayHigh;
			this.DisplayLow = displayLow;
            // Passing -1 or any negative value leaves HasPrecision false.
            m_Precision = precision;
		}

		#region IComparable Members

		/// <summary>
		/// Orders specs by Name only, using culture-sensitive string.CompareTo, so two specs with
		/// the same name but different measurement systems compare as 0.
		/// </summary>
		public int CompareTo (object other)
		{
			// Any spec sorts after null.
			if (other == null) return 1;
			IEgdFormatSpecification fspec = other as IEgdFormatSpecification;
			if (fspec != null) return this.Name.CompareTo (fspec.Name);
			else
			{
				// A non-null argument that is not an IEgdFormatSpecification is rejected with a
				// ConfigStatusException carrying InvalidObject instead of being ordered.
				ConfigStatus status = new ConfigStatus (EgdCfgClientLibrary.ConfigStatusCode.InvalidObject);
				status.SetDebugMsg (EgdCoeConfigResources.ErrorMsg_ObjectBad, "IEgdFormatSpecification other");
				throw new ConfigStatusException (status);
			}
		}

		#endregion

		/// <summary>Returns true if two format specs are the same.</summary>
		/// <param name="spec">Other format spect to Compare to this one.</param>
		/// <returns>Returns true if two format specs are the same.</returns>
		public bool Compare (IEgdFormatSpecification spec)
		{
			// Text fields are matched case-insensitively with the invariant culture, so "Metric"
			// and "METRIC" count as equal.
			if (string.Compare (this.Name, spec.Name, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
			if (string.Compare (this.MeasurementSystem, spec.MeasurementSystem, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
			if (string.Compare (this.Units, spec.Units, StringComparison.InvariantCultureIgnoreCase) != 0) return false;
			// The presence flags are checked before the values. Two specs that both lack EngMin
			// are therefore equal even though NaN != NaN would fail a direct comparison. Display
			// high and low are not compared.
			if (this.HasEngineeringMin != spec.HasEngineeringMin) return false;
			if (this.HasEngineeringMax != spec.HasEngineeringMax) return false;
			if (this.HasPrecision != spec.HasPrecision) return false;
			// spec is cast to IEgdSymbolEnumerations, so an argument that does not implement it
			// throws InvalidCastException.
			if (this.HasEnumerations != ((IEgdSymbolEnumerations) spec).HasEnumerations) return false;
			if (this.HasEngineeringMin && this.EngineeringMin != spec.EngineeringMin) return false;
			if (this.HasEngineeringMax && this.EngineeringMax != spec.EngineeringMax) return false;
			if (this.HasPrecision && this.Precision != spec.Precision) return false;
			// Enumerations are compared by count only. {On=1} and {Off=0} count as the same,
			// because names and values are not examined.
			if (this.HasEnumerations && this.Enumerations.Length != ((IEgdSymbolEnumerations) spec).Enumerations.Length) return false;

			return true;
		}

		/// <summary>Gets the format specification set that this format specification belongs to.</summary>
		public IEgdFormatSpecificationSet FormatSpecificationSet
		{
			// May return null for an unowned spec.
			get
			{
				return m_OwningSet;
			}
		}

		/// <summary>Gets the format specification name.</summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		/// <summary>Gets or sets the format specification measurement system (e.g. American).</summary>
		public string MeasurementSystem
		{
			get
			{
				return m_MeasurementSystem;
			}
			set
			{
				// The set is keyed by measurement system. The entry under the old key is removed,
				// the field is changed, and the spec is re-added so it is filed under the new key.
				string old = m_MeasurementSystem;
				// Removal happens only when the old key is present. A spec whose old key was null
				// or not in the set is still added under the new key below.
				if (m_OwningSet != null && m_MeasurementSystem != null 
					&& this.FormatSpecificationSet.Contains (m_MeasurementSystem))
				{
					m_OwningSet.Remove (m_MeasurementSystem);
				}

				m_MeasurementSystem = value;

				if (m_OwningSet != null)
				{
					try
					{
						// If Add throws, the old measurement system is restored and re-added, and
						// the exception is rethrown. The caller sees the failure, and the spec is
						// filed again under its previous key.
						m_OwningSet.Add (this);
					}
					catch
					{
						m_MeasurementSystem = old;
						m_OwningSet.Add (this);
						throw;
					}
				}
			}
		}

		/// <summary>Gets or sets the text units displayed after the value of a variable using this format specification.</summary>
		public string Units
		{
			get
			{
				return m_Units;
			}
			set 
			{
				m_Units = value;
			}
		}

		/// <summary>Gets an indicator if this format specification has an engineering minimum value.</summary>
		/// <remarks>Indicates if this format specification has an engineering minimum value.</remarks>
		public bool HasEngineeringMin
		{
			get
			{
				// An engineering minimum is present exactly when the stored value is not NaN;
				// setting EngineeringMin to NaN unsets it.
				return !Double.IsNaN (m_EngineeringMin);
			}
		}

		/// <summary>Gets or sets a engineering minimum value for a variable or data collection using this format specification.</summary>
		/// <remarks>Available for all delivery formats.</remarks>
		public double EngineeringMin
		{
			get
			{
				return m_EngineeringMin;
			}
			set
			{
				m_EngineeringMin = value;
			}
		}

		/// <summary>Gets an indicator if this format specification has an engineering maximum value.</summary>
		/// <remarks>Indicates if this format specification has an engineering maximum value.</remarks>
		public bool HasEngineeringMax
		{
			get
			{
				return !Double.IsNaN (m_EngineeringMax);
			}
		}

		/// <summary>Gets or sets a engineering maximum value for a variable or data collection using this format specification.</summary>
		public double EngineeringMax
		{
			get
			{
				return m_EngineeringMax;
			}
			set
			{
				m_EngineeringMax = value;
			}
		}

		/// <summary>Gets an indicator if this format specification has a precision value.</summary>
		public bool HasPrecision
		{
			get
			{
				// Reads through the Precision property; 0 counts as a precision, -1 does not.
				return Precision >= 0;
			}
		}

		/// <summary>Gets an indicator if this format specification has a display high value.</summary>
		public bool HasDisplayHigh
		{
			get
			{
				return !Double.IsNaN( _DisplayHigh );
			}
		}

		/// <summary>Gets or sets the display high value.</summary>
		public double DisplayHigh
		{
			get { return _DisplayHigh; }
			set { _DisplayHigh = value; }
		}

		/// <summary>Gets an indicator if this format specification has a display low value.</summary>
		public bool HasDisplayLow
		{
			get
			{
				return !Double.IsNaN( _DisplayLow );
			}
		}

		/// <summary>Gets or sets the display low value.</summary>
		public double DisplayLow
		{
			get { return _DisplayLow; }
			set { _DisplayLow = value; }
		}

		/// <summary>Gets or sets the number of decimal places available for display.</summary>
		public int Precision
		{			
			get 
			{
				return m_Precision;
			}
			set
			{
                m_Precision = value;
			}
		}

		/// <summary>
		/// String form of EngineeringMin, or null when unset. Double.ToString and Double.Parse both
		/// use the current culture, so a value written under one culture may not parse under
		/// another.
		/// </summary>
		public string XmlEngineeringMin
		{
			get
			{
				if (!HasEngineeringMin) return null;
				return EngineeringMin.ToString ();
			}
			set
			{
				// Double.Parse throws on a null or malformed string; the way to unset the value is
				// Clear, not assigning null here.
				EngineeringMin = Double.Parse (value);
			}
		}

		public string XmlEngineeringMax
		{
			get
			{
				if (!HasEngineeringMax) return null;
				return EngineeringMax.ToString ();
			}
			set
			{
				EngineeringMax = Double.Parse (value);
			}
		}

		/// <summary>
		/// Same pattern for precision: null when unset, and Int32.Parse throws on null or
		/// non-numeric text.
		/// </summary>
		public string XmlPrecision
		{
			get
			{
				if (!HasPrecision) return null;
				return Precision.ToString ();
			}
			set
			{
				Precision = Int32.Parse (value);
			}
		}


		/// <summary>Clears the format spec values.</summary>
		/// <param name="clearEngineeringMin">Clear engineering min indicator.</param>
		/// <param name="clearEngineeringMax">Clear engineering max indicator.</param>
		/// <param name="clearPrecision">Clear precision indicator.</param>
		public void Clear (bool clearEngineeringMin, bool clearEngineeringMax,
			bool clearPrecision)
		{
			// Puts only the chosen values back to their unset markers; units, display limits and
			// enumerations are left as they are.
			if (clearEngineeringMin) m_EngineeringMin = Double.NaN;
			if (clearEngineeringMax) m_EngineeringMax = Double.NaN;
			if (clearPrecision) m_Precision = -1;
		}

		#region IEgdSymbolEnumerations Members

		/// <summary>Gets the enumerations.</summary>
		public IEgdSymbolEnumerationValue[] Enumerations
		{
			get
			{
				// Builds a fresh array sized to the current count on each call, so resizing or
				// replacing slots in the result does not change this spec's list.
				EgdSymbolEnumerationValue[] list = new EgdSymbolEnumerationValue[m_Enumerations.Count];
				m_Enumerations.CopyTo (list);
				return list;
			}
		}

		/// <summary>Gets an indicator if there are enumerations set.</summary>
		public bool HasEnumerations
		{
			get
			{
				return m_Enumerations.Count > 0;
			}
		}

		/// <summary>Adds an enumeration.</summary>
		/// <param name="name">Enumeration name.</param>
		/// <param name="val">Enumeration value.</param>
		/// <param name="description">Enumeration description.</param>
		/// <returns>The new enumeration.</returns>
		public IEgdSymbolEnumerationValue AddEnumeration (string name, int val, string description)
		{
			// An existing name wins: AddEnumeration("On", 1, "") followed by AddEnumeration("On",
			// 2, "x") returns the first entry, still with value 1 and an empty description.
			if (m_Enumerations.Contains (name))
			{
				return m_Enumerations [name] as IEgdSymbolEnumerationValue;
			}
			else
			{
				EgdSymbolEnumerationValue enumValue = new EgdSymbolEnumerationValue (name, val, description);
				return AddEnumeration (enumValue);
			}
		}

		/// <summary>Adds an enumeration.</summary>
		/// <returns>The new enumeration.</returns>
		public IEgdSymbolEnumerationValue AddEnumeration (IEgdSymbolEnumerationValue enumValue)
		{
			// Rejects null, then returns the same object it was given rather than a copy.
			if (enumValue == null) throw new ArgumentNullException ("enumValue");
			m_Enumerations.Add (enumValue as EgdSymbolEnumerationValue);
			return enumValue;
		}

		/// <summary>Gets an enumeration.</summary>
		/// <param name="name">Enumeration name.</param>
		public IEgdSymbolEnumerationValue GetEnumeration (string name)
		{
			return m_Enumerations [name] as IEgdSymbolEnumerationValue;
		}

		/// <summary>Removes an enumeration given its name.</summary>
		/// <param name="name">Enumeration name.</param>
		public void RemoveEnumeration (string name)
		{
			// Removing a name that is not present does nothing.
			if (m_Enumerations.Contains (name)) m_Enumerations.Remove (name);
		}

		/// <summary>Removes an enumeration given its value object.</summary>
		/// <param name="enumValue">Enumeration value.</param>
		public void RemoveEnumeration (IEgdSymbolEnumerationValue enumValue)
		{
			if (enumValue == null) throw new ArgumentNullException ("enumValue");
			// Removal is by name, so any stored enumeration with that name goes, even a different
			// object from the one passed in.
			if (m_Enumerations.Contains (enumValue.Name)) m_Enumerations.Remove (enumValue.Name);
		}

		/// <summary>Gets whether an enumeration of a given name exists.</summary>
		/// <param name="name">Enumeration name.</param>
		public bool ContainsEnumeration (string name)
		{
			return m_Enumerations.Contains (name);
		}

		/// <summary>Removes all enumerations.</summary>
		public void ClearEnumerations ()
		{
			m_Enumerations.Clear ();
		}

		#endregion

		#region Format specification info config extension


		/// <summary>
		/// Lazily built cache for the data kept in the FormatSpecInfo config extension. It stays
		/// null until first read, and HasBrabeLorFspecInfoConfigExtension uses that to skip export.
		/// </summary>
		private BrabeLorFormatSpecInfo m_FspecInfo;

		public BrabeLorFormatSpecInfo FormatSpecInfo
		{
			get
			{
				// On first access, starts from defaults and overlays the XML of the first config
				// extension whose company and ExtensionCode "FormatSpecInfo" match. Parse errors
				// are traced and swallowed, so the object keeps whatever was read before the
				// failure. The result is cached, so later edits to the extension's InnerXml are
				// not picked up.
				if (m_FspecInfo == null)
				{
					m_FspecInfo = new BrabeLorFormatSpecInfo ();

					if (this.HasConfigExtensions)
					{
						foreach (IEgdConfigExtension extension in this.ConfigExtensions)
						{
							if (extension.Company == "http://config.example" && 
								extension.ExtensionCode == "FormatSpecInfo")
							{
								try
								{
									// Passes OnCfgExtensionReaderEvent so unrecognized root
									// attributes in the stored XML do not count as errors.
									XmlReaderEventHandler readerEventHandler = new XmlReaderEventHandler (
										this.OnCfgExtensionReaderEvent);
									XmlDocReader.ReadString (extension.InnerXml, readerEventHandler, m_FspecInfo);
								}
								catch (Exception e)
								{
									CoeTrace.WriteLineIf (CoeTrace.TraceError, "Error reading config extension for Format Spec Info.  Exeception was:  " + e.ToString ());
								}

								// Stops at the first matching extension; any later match is
								// ignored.
								return m_FspecInfo;
							}
						}
					}

				}

				return m_FspecInfo;
			}
		}

        private void OnCfgExtensionReaderEvent(object obj, IXmlReaderEventArgs args)
        {
            // Only the UnrecognizedRootAttribute reason is cleared; every other reader event keeps
            // its IsError value.
            if (args.Reason == XmlEventReason.UnrecognizedRootAttribute)
                args.IsError = false;
        }

		private bool HasBrabeLorFspecInfoConfigExtension
		{
			get
			{
				// If FormatSpecInfo was never read, nothing could have changed it. Export then
				// leaves any existing extension XML exactly as loaded, without forcing a parse.
				if (m_FspecInfo == null) return false; //never constructed

				BrabeLorFormatSpecInfo fspecInfo = this.FormatSpecInfo;
				if (                     fspecInfo == null) return false;

				// Serializes a fresh default object and the current one, then compares the strings
				// case-sensitively; any difference means there is non-default content to export.
				string defaultInfoStr = XmlDocWriter.WriteToString (new BrabeLorFormatSpecInfo(), null, false);
				string fspecInfoStr = XmlDocWriter.WriteToString (fspecInfo, null, false);

				return string.Compare (defaultInfoStr, fspecInfoStr, false) != 0;
			}
		}

		/// <summary>
		/// Writes the current FormatSpecInfo XML into the matching config extension, or adds one if
		/// none exists. When the info equals the defaults, nothing is written and an existing
		/// extension keeps its previous InnerXml.
		/// </summary>
		private void ExportFspecInfoConfigExtension ()
		{
			if (this.HasBrabeLorFspecInfoConfigExtension)
			{
				string data = XmlDocWriter.WriteToString (this.FormatSpecInfo, null, false);

				IEgdConfigExtension extension =null;
				if (this.HasConfigExtensions)
				{
					foreach (IEgdConfigExtension cext in this.ConfigExtensions)
					{
						// Same company and ExtensionCode match as the reader in FormatSpecInfo, so
						// export updates the extension that import read.
						if (cext.Company == "http://config.example" && 
							cext.ExtensionCode == "FormatSpecInfo")
						{
							extension = cext;							
							break;
						}
					}
				}

				if (extension == null)
				{
					// Only reached when no matching extension exists, so the extension list gets
					// at most one such entry from this method.
					extension = this.ConfigExtensions.Add ("http://config.example",
						"FormatSpecInfo");
				}

				extension.InnerXml = data;
			}
		}

		#endregion

		#region IXmlSerialize Members

		/// <summary>Imports Xml attributes from an XmlReader object.</summary>
		/// <param name="reader">The xml reader object.</param>
		/// <remarks>
		/// <para><b>DTD Support</b></para>
		/// <para>Name. Required.</para>
		/// <para>Units.  Required.</para>
		/// <para>EngMin. Optional. Maybe missing when EngMax specified.</para>
		/// <para>EngMax. Optional. Maybe missing when EngMin specified.</para>
		/// <para>Prec. Optional. Maybe missing when EngMin and EngMax specified.</para>
		/// <para>MeasurementSystem. Optional.  If missing assumed to be default American.</para>
		/// <para>DisplayHigh. Optional. Maybe missing when EngMin and EngMax specified</para>
		/// <para>DisplayLow. Optional. Maybe missing when EngMin and EngMax specified.</para>
		/// </remarks>
		public void ImportXmlAttributes (IXmlTextReaderEx reader)
		{
			// Name and MeasurementSystem are read unconditionally and written to the fields
			// directly, bypassing the MeasurementSystem setter so the owning set is not re-keyed
			// during import.
			m_Name = reader.AttrToString ("Name");
			m_MeasurementSystem = reader.AttrToString ("MeasurementSystem");

			// The other attributes are applied only when present. Absent ones keep their current
			// values, which on a fresh spec are "", NaN or -1.
			if (reader.HasAttribute ("Units")) Units = reader.AttrToString ("Units");
			if (reader.HasAttribute ("EngMin")) EngineeringMin = reader.AttrToDouble ();
			if (reader.HasAttribute ("EngMax")) EngineeringMax = reader.AttrToDouble ();
			if (reader.HasAttribute ("Prec")) Precision = reader.AttrToInt32 ();
			if (reader.HasAttribute ("DisplayHigh")) DisplayHigh = reader.AttrToDouble ();
			if (reader.HasAttribute ("DisplayLow")) DisplayLow = reader.AttrToDouble ();
		}

		/// <summary>Imports the sub-elements in this element.</summary>
		/// <param name="reader">XmlReader object.</param>
		/// <returns>True if the element is recognized, False otherwise.</returns>
		public override bool ImportXmlElement (IXmlTextReaderEx reader)
		{
			// Elements that the base class recognizes take priority; enumeration lists are handled
			// only otherwise.
			if (base.ImportXmlElement (reader)) return true;

			// Both element names are accepted on import, but ExportXmlElements writes only
			// "Enumerations".
			if (reader.Name == "Enumerations" || reader.Name == "VarSymbolEnumerations")
			{
				for (string element = reader.FirstChild (); element != null;
					element = reader.NextChild ())
				{
					if (element == "EnumVal")
					{
						// The placeholder name, value and description are overwritten by
						// reader.Import. The object-taking AddEnumeration then stores it without
						// the existing-name check done by the name-taking overload.
						EgdSymbolEnumerationValue enumValue = new EgdSymbolEnumerationValue ("", 0, "");
						reader.Import (enumValue);
						this.AddEnumeration (enumValue);
					}
					else
					{
						// Unknown children are skipped so the reader stays aligned for the next
						// sibling.
						reader.SkipUnrecognizedElement ();
					}
				}
				// Returning true tells the caller the whole Enumerations element has been
				// consumed.
				return true;
			}
			else return false;
		}

		/// <summary>Exports Xml attributes to an XmlWriter object.</summary>
		public override void ExportXmlAttributes (IXmlTextWriterEx writer)
		{
			// Attribute export also refreshes the FormatSpecInfo config extension from the cached
			// info, and does so before the base class writes its own attributes.
			ExportFspecInfoConfigExtension ();

			base.ExportXmlAttributes (writer);

			// Name is always written. MeasurementSystem and Units are omitted when empty, and the
			// limits and precision are omitted when unset. Reading the result back therefore
			// leaves those values unset again, since ImportXmlAttributes only applies present
			// attributes.
			writer.WriteAttr ("Name", Name);
			if (MeasurementSystem != "") writer.WriteAttr ("MeasurementSystem", MeasurementSystem);
			if (Units != "") writer.WriteAttr ("Units", Units);
			if (HasEngineeringMin) writer.WriteAttr ("EngMin", EngineeringMin);
			if (HasEngineeringMax) writer.WriteAttr ("EngMax", EngineeringMax);
			if (HasPrecision) writer.WriteAttr ("Prec", Precision);
			if (HasDisplayHigh) writer.WriteAttr ("DisplayHigh", _DisplayHigh );
			if (HasDisplayLow ) writer.WriteAttr ("DisplayLow", _DisplayLow );
		}

		/// <summary>Exports sub-elements to an XmlWriter object.</summary>
		public override void ExportXmlElements (IXmlTextWriterEx writer)
		{
			base.ExportXmlElements (writer);

			// The container is written only for a non-empty list, with one EnumVal per entry, the
			// element names ImportXmlElement looks for.
			if (m_Enumerations.Count > 0)
			{
				writer.WriteStartElement ("Enumerations");
				foreach (EgdSymbolEnumerationValue e in m_Enumerations)
				{
					writer.WriteStartElement ("EnumVal");
					writer.Export (e);
					writer.WriteEndElement ();
				}
				writer.WriteEndElement ();
			}
		}

		#endregion



        #region ICsvAble Members

        /// <summary>
        /// Builds one column per requested name, or every descriptor column when columnNames is
        /// null or empty. Each spec column gets a single value, while enumeration columns get one
        /// value per enumeration. The padding loop at the end repeats single values so every column
        /// has the same row count.
        /// </summary>
        public ICsvData GetCsvData(string[] columnNames)
        {
            // if no column names specified, default to all columns
            StringCollection columnNamesToUse = new StringCollection();
            if (columnNames == null || columnNames.Length == 0)
            {
                columnNamesToUse.AddRange(CsvColumnDescriptor.AllColumnNames);
            }
            else
            {
                columnNamesToUse.AddRange(columnNames);
            }

            ICsvData csvData = new CsvData();

            // name
            if (columnNamesToUse.Contains("FspecName"))
            {
                // make column
                ICsvColumn column = new CsvColumn("FspecName");

                // serialize name as string
                string items = XmlWriteUty.ConvertToAttrString(this.Name);

                // add the item
                column.ColumnValues.Add(items);

                // add the column
                csvData.Add(column);
            }

            // format specification set name
            if (FormatSpecificationSet != null)
            {
                // The set name and description columns exist only when the spec has an owning set.
                if (columnNamesToUse.Contains("FspecSetName"))
                {
                    // make column
                    ICsvColumn column = new CsvColumn("FspecSetName");

                    // serialize group name as string
                    string items =
                        XmlWriteUty.ConvertToAttrString(FormatSpecificationSet.Name);

                    // add the item
                    column.ColumnValues.Add(items);

                    // add the column
                    csvData.Add(column);
                }

                if (columnNamesToUse.Contains("FspecSetDesc"))
                {
                    // make column
                    ICsvColumn column = new CsvColumn("FspecSetDesc");

                    // serialize group description as string
                    string items =
                        XmlWriteUty.ConvertToAttrString(FormatSpecificationSet.Description);

                    // add the item
                    column.ColumnValues.Add(items);

                    // add the column
                    csvData.Add(column);
                }
            }

            // measurement system name
            if (columnNamesToUse.Contains("FspecMeasSysName"))
            {
                // make column
                ICsvColumn column = new CsvColumn("FspecMeasSysName");

                // serialize name as string
                string items = XmlWriteUty.ConvertToAttrString(this.MeasurementSystem);

                // add the item
                column.ColumnValues.Add(items);

                // add the column
                csvData.Add(column);
            }

            // engineering high limit
            if (columnNamesToUse.Contains("FspecEngMax"))
            {
                // make column
                ICsvColumn column = new CsvColumn("FspecEngMax");

                // if has EngineeringMax, serialize as string
                string items = "";
                // An unset limit becomes an empty cell rather than a missing one, so the column
                // still gets its single row.
                if (this.HasEngineeringMax)
                {
                    items = XmlWriteUty.ConvertToAttrString(this.EngineeringMax);
                }

                // add the item
                column.ColumnValues.Add(items);

                // add the column
                csvData.Add(column);
            }

            // engineering low limit
            if (columnNamesToUse.Contains("FspecEngMin"))
            {
                // make column
                ICsvColumn column = new CsvColumn("FspecEngMin");

                // if has EngineeringMin, serialize as string
                string items = "";
                if (this.HasEngineeringMin)
                {
                    items = XmlWriteUty.ConvertToAttrString(this.EngineeringMin);
                }

                // add the item
                column.ColumnValues.Add(items);

                // add the column
                csvData.Add(column);
            }

            // precision
            if (columnNamesToUse.Contains("FspecPrecision"))
            {
                // make column
                ICsvColumn column = new CsvColumn("FspecPrecision");

                // if has precision, serialize as string
                string items = "";
                if (this.HasPrecision)
                {
                    items = XmlWriteUty.ConvertToAttrString(this.Precision);
                }

                // add the item
                column.ColumnValues.Add(items);

                // add the column
                csvData.Add(column);
            }

            // units
            if (columnNamesToUse.Contains("FspecUnits"))
            {
                // make column
                ICsvColumn column = new CsvColumn("FspecUnits");

                // serialize name as string
                string items = XmlWriteUty.ConvertToAttrString(this.Units);

                // add the item
                column.ColumnValues.Add(items);

                // add the column
                csvData.Add(column);
            }

            // enumerations
            bool doEnums = false;
            // A blank enumeration supplies the enumeration column names. If any of them was
            // requested, enumeration rows are produced.
            EgdSymbolEnumerationValue enumValue = new EgdSymbolEnumerationValue("", 0, "");
            foreach (string columnName in enumValue.CsvColumnDescriptor.AllColumnNames)
            {
                if (columnNamesToUse.Contains(columnName) == true)
                {
                    doEnums = true;
                    break;
                }
            }
            if (doEnums == true)
            {
                // loop through all attributes
                ICsvData enumData = null;
                if (m_Enumerations.Count > 0)
                {
                    foreach (EgdSymbolEnumerationValue value in m_Enumerations)
                    {
                        if (enumData == null)
                        {
                            // The first enumeration's CsvData becomes the container; later
                            // enumerations append their row to it.
                            enumData = value.GetCsvData(columnNames);
                        }
                        else
                        {
                            // add others
                            ICsvData otherData = value.GetCsvData(columnNames);
                            foreach (string enumColumnName in enumData.ColumnNames)
                            {
                                // Each later enumeration contributes the first value of each
                                // matching column as one more row. With three enumerations,
                                // EnumValName ends up with three rows.
                                enumData[enumColumnName].ColumnValues.Add(otherData[enumColumnName].ColumnValues[0]);
                            }
                        }
                    }
                }
                else
                {
                    // always return an enum item
                    enumData = enumValue.GetCsvData(columnNames);
                }
                if (enumData != null)
                {
                    foreach (string enumColumnName in enumData.ColumnNames)
                    {
                        csvData.Add(enumData[enumColumnName]);
                    }
                }
            }

            // make sure all  columns lined up
            int end = csvData.MaxDataCount;
            // Row 0 exists in every column, because each column added above got exactly one item
            // or one per enumeration. Shorter columns are padded by repeating that first value.
            // With 3 enumerations, FspecName gets two more copies of the name, so every row
            // carries the spec's fields.
            for (int c = 1; c < end; c++)
            {
                foreach (string columnName in csvData.ColumnNames)
                {
                    ICsvColumn column = csvData[columnName];
                    if (c >= column.ColumnValues.Count)
                    {
                        column.ColumnValues.Add(column.ColumnValues[0]);
                    }
                }
            }

            return csvData;
        }

        /// <summary>
        /// Reads the row at csvData.Index into this spec: the spec values first, then any following
        /// enumeration rows. Cells that are missing or not of the requested type leave the current
        /// value unchanged.
        /// </summary>
        public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
        {
            // format spec name
            object item = CsvFileUtility.ReadCsvColumnItem("FspecName", csvData, csvData.Index, typeof(System.String),
                errorHandler, this);
            if (item != null && item.GetType() == typeof(System.String))
            {
                m_Name = (string)item;
            }

            // format spec set specification
            if (FormatSpecificationSet != null)
            {
                // measurement system name
                item = CsvFileUtility.ReadCsvColumnItem("FspecMeasSysName", csvData, csvData.Index, typeof(System.String),
                    errorHandler, this);
                if (item != null && item.GetType() == typeof(System.String))
                {
                    string test = item.ToString();
                    // A measurement system already present in the owning set is reported through
                    // errorHandler when one is given. The method then returns null, leaving the
                    // rest of the row unapplied.
                    if (FormatSpecificationSet.Contains(test) == true)
                    {
                        if (errorHandler != null)
                        {
                            string message = String.Format(EgdCoeConfigResources.ErrorMsg_DuplicateMeasSys,
                                test, FormatSpecificationSet.Name);
                            CsvErrorEventArgs args = new CsvErrorEventArgs(this, message,
                               CsvErrorType.Other, csvData.LineNumber(csvData.Index),
                               csvData.ColumnNumber("FspecMeasSysName"), "FspecMeasSysName", Name);
                            errorHandler(this, args);
                        }
                        return null;
                    }
                    else
                    {
                        // Assigned through the property so the owning set re-files the spec under
                        // the new key.
                        MeasurementSystem = (string)item;
                    }
                }

                // format spec set name
                item = CsvFileUtility.ReadCsvColumnItem("FspecSetName", csvData, csvData.Index, typeof(System.String),
                    errorHandler, this);
                if (item != null && item.GetType() == typeof(System.String))
                {
                    // Runs after the measurement system is set, because AdjustOwningSet removes
                    // and adds the spec using the current MeasurementSystem as its key.
                    AdjustOwningSet((string)item);
                }

                // format spec set description
                item = CsvFileUtility.ReadCsvColumnItem("FspecSetDesc", csvData, csvData.Index, typeof(System.String),
                    errorHandler, this);
                if (item != null && item.GetType() == typeof(System.String))
                {
                    // Runs after AdjustOwningSet, so the description goes to the set the spec now
                    // belongs to.
                    this.FormatSpecificationSet.Description = (string)item;
                }
            }

            // eng max
            item = CsvFileUtility.ReadCsvColumnItem("FspecEngMax", csvData, csvData.Index, typeof(System.Double),
                errorHandler, this);
            if (item != null && item.GetType() == typeof(System.Double))
            {
                this.EngineeringMax = (double)item;
            }

            // eng min
            item = CsvFileUtility.ReadCsvColumnItem("FspecEngMin", csvData, csvData.Index, typeof(System.Double),
                errorHandler, this);
            if (item != null && item.GetType() == typeof(System.Double))
            {
                this.EngineeringMin = (double)item;
            }

            // precision
            item = CsvFileUtility.ReadCsvColumnItem("FspecPrecision", csvData, csvData.Index, typeof(Int32),
                errorHandler, this);
            if (item != null && item.GetType() == typeof(Int32))
            {
                this.Precision = (Int32)item;
            }

            // units
            item = CsvFileUtility.ReadCsvColumnItem("FspecUnits", csvData, csvData.Index, typeof(System.String),
                errorHandler, this);
            if (item != null && item.GetType() == typeof(System.String))
            {
                this.Units = (string)item;
            }

            // Check for enums
            if (csvData.Contains("EnumValName"))
            {
                // Consumes consecutive rows, advancing csvData.Index, while FspecName still equals
                // this spec's Name and EnumValName is non-empty. Afterwards Index points at the
                // first row that was not consumed.
                while (csvData.Index < csvData.MaxDataCount)
                {
                    item = CsvFileUtility.ReadCsvColumnItem("FspecName", csvData, csvData.Index, typeof(System.String),
                        errorHandler, this);
                    string tempName = "";
                    // A missing name reads as "", which differs from any non-empty Name and ends
                    // the loop.
                    if (item != null && item.GetType() == typeof(System.String))
                    {
                        tempName = (string)item;
                    }

                    // if we've reached a new form spec name, then break out of the loop
                    if (tempName != Name)
                    {
                        break;
                    }

                    // enum value name
                    string itemName = "";
                    item = CsvFileUtility.ReadCsvColumnItem("EnumValName", csvData, csvData.Index, typeof(System.String),
                        errorHandler, this);
                    if (item != null && item.GetType() == typeof(System.String))
                    {
                        itemName = (string)item;
                    }

                    // if we've reached the empty section at the end of a spec section, break out of the loop
                    if (itemName.Length == 0)
                    {
                        break;
                    }

                    // find the actual enum value
                    EgdSymbolEnumerationValue value = m_Enumerations[itemName] as EgdSymbolEnumerationValue;
                    // An enumeration not yet in the list is created with placeholder value 0 and
                    // an empty description, then filled from the same row by its own CsvToObject.
                    if (value == null)
                    {
                        // no item found, make one
                        value = (EgdSymbolEnumerationValue)AddEnumeration(itemName, 0, "");
                    }

                    // read the item
                    value.CsvToObject(csvData, errorHandler);

                    // increment for loop
                    ++csvData.Index;
                }
            }

            // Returns this on success; the only null return is the duplicate measurement system
            // case above.
            return this;
        }

        /// <summary>
        /// Adjust owning sed to newly specified specset name.
        /// </summary>
        private void AdjustOwningSet(string newSpecSetName)
        {
            // Set names match case-insensitively, so "Default" and "DEFAULT" leave the spec where
            // it is.
            if (string.Compare(FormatSpecificationSet.Name, newSpecSetName, true) == 0)
            {
                // names are the same, return;
                return;
            }

            // Casts to the concrete set type to reach the list of sibling sets.
            EgdFormatSpecificationSetList specSetList =
                ((EgdFormatSpecificationSet)FormatSpecificationSet).FormatSpecificationSetList;
            foreach (EgdFormatSpecificationSet specSet in specSetList)
            {
                // When an existing set has the new name, the spec is removed from its current set
                // under its measurement system key and then added to the target.
                if (string.Compare(specSet.Name, newSpecSetName, true) == 0)
                {
                    // found type specification set with the new name

                    // remove from old spec set
                    this.FormatSpecificationSet.Remove(MeasurementSystem);

                    // check for name conflicts
                    if (specSet.Contains(MeasurementSystem))
                    {
                        // A spec already filed under the same measurement system in the target set
                        // is removed and replaced by this one.
                        specSet.Remove(MeasurementSystem);
                    }

                    // add to new specification set
                    specSet.Add(this);

                    return;
                }
            }

            // need to create a new specification set
            EgdFormatSpecificationSet newSpecSet = specSetList.Add(newSpecSetName) as EgdFormatSpecificationSet;
            // With no set of that name, a new set is created in the same list and the spec is
            // added to it.
            newSpecSet.Add(this);
        }

        public ICsvColumnDescriptor CsvColumnDescriptor
        {
            get
            {
                // The names are built once with the current prefix, but the key column is passed
                // as plain "FspecName". Changing CsvColumnDescriptorNamePrefix after the first
                // read has no effect on the cache.
                if (m_CsvColumnDescriptor == null)
                {
                    string[] valueColumnNames =
                    {
                        m_CsvColumnDescriptorNamePrefix + "FspecName",
                        m_CsvColumnDescriptorNamePrefix + "FspecSetName",
                        m_CsvColumnDescriptorNamePrefix + "FspecSetDesc",
                        m_CsvColumnDescriptorNamePrefix + "FspecMeasSysName",
                        m_CsvColumnDescriptorNamePrefix + "FspecEngMax",
                        m_CsvColumnDescriptorNamePrefix + "FspecEngMin",
                        m_CsvColumnDescriptorNamePrefix + "FspecPrecision",
                        m_CsvColumnDescriptorNamePrefix + "FspecUnits"
                    };

                    m_CsvColumnDescriptor = new QuataTro.Util.CsvColumnDescriptor("FspecName", valueColumnNames);

                    // add child descriptors
                    EgdSymbolEnumerationValue value = new EgdSymbolEnumerationValue("", 0, "");
                    // Appends the enumeration columns as child columns, the same names GetCsvData
                    // checks to decide whether to emit enumeration rows.
                    m_CsvColumnDescriptor.AddChildColumnNames(value.CsvColumnDescriptor.AllColumnNames);
                }
                return m_CsvColumnDescriptor;
            }
        }

        /// <summary>
		/// The csv column name prefix.
		/// </summary>
		public string CsvColumnDescriptorNamePrefix
		{
			get 
			{
				return m_CsvColumnDescriptorNamePrefix;
			}
			set
			{
				// Does not reset m_CsvColumnDescriptor, so the prefix has to be set before
				// CsvColumnDescriptor is first read.
				m_CsvColumnDescriptorNamePrefix = value;
			}
		}

        #endregion

        #region IFormatSpecification members

        IFormatSpecificationSet IFormatSpecification.FormatSpecificationSet
        {
            // Same set as the public FormatSpecificationSet, exposed through the other interface
            // type.
            get { return m_OwningSet; }
        }

        public string UnitsDisplayString
        {
            // Another name for Units, reading and writing the same field.
            get { return Units; }
            set { this.Units = value; }
        }

        public string FormatSpecificationSetName
        {
            get
            {
                // Dereferences m_OwningSet directly, so on an unowned spec such as a Clone this
                // throws NullReferenceException.
                return m_OwningSet.Name;
            }

            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string FormatSpecificationGroupName
        {
            get
            {
                // Stored in FormatSpecInfo, so a non-default group name reaches XML through the
                // config extension written in ExportXmlAttributes.
                return this.FormatSpecInfo.FormatSpecificationGroupName;
            }
            set
            {
                this.FormatSpecInfo.FormatSpecificationGroupName = value;
            }
        }

        #endregion IFormatSpecification members

        #region FormatSpecification members

        public FormatSpecGetVarSettingsResults Arbritrate(
            IVariable var, FormatSpecGetVarSettingsFlags flags, string measurementSystem)
        {
            // Resolves each requested setting by taking the variable's own value first, then
            // falling back to altFspec. For Units, a variable with empty Units and a "Metric"
            // request gets the Units of the set's Metric spec.
            FormatSpecGetVarSettingsResults results =
                new FormatSpecGetVarSettingsResults(flags, this);

            GEException.CheckForNullArgument(var, "var");

            IEgdFormatSpecification altFspec = null;
            // A named measurement system selects the sibling spec stored under that key in the
            // owning set.
            if (!string.IsNullOrEmpty(measurementSystem))
                altFspec = m_OwningSet[measurementSystem];

            // When no system was named, or the lookup gives null, this spec itself is the
            // fallback.
            if (altFspec == null)
                altFspec = this;

            if ((flags & FormatSpecGetVarSettingsFlags.Units) == FormatSpecGetVarSettingsFlags.Units)
            {
                if (!string.IsNullOrEmpty(var.Units))
                    results.Units = var.Units;
                else
                    results.Units = altFspec.Units;
            }
            // The remaining settings are only considered when the flags value is numerically
            // greater than Units alone, so Units by itself skips them.
            if (flags > FormatSpecGetVarSettingsFlags.Units)
            {
                if ((flags & FormatSpecGetVarSettingsFlags.DisplayHighLow) ==
                    FormatSpecGetVarSettingsFlags.DisplayHighLow)
                {
                    // Display high falls back in order: the variable, the spec's DisplayHigh, then
                    // the spec's EngineeringMax. The last of these may be NaN when the spec has no
                    // engineering max either.
                    if (var.HasDisplayHigh)
                        results.DisplayHigh = var.DisplayHigh;
                    else if (altFspec.HasDisplayHigh)
                        results.DisplayHigh = altFspec.DisplayHigh;
                    else
                        results.DisplayHigh = altFspec.EngineeringMax;

                    // Same chain for the low end, ending at EngineeringMin.
                    if (var.HasDisplayLow)
                        results.DisplayLow = var.DisplayLow;
                    else if (altFspec.HasDisplayLow)
                        results.DisplayLow = altFspec.DisplayLow;
                    else
                        results.DisplayLow = altFspec.EngineeringMin;
                }
                if ((flags & FormatSpecGetVarSettingsFlags.Precision) ==
                    FormatSpecGetVarSettingsFlags.Precision)
                {
                    // A negative variable precision means unset; the spec's value is used, which
                    // may itself be -1.
                    if (var.Precision < 0)
                        results.Precision = altFspec.Precision;
                    else
                        results.Precision = var.Precision;
                }
                if ((flags & FormatSpecGetVarSettingsFlags.EnumerationList) ==
                    FormatSpecGetVarSettingsFlags.EnumerationList)
                {
                    // The fallback hands out the spec's live m_Enumerations list, not a copy, so
                    // changes made through the results affect that spec.
                    if (var.HasEnumerations)
                        results.EnumList = var.Enumerations;
                    else
                        results.EnumList = ((EgdFormatSpecification)altFspec).m_Enumerations;
                }
            }

            return results;
        }

        public DataType DataType
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public DataType[] ValidDataTypes
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public int ArrayLength
        {
            get
            {
                // Reports a scalar: -1 length, and IsArray is false.
                return -1;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool IsArray
        {
            get { return false; }
        }

        public string[] ArrayValues
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public double EntryLowLimit
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool HasEntryLowLimit
        {
            get { return false; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public double EntryHighLimit
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool HasEntryHighLimit
        {
            get
            {
                return false;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        IEnumerationList IConfigurableSymbol.Enumerations
        {
            // Unlike the public Enumerations property, which copies into an array, this returns
            // the live list.
            get { return m_Enumerations; }
        }

        public string InitialValue
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public Access Access
        {
            get
            {
                // Always reports ReadWrite; the setter does not change it.
                return Access.ReadWrite;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string EnumerationValues
        {
            get
            {
                // Flattens every enumeration into one comma-separated string of four fields each,
                // with commas between groups too. On=1 "Running" "R" and Off=0 "Stopped" "S" give
                // "On,1,Running,R,Off,0,Stopped,S".
                StringBuilder sb = new StringBuilder();

                foreach (IEnumeration e in m_Enumerations)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(',');
                    }

                    sb.Append(e.Name);
                    sb.Append(',');
                    sb.Append(e.Value);
                    sb.Append(',');
                    sb.Append(e.Description);
                    sb.Append(',');
                    sb.Append(e.DescriptionAlt);
                }
                return sb.ToString();
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        string ISymbol.Name
        {
            get { return Name; }
            // Writes the name field directly; the owning set, keyed by measurement system, is not
            // touched.
            set { this.m_Name = value; }
        }

        public string FullName
        {
            // FullName is simply Name, with no set or system qualification.
            get { return Name; }
        }

        public string Description
        {
            // Reading or writing Description loads FormatSpecInfo on first use, parsing the config
            // extension if present.
            get { return this.FormatSpecInfo.Description; }
            set { this.FormatSpecInfo.Description = value; }
        }

        public string Value
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public Scope Scope
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public INamedComponent Device
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string DescriptionAlt
        {
            get { return this.FormatSpecInfo.DescriptionAlt; }
            // Also held in FormatSpecInfo, like Description.
            set { this.FormatSpecInfo.DescriptionAlt = value; }
        }

        public CultureInfo PrimaryLanguage
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public CultureInfo AlternateLanguage
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy gets a null owning set, so it is not registered anywhere. Passing the NaN
            // and -1 markers through the constructor keeps unset values unset in the copy.
            EgdFormatSpecification spec = new EgdFormatSpecification(null, this.Name, this.MeasurementSystem,
                Units, EngineeringMin, EngineeringMax,
                this.Precision, DisplayHigh, DisplayLow );

            if (this.HasEnumerations == true)
            {
                foreach (EgdSymbolEnumerationValue value in m_Enumerations)
                {
                    // Each enumeration is copied into a new object with the same name, value and
                    // description. DescriptionAlt is then set separately.
                    EgdSymbolEnumerationValue tempValue =
                        (EgdSymbolEnumerationValue)spec.AddEnumeration(
                        new EgdSymbolEnumerationValue(value.Name, value.Val, value.Description));
                    tempValue.Description = value.Description;
                    tempValue.DescriptionAlt = value.DescriptionAlt;
                }
            }

            // Reading these forces the source's FormatSpecInfo to load, and setting them creates
            // the copy's own. Only Description and DescriptionAlt are carried over from
            // FormatSpecInfo; the group name is not.
            spec.Description = this.Description;
            spec.DescriptionAlt = this.DescriptionAlt;

            return spec;
        }

        #endregion
	}
}
