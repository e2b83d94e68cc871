using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Diagnostics;

using QuataTro.Util;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Represents a symbol defined in the EGD COE.
	/// </summary>
	[DebuggerDisplay("EgdSymbol Name={Name} Owner={Owner.Name}")]
	public partial class EgdSymbol : EgdCoeExtesionableBase, IEgdSymbol, IHasConfigExtensions, IEgdSymbolEnumerations, QuataTro.Automation.IXmlSerialize, QuataTro.Automation.IXmlSerializable, QuataTro.Automation.ICsvAble, IComparable
	{
		public const string XmlElementName = "EgdSymbol";
		/// <summary>
		/// Static switch shared by every symbol; nothing here reads it, so changing it affects all
		/// importers that consult it.
		/// </summary>
		public static bool ImportBrabeLorSymInfoCfgExtensionAtSymbolImport = false;

		#region Fields.
		protected string m_Name;
		protected ICsvColumnDescriptor m_CsvColumnDescriptor;
		protected EnumerationList m_Enumerations;
		protected EgdDataTypes m_Dtype;
		protected BrabeLorSymInfo m_SymInfo;
		protected int m_Length;
		protected INamedComponent m_Owner;
		protected string m_Description = "";
		protected string m_Units = "";
		/// <summary>
		/// NaN marks "not set" for all four limits; the Has* properties test for NaN, and export
		/// writes a limit only when it is not NaN.
		/// </summary>
		protected double m_EntryHigh = double.NaN;
		protected double m_EntryLow = double.NaN;
		protected double m_DisplayHigh = double.NaN;
		protected double m_DisplayLow = double.NaN;
		protected string m_DisplayScreen = "";
		/// <summary>
		/// -1 means "not set"; export writes Precision only when it is zero or more, and
		/// GetSymbolPrecision falls back to a format specification only when it is negative.
		/// </summary>
		protected int m_Precision = -1;
		protected string m_FormatSpecification = "";
		protected string m_Address = "";
		protected string m_AlarmAddress = "";
		#endregion

		#region Constructors.
		public EgdSymbol()
			:
			this(null)
		{
		}

		/// <summary>
		/// Every string field other than the name starts empty rather than null, so the export
		/// checks against string.Empty do not see null unless a caller assigns it.
		/// </summary>
		public EgdSymbol(string name)
		{
			m_Name = name;
		}
		#endregion

		#region Implement IEgdSymbol interface.
		public QuataTro.Automation.INamedComponent Owner
		{
			get { return m_Owner; }
			set { m_Owner = value; }
		}

		/// <summary>
		/// Orders by Name only. A null argument sorts this symbol after it; any object that is not
		/// an IEgdSymbol throws a ConfigStatusException instead of returning a value.
		/// </summary>
		public int CompareTo(object other)
		{
			if(ReferenceEquals(other, null)) return 1;

			IEgdSymbol otherAsSym = other as IEgdSymbol;
			// A null Name on this symbol throws NullReferenceException here.
			if(otherAsSym != null) return this.Name.CompareTo(otherAsSym.Name);
			
			ConfigStatus status = new ConfigStatus(EgdCfgClientLibrary.ConfigStatusCode.Generic);
			status.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_ObjectBad, "IEgdSymbol other");
			throw new ConfigStatusException(status);
		}

		/// <summary>
		/// Compares every stored field, the enumerations and the symbol info, then the name. Owner
		/// and the other config extensions are not compared. A null argument throws.
		/// </summary>
		public bool Equals(EgdSymbol other)
		{
			// Doubles are compared with Equals rather than ==, so two unset (NaN) limits count as
			// equal; with == they would never match.
			if(m_Description != other.m_Description ||
				m_Address != other.m_Address ||
				m_Dtype != other.m_Dtype ||
				m_AlarmAddress != other.m_AlarmAddress ||
				m_DisplayHigh.Equals(other.m_DisplayHigh) == false ||
				m_DisplayLow.Equals(other.m_DisplayLow) == false ||
				m_DisplayScreen != other.m_DisplayScreen ||
				m_EntryHigh.Equals(other.m_EntryHigh) == false ||
				m_EntryLow.Equals(other.m_EntryLow) == false ||
				m_FormatSpecification != other.m_FormatSpecification ||
				m_Length.Equals(other.m_Length) == false ||
				m_Precision.Equals(other.m_Precision) == false ||
				m_Units != other.m_Units ||
				(m_Enumerations == null && other.m_Enumerations != null) ||
				(m_Enumerations != null && other.m_Enumerations == null) ||
				(m_Enumerations != null && other.m_Enumerations != null &&
				m_Enumerations.Count != other.m_Enumerations.Count))
			{
				return false;
			}
			
			// The counts already match, so checking that every entry of this list is in the other
			// list with the same values is enough to show the two sets are equal.
			if(m_Enumerations != null && other.m_Enumerations != null)
			{
				foreach(EgdSymbolEnumerationValue myEnumVal in m_Enumerations)
				{
					if(other.m_Enumerations.Contains(myEnumVal.Name) == false)
					{
						return false;
					}

					EgdSymbolEnumerationValue otherEnumVal = (EgdSymbolEnumerationValue)other.m_Enumerations[myEnumVal.Name];
					if(myEnumVal.Description != otherEnumVal.Description ||
						myEnumVal.Val.Equals(otherEnumVal.Val) == false ||
						myEnumVal.ConfigExtensions.Equals(otherEnumVal.ConfigExtensions) == false)
					{
						return false;
					}
				}
			}

			// This reads GeSymbolInfo, which can create m_SymInfo or pull it from a config
			// extension. Equals can therefore change both symbols before their info is compared.
			if (this.GeSymbolInfo != null || other.GeSymbolInfo != null)
			{
				// If only other.GeSymbolInfo is null, the second clause returns before
				// m_SymInfo.Equals runs. If m_SymInfo is null and the other is not, the first
				// clause returns first.
				if ((m_SymInfo == null && other.GeSymbolInfo != null) ||
					(m_SymInfo != null && other.GeSymbolInfo == null) ||
					(m_SymInfo.Equals(other.m_SymInfo) == false))
				{
					return false;
				}
			}
		    return (m_Name == other.m_Name);
		}

        string IBrowseNamedVar.DescriptionAlt
        {
            // Reads through GeSymbolInfo, so reading this value can create the symbol info object.
            get { return GeSymbolInfo.DescriptionAlt; }
        }
		#endregion

		#region Properties.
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

		public virtual EgdDataTypes DType
		{
			get { return m_Dtype; }
			set { m_Dtype = value; }
		}
		
		public string Units
		{
			get { return m_Units; }
			set { m_Units = value; }
		}

		public double EntryHigh
		{
		    get { return m_EntryHigh; }
		    set { m_EntryHigh = value; }
		}

		public bool HasEntryHigh
		{
			get { return double.IsNaN(m_EntryHigh) == false; }
		}

		public double EntryLow
		{
		    get { return m_EntryLow; }
		    set { m_EntryLow = value; }
		}

		public bool HasEntryLow
		{
			get { return double.IsNaN(m_EntryLow) == false; }
		}

		public double DisplayHigh
		{
		    get { return m_DisplayHigh; }
		    set { m_DisplayHigh = value; }
		}

		public bool HasDisplayHigh
		{
			get { return double.IsNaN(m_DisplayHigh) == false; }
		}

		public double DisplayLow
		{
		    get { return m_DisplayLow; }
		    set { m_DisplayLow = value; }
		}

		public bool HasDisplayLow
		{
			get { return double.IsNaN(m_DisplayLow) == false; }
		}

		public string DisplayScreen
		{
		    get { return m_DisplayScreen; }
			set { m_DisplayScreen = value; }
		}

		public int Precision
		{
		    get { return m_Precision; }
		    set { m_Precision = value; }
		}

		public string FormatSpecification
		{
		    get { return m_FormatSpecification; }
		    set { m_FormatSpecification = value; }
		}

		public int Length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}

		public string Address
		{
		    get { return m_Address; }
		    set { m_Address = value; }
		}

		public string AlarmAddress
		{
		    get { return m_AlarmAddress; }
		    set { m_AlarmAddress = value; }
		}

		/// <summary>
		/// Gets or sets the auto reset behavior for this alarm variable.
		/// </summary>
		public QuataTro.Automation.AutoReset AutoReset
		{
			get { return GeSymbolInfo.AutoReset; }
			set { GeSymbolInfo.AutoReset = value; }
		}

		/// <summary>
		/// Gets or sets the alarm shelving configuration for this alarm variable.
		/// </summary>
		public QuataTro.Automation.AlarmShelving AlarmShelving
		{
			get { return GeSymbolInfo.AlarmShelving; }
			set { GeSymbolInfo.AlarmShelving = value; }
		}

		/// <summary>
		/// Gets or sets the ids of the alarms that are parents to this alarm.
		/// </summary>
		public int[] ParentAlarmIDs
		{
			get { return GeSymbolInfo.ParentAlarmIDs; }
			set { GeSymbolInfo.ParentAlarmIDs = value; }
		}

		/// <summary>
		/// Gets or sets the ids of the alarms that are children to this alarm.
		/// </summary>
		public int[] ChildAlarmIDs
		{
			get { return GeSymbolInfo.ChildAlarmIDs; }
			set { GeSymbolInfo.ChildAlarmIDs = value; }
		}

		/// <summary>
		/// Gets the alarms that are parents to this alarm.
		/// Not used in EGD at this time.
		/// </summary>
		public System.Collections.Generic.List<QuataTro.Automation.IVariable> ParentAlarms
		{
			// Returns a new empty list on each call, so anything a caller adds to it is lost.
			get { return new System.Collections.Generic.List<QuataTro.Automation.IVariable>(); }
		}

		/// <summary>
		/// Gets the alarms that are children to this alarm.
		/// Note, not used by EGD but necessary for DBGen.
		/// </summary>
		public System.Collections.Generic.List<QuataTro.Automation.IVariable> ChildAlarms
		{
			get { return new System.Collections.Generic.List<QuataTro.Automation.IVariable>(); }
		}

		/// <summary>
		/// Gets or sets the names of the alarms that are parents to this alarm.
		/// </summary>
		public string ParentAlarmNames
		{
			get { return GeSymbolInfo.ParentAlarmNames; }
			set { GeSymbolInfo.ParentAlarmNames = value; }
		}

		/// <summary>
		/// Gets or sets the names of the alarms that are children to this alarm.
		/// </summary>
		public string ChildAlarmNames
		{
			get { return GeSymbolInfo.ChildAlarmNames; }
			set { GeSymbolInfo.ChildAlarmNames = value; }
		}

		/// <summary>
		/// Indicates whether or not an alarm variable can be a parent to this var.  Not used in EGD at this time.
		/// </summary>
		/// <param name="alarmVariable">Potential parent alarm variable.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>True if eligible.</returns>
		public bool CheckParentAlarmEligibility(QuataTro.Automation.IVariable alarmVariable, out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Indicates whether or not an alarm variable can be a child to this var.  Not used in EGD at this time.
		/// Note, exists to satisfy comp-config DBGen.
		/// </summary>
		/// <param name="alarmVariable">Potential child alarm variable.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>True if eligible.</returns>
		public bool CheckChildAlarmEligibility(QuataTro.Automation.IVariable alarmVariable, out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Gets or sets the operator procedures and description of possible causes.  Not used in EGD at this time.
		/// </summary>
		public string PotentialCauses
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the operator procedures and action to take.  Not used in EGD at this time.
		/// </summary>
		public string OperatorAction
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the operator procedures and description of the consequence of inaction.  Not used in EGD at this time.
		/// </summary>
		public string ConsequenceOfInaction
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the operator procedures and description of the urgency in correction.  Not used in EGD at this time.
		/// </summary>
		public string OperatorUrgency
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets a second language definition of the operator procedures and description of possible causes.  Not used in EGD at this time.
		/// </summary>
		public string SecondLanguagePotentialCauses
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets a second language definition of the operator procedures and action to take.  Not used in EGD at this time.
		/// </summary>
		public string SecondLanguageOperatorAction
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets a second language definition of the operator procedures and description of the consequence of inaction.  Not used in EGD at this time.
		/// </summary>
		public string SecondLanguageConsequenceOfInaction
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets a second language definition of the operator procedures and description of the urgency in correction.  Not used in EGD at this time.
		/// </summary>
		public string SecondLanguageOperatorUrgency
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the maximum duration (in hours) that an alarm can be shelved.
		/// </summary>
		public uint AlarmShelvingMaxDuration
		{
			get { return GeSymbolInfo.AlarmShelvingMaxDuration; }
			set { GeSymbolInfo.AlarmShelvingMaxDuration = value; }
		}
		#endregion Properties

		#region Validation methods.
		/// <summary>
		/// Adds only the empty-name error; it never throws or clears the list. A null Name does not
		/// equal "" and passes this check.
		/// </summary>
		public void Validate(ArrayList errors)
		{
			const string parentElementName = "Symbols";
			if(Name == "")
			{
				string fmt = EgdCoeConfigResources.ErrorMsgXML_NameEmpty;
				errors.Add(new EgdValidationResult(
					string.Format(fmt, "Name", parentElementName)));
			}
		}
		#endregion

		#region Ge Symbol Info.
		/// <summary>
		/// A symbol counts as EGD when its address carries the EGD protocol, or when it has no
		/// protocol separator at all. A null Address throws here.
		/// </summary>
		public bool IsEgdSymbol
		{
			get
			{
				bool hasProtocol = QuataTro.Util.ProtocolUtil.HasProtocolAddress(QuataTro.Automation.ProtocolNames.Egd, this.Address);
				if (!hasProtocol && this.Address.LastIndexOf(QuataTro.Util.ProtocolUtil.AddressProtocolNameSeparatorCharacter) == -1)
				{
					return true;	// Existing code assumes a symbol is an EGD symbol if it has no protocol portion of the address.
				}

				return hasProtocol;
			}
		}

		/// <summary>
		/// Unlike GeSymbolInfo, this only checks and never creates anything, so it is the way to
		/// test for symbol info without side effects.
		/// </summary>
		public bool HasBrabeLorSymbolInfo
		{
			get
			{
				if (m_SymInfo != null)
				{
					return true;
				}

				if (HasConfigExtensions)
				{
					foreach (IEgdConfigExtension ext in ConfigExtensions)
					{
						// Both the company and the code must match. This is the same pair
						// GeSymbolInfo and ExportSymInfoConfigExtension look for.
						if (ext.Company == "http://pdweb.salem.ge.com" && ext.ExtensionCode == "SymbolInfo")
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Created on first read, so this getter never returns null. If a matching SymbolInfo
		/// extension exists, its XML is parsed into the new object and the extension is removed, so
		/// the data lives in only one place.
		/// </summary>
		public virtual BrabeLorSymInfo GeSymbolInfo
		{
			get
			{
				if (m_SymInfo == null)
				{
					m_SymInfo = new BrabeLorSymInfo();

					if (this.HasConfigExtensions)
					{
						foreach (IEgdConfigExtension ext in ConfigExtensions)
						{
							if (ext.Company == "http://pdweb.salem.ge.com" && ext.ExtensionCode == "SymbolInfo")
							{
								// The XML is not wrapped by a root element so we must supply a handler to bypass the root element check.
								try
								{
									XmlDocReader.ReadString(ext.InnerXml, new QuataTro.Automation.XmlReaderEventHandler(OnCfgExtensionReaderEvent), m_SymInfo);
									// Removing from ConfigExtensions inside its own foreach is
									// safe only because the method returns straight after. Without
									// that return, the next step of the loop would likely throw.
									ConfigExtensions.Remove(ext);
									if (ConfigExtensions.Count == 0)
									{
										// The collection is set back to null when it empties so
										// that HasConfigExtensions reports false again.
										m_ConfigExtensions = null;
									}
								}
								catch (System.Exception ex)
								{
									CoeTrace.WriteLineIf(CoeTrace.TraceError, "Error reading config extension for vendor Symbol Info.  Exeception was:  " + ex.ToString() + "\nInner Xml was:\n" + ext.InnerXml + "\nSymbol Name is: " + this.Name);
								}
								return m_SymInfo;
							}
						}
					}
				}
				return m_SymInfo;
			}
			set
			{
				m_SymInfo = value;
			}
		}

		/// <summary>
		/// The extension XML is a fragment with no single root. The root-element check would flag
		/// it as an error, so that one reason is accepted here.
		/// </summary>
		private void OnCfgExtensionReaderEvent(object obj, QuataTro.Automation.IXmlReaderEventArgs args)
		{
			if (args.Reason == QuataTro.Automation.XmlEventReason.RootElement)
			{
				args.IsError = false;
			}
		}
		#endregion Ge Symbol Info.

		#region Enumerations.
		/// <summary>
		/// Collection of enumerations for this symbol.  Empty if not an enumerated symbol.
		/// </summary>
		public IEgdSymbolEnumerationValue[] Enumerations
		{
			// Returns a copy. Changing the returned array does not change the symbol; use the Add
			// and Remove methods for that.
			get
			{
				if(m_Enumerations == null)
				{
					return new IEgdSymbolEnumerationValue[0];
				}
				IEgdSymbolEnumerationValue[] rtrn = new EgdSymbolEnumerationValue[m_Enumerations.Count];
				m_Enumerations.CopyTo(rtrn, 0);
				return rtrn;
			}
		}

		/// <summary>
		/// True if this symbol defines enumerations.
		/// </summary>
		public bool HasEnumerations
		{
			get{return (m_Enumerations != null && m_Enumerations.Count > 0);}
		}

		/// <summary>
		/// Adds an IEgdSymbolEnumerationValue object with the associated values.
		/// </summary>
		/// <param name="name">Name of value to define (must be a valid IEC61131-3 Identifier).</param>
		/// <param name="val">Value value of this enumerated value.</param>
		/// <param name="description">User description of value.</param>
		/// <returns>A new or pre-existing IEgdSymbolEnumerationValue object.</returns>
		public IEgdSymbolEnumerationValue AddEnumeration(string name, int val, string description)
		{
			if(m_Enumerations == null) m_Enumerations = new EnumerationList();
			if(m_Enumerations.Contains(name)) return m_Enumerations[name] as IEgdSymbolEnumerationValue;

			EgdSymbolEnumerationValue newEnum = new EgdSymbolEnumerationValue(name, val, description);
			return AddEnumeration(newEnum);
		}

		/// <summary>
		/// Adds an IEgdSymbolEnumerationValue object with the associated values.
		/// </summary>
		/// <param name="enumValue">IEgdSymbolEnumerationValue to add.</param>
		/// <returns>The added IEgdSymbolEnumerationValue object.</returns>
		public IEgdSymbolEnumerationValue AddEnumeration(IEgdSymbolEnumerationValue enumValue)
		{
			if(enumValue == null) throw new ArgumentNullException("enumValue");
			if(m_Enumerations == null) m_Enumerations = new EnumerationList();
			m_Enumerations.Add((EgdSymbolEnumerationValue)enumValue);
			return enumValue;
		}

		/// <summary>
		/// Gets an IEgdSymbolEnumerationValue by name.
		/// </summary>
		/// <param name="name">Name of value to get (must be a valid IEC61131-3 Identifier).</param>
		/// <returns>The requested IEgdSymbolEnumerationValue or null if it doesn't exist.</returns>
		public IEgdSymbolEnumerationValue GetEnumeration(string name)
		{
			if(m_Enumerations == null) return null;
			return m_Enumerations[name] as IEgdSymbolEnumerationValue;
		}

		/// <summary>
		/// Removes an IEgdEnumerationValue by name.
		/// </summary>
		/// <param name="name">Name of value to remove (must be a valid IEC61131-3 Identifier).</param>
		public void RemoveEnumeration(string name)
		{
			if(m_Enumerations == null) return;
			if(m_Enumerations.Contains(name) == true)
			{
				m_Enumerations.Remove(name);
			}
		}

		/// <summary>
		/// Removes an IEgdEnumerationValue by the object instance.
		/// </summary>
		/// <param name="enumValue">IEgdSymbolEnumerationValue to remove.</param>
		public void RemoveEnumeration(IEgdSymbolEnumerationValue enumValue)
		{
			if(enumValue == null) throw new ArgumentNullException("enumValue");
			if(m_Enumerations == null) return;
			if(m_Enumerations.Contains(enumValue.Name) == true)
			{
				m_Enumerations.Remove(enumValue.Name);
			}
		}

		/// <summary>
		/// Determines if this symbol defines an enumerated value by name.
		/// </summary>
		/// <param name="name">Name of value that may exist.</param>
		/// <returns>True if name is defined.</returns>
		public bool ContainsEnumeration(string name)
		{
			if(m_Enumerations == null) return false;
			return m_Enumerations.Contains(name);
		}
		
		/// <summary>
		/// Removes all enumerated values this symbol defines.
		/// </summary>
		public void ClearEnumerations()
		{
			if(m_Enumerations != null)m_Enumerations.Clear();
		}
		#endregion Enumerations.

		#region Import and export attributes.
		/// <summary>
		/// Name is always read. Each other field is set only when its attribute is present, so a
		/// missing attribute leaves the current value unchanged. The "Desc" and "FormatSpec"
		/// attribute names differ from the property names.
		/// </summary>
		public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			Name = reader.AttrToString("Name");
			if(reader.HasAttribute("DType"))
			{
				DType = (EgdDataTypes)reader.AttrToObj(typeof(EgdDataTypes));
			}
			if(reader.HasAttribute("Length")) Length = reader.AttrToInt32();
			if(reader.HasAttribute("Address")) Address = reader.AttrToString();
			if(reader.HasAttribute("AlarmAddress")) AlarmAddress = reader.AttrToString();
			if(reader.HasAttribute("Desc")) Description = reader.AttrToString("Desc");
			if(reader.HasAttribute("Units")) Units = reader.AttrToString("Units");
			if(reader.HasAttribute("EntryHigh")) EntryHigh = reader.AttrToDouble("EntryHigh");
			if(reader.HasAttribute("EntryLow")) EntryLow = reader.AttrToDouble("EntryLow");
			if(reader.HasAttribute("DisplayHigh")) DisplayHigh = reader.AttrToDouble("DisplayHigh");
			if(reader.HasAttribute("DisplayLow")) DisplayLow = reader.AttrToDouble("DisplayLow");
			if(reader.HasAttribute("DisplayScreen")) DisplayScreen = reader.AttrToString("DisplayScreen");
			if(reader.HasAttribute("Precision")) Precision = reader.AttrToInt32("Precision");
			if(reader.HasAttribute("FormatSpec")) FormatSpecification = reader.AttrToString("FormatSpec");
		}

		/// <summary>
		/// Determines if this symbol has a symbol info needing to be exported.
		/// </summary>
		private bool HasBrabeLorSymInfoConfigExtension
		{
			get
			{
				// SymInfo extension must not be null in order for it to get exported.
				if (m_SymInfo != null)
				{
					// Ignore if empty or the internal defaults only.
					BrabeLorSymInfo curSymbolInfo = GeSymbolInfo;
					if (curSymbolInfo == null)
					{
						return false;
					}

					string emptySymInfoString = XmlDocWriter.WriteToString(new BrabeLorSymInfo(), null, false);
					string currentSymInfoString = XmlDocWriter.WriteToString(curSymbolInfo, null, false);
					return (String.Compare(emptySymInfoString, currentSymInfoString, false) != 0);
				}
				return false;
			}
		}

		/// <summary>
		/// Writes the current symbol info into the SymbolInfo config extension, reusing an existing
		/// one if present, so that the base class exports it with the other extensions.
		/// </summary>
		private void ExportSymInfoConfigExtension()
		{
			if (HasBrabeLorSymInfoConfigExtension)
			{
				string xmlTag = XmlDocWriter.WriteToString(GeSymbolInfo, null, false);
				IEgdConfigExtension extension = null;
				if (HasConfigExtensions)
				{
					foreach (IEgdConfigExtension ext in ConfigExtensions)
					{
						if (ext.Company == "http://pdweb.salem.ge.com" && ext.ExtensionCode == "SymbolInfo")
						{
							extension = ext;
							break;
						}
					}
				}
				if (extension == null)
				{
					extension = ConfigExtensions.Add("http://pdweb.salem.ge.com", "SymbolInfo");
				}
				extension.InnerXml = xmlTag;
			}
		}
		#endregion Import and export attributes.

		#region Import.
		public object ImportXml(IXmlTextReaderEx reader)
		{
			ImportXmlAttributes(reader);
			for(string childName = reader.FirstChild(); 
				childName != null;
				childName = reader.NextChild())
			{
				if(childName == "Enumerations" || childName == "VarSymbolEnumerations")
				{
					for(string innerChildName = reader.FirstChild(); 
						innerChildName != null;
						innerChildName = reader.NextChild())
					{
						if(innerChildName == "EnumVal")
						{
							EgdSymbolEnumerationValue newVal = new EgdSymbolEnumerationValue("", 0, "");
							reader.Import(newVal);
							AddEnumeration(newVal);
						}
						else
						{
							reader.SkipUnrecognizedElement();
						}
					}
				}
				else if(ImportXmlElement(reader) == false)
				{
					reader.SkipUnrecognizedElement();
				}
			}
			return this;
		}
		#endregion Import.

		#region Export.
		/// <summary>
		/// The extension must be refreshed before the base export, because the base writes config
		/// extensions out from their current contents.
		/// </summary>
		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			// Export symbol info extension if needed.
			ExportSymInfoConfigExtension();

			base.ExportXmlAttributes(writer);
			writer.WriteAttr("Name", Name);
			writer.WriteAttr("DType", DType);
			if (Length > 0) writer.WriteAttr("Length", Length);
			if(Address != string.Empty) writer.WriteAttr("Address", Address);
			if(AlarmAddress != string.Empty) writer.WriteAttr("AlarmAddress", AlarmAddress);
			if(Description != null && Description.Length > 0) writer.WriteAttr("Desc", Description);
			if(Units != null && Units.Length > 0) writer.WriteAttr("Units", Units);
			if(HasEntryHigh) writer.WriteAttr("EntryHigh", EntryHigh);
			if(HasEntryLow) writer.WriteAttr("EntryLow", EntryLow);
			if(HasDisplayHigh) writer.WriteAttr("DisplayHigh", DisplayHigh);
			if(HasDisplayLow) writer.WriteAttr("DisplayLow", DisplayLow);
			if(DisplayScreen != null && DisplayScreen.Length > 0) writer.WriteAttr("DisplayScreen", DisplayScreen);
			if(Precision >= 0) writer.WriteAttr("Precision", Precision);
			if(FormatSpecification != null && FormatSpecification.Length > 0) writer.WriteAttr("FormatSpec", FormatSpecification);
		}

		/// <summary>
		/// Takes a lock on this for the whole export, so the temporary SymbolInfo extension is
		/// added and removed under one lock.
		/// </summary>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			lock(this)
			{
				 // ExportXmlAttributes, called next, also calls base.ExportXmlAttributes, so the
				 // base attributes are written twice.
				 base.ExportXmlAttributes(writer);
				ExportXmlAttributes(writer);
				if(m_Enumerations != null && m_Enumerations.Count > 0)
				{
					writer.WriteStartElement("Enumerations");
					foreach(EgdSymbolEnumerationValue enumVal in m_Enumerations)
					{
						writer.WriteStartElement("EnumVal");
						writer.Export(enumVal);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				base.ExportXmlElements(writer);
				// Takes back out the extension that ExportXmlAttributes added, so in memory the
				// info stays only in m_SymInfo and is never held in two places.
				DeleteSymbolInfoConfigExtension();
			}
		}

		/// <summary>
		/// Matches on ExtensionCode alone, not the company, and removes only the first match. If
		/// ConfigExtensions is lazily created, this can create an empty list only to set it back to
		/// null.
		/// </summary>
		private void DeleteSymbolInfoConfigExtension()
		{
			foreach (EgdCoeConfigExtension ext in ConfigExtensions)
			{
				if (ext.ExtensionCode == "SymbolInfo")
				{
					ConfigExtensions.Remove(ext);
					break;
				}
			}

			if (ConfigExtensions.Count == 0)
			{
				m_ConfigExtensions = null;
			}
		}

		/// <summary>
		/// A SymbolInfo extension on import is read straight into a fresh m_SymInfo, replacing any
		/// existing one, and is flagged to be discarded so it is not also kept as a raw extension.
		/// </summary>
		protected override bool EgdCoeConfigExtensionInnerXmlImport(string extensionCode, string companyName, IXmlTextReaderEx reader, out bool discardConfigExtension)
		{
			if (extensionCode == "SymbolInfo")
			{
				m_SymInfo = new BrabeLorSymInfo();
				// Moves onto the inner BrabeLorSymInfo element, imports it and leaves the extension element.
				reader.FirstChild();
				reader.Import(m_SymInfo);
				reader.NextChild();
				discardConfigExtension = true;
				return true;
			}
			discardConfigExtension = false;
			return false;
		}

		protected override bool EgdCoeConfigExtensionInnerXmlExport(string extensionCode, string companyName, IXmlTextWriterEx writer)
		{
			if (m_SymInfo != null && extensionCode == "SymbolInfo")
			{
				writer.Export(m_SymInfo, "BrabeLorSymInfo");
				return true;
			}
			return false;
		}
		#endregion Export.

		#region CSV Methods.
		/// <summary>
		/// A null or empty column list means all columns. The result holds one row per enumeration
		/// value, and each symbol column is repeated on every row.
		/// </summary>
		public ICsvData GetCsvData(string[] columnNames)
		{
			StringCollection colNames = new StringCollection();

			if (columnNames == null || columnNames.Length == 0)
			{
				colNames.AddRange(CsvColumnDescriptor.AllColumnNames);
			}
			else
			{
				colNames.AddRange(columnNames);
			}

			ICsvData csvData = new CsvData();

			if (colNames.Contains("SymName"))
			{
				ICsvColumn col = new CsvColumn("SymName");
				col.ColumnValues.Add(this.Name);
				csvData.Add(col);
			}
			if (colNames.Contains("SymDescription"))
			{
				ICsvColumn col = new CsvColumn("SymDescription");
				col.ColumnValues.Add(this.Description);
				csvData.Add(col);
			}
			if (colNames.Contains("SymDisplayHigh"))
			{
				ICsvColumn col = new CsvColumn("SymDisplayHigh");
				String val = "";
				if (this.HasDisplayHigh)
				{
					val = XmlWriteUty.ConvertToAttrString(this.DisplayHigh);
				}
				col.ColumnValues.Add(val);
				csvData.Add(col);
			}
			if (colNames.Contains("SymDisplayLow"))
			{
				ICsvColumn col = new CsvColumn("SymDisplayLow");
				String val = "";
				if (this.HasDisplayLow)
				{
					val = XmlWriteUty.ConvertToAttrString(this.DisplayLow);
				}
				col.ColumnValues.Add(val);
				csvData.Add(col);
			}
			if (colNames.Contains("SymDisplayScreen"))
			{
				ICsvColumn col = new CsvColumn("SymDisplayScreen");
				col.ColumnValues.Add(this.DisplayScreen);
				csvData.Add(col);
			}
			if (colNames.Contains("SymEntryHigh"))
			{
				ICsvColumn col = new CsvColumn("SymEntryHigh");
				String val = "";
				if (this.HasEntryHigh)
				{
					val = XmlWriteUty.ConvertToAttrString(this.EntryHigh);
				}
				col.ColumnValues.Add(val);
				csvData.Add(col);
			}
			if (colNames.Contains("SymEntryLow"))
			{
				ICsvColumn col = new CsvColumn("SymEntryLow");
				String val = "";
				if (this.HasEntryLow)
				{
					val = XmlWriteUty.ConvertToAttrString(this.EntryLow);
				}
				col.ColumnValues.Add(val);
				csvData.Add(col);
			}
			if (colNames.Contains("SymFormatSpecification"))
			{
				ICsvColumn col = new CsvColumn("SymFormatSpecification");
				col.ColumnValues.Add(this.FormatSpecification);
				csvData.Add(col);
			}
			if (colNames.Contains("SymPrecision"))
			{
				ICsvColumn col = new CsvColumn("SymPrecision");
				String val = XmlWriteUty.ConvertToAttrString(this.Precision);
				col.ColumnValues.Add(val);
				csvData.Add(col);
			}
			if (colNames.Contains("SymUnits"))
			{
				ICsvColumn col = new CsvColumn("SymUnits");
				col.ColumnValues.Add(this.Units);
				csvData.Add(col);
			}

			bool hasEnumerations = false;
			EgdSymbolEnumerationValue enumTemplate = new EgdSymbolEnumerationValue("", 0, "");
			foreach (string columnName in enumTemplate.CsvColumnDescriptor.AllColumnNames)
			{
				if (colNames.Contains(columnName))
				{
					hasEnumerations = true;
					break;
				}
			}
			if (hasEnumerations)
			{
				ICsvData enumData = null;
				if (m_Enumerations != null && m_Enumerations.Count > 0)
				{
					foreach (EgdSymbolEnumerationValue enumVal in this.m_Enumerations)
					{
						if (enumData == null)
						{
							// Passes the caller's columnNames, which may be null, rather than
							// colNames; enumVal.GetCsvData has to handle null itself.
							enumData = enumVal.GetCsvData(columnNames);
						}
						else
						{
							ICsvData tempData = enumVal.GetCsvData(columnNames);
							foreach (string columnName in enumData.ColumnNames)
							{
								// Assumes each enumeration returns the same columns, each with one
								// value; any other shape throws.
								enumData[columnName].ColumnValues.Add(tempData[columnName].ColumnValues[0]);
							}
						}
					}
				}
				else
				{
					// A symbol with no enumerations still writes its enum columns, using empty
					// template values, so every row has the same columns.
					enumData = enumTemplate.GetCsvData(columnNames);
				}
				if (enumData != null)
				{
					foreach (string enumTypeName in enumData.ColumnNames)
					{
						csvData.Add(enumData[enumTypeName]);
					}
				}
			}

			// Add synchronization data to all columns.
			int maxCount = csvData.MaxDataCount;
			// Pads every column to the longest one by repeating its first value. Example: with 3
			// enumerations, SymName has 1 value and becomes 3 copies of the name. Starts at 1
			// because row 0 is always present.
			for (int i = 1; i < maxCount; i++)
			{
				foreach (string columnName in csvData.ColumnNames)
				{
					ICsvColumn col = csvData[columnName];
					if (i >= col.ColumnValues.Count)
					{
						col.ColumnValues.Add(col.ColumnValues[0]);	// Add the first value for this column name.
					}
				}
			}

			return csvData;
		}

		/// <summary>
		/// Reads the symbol columns at csvData.Index. If EnumValName exists, it then reads
		/// enumeration rows and moves csvData.Index forward past the rows it used.
		/// </summary>
		public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
		{
			// Name.
			object val = CsvFileUtility.ReadCsvColumnItem("SymName", csvData, csvData.Index, typeof(string), errorHandler, this);
			if (val != null && val.GetType() == typeof(string))
			{
				this.Name = (string)val;
			}

			// Description.
			val = CsvFileUtility.ReadCsvColumnItem("SymDescription", csvData, csvData.Index, typeof(string), errorHandler, this);
			if (val != null && val.GetType() == typeof(string))
			{
				this.Description = (string)val;
			}

			// DisplayHigh.
			val = CsvFileUtility.ReadCsvColumnItem("SymDisplayHigh", csvData, csvData.Index, typeof(double), errorHandler, this);
			if (val != null && val.GetType() == typeof(double))
			{
				this.DisplayHigh = (double)val;
			}

			// DisplayLow.
			val = CsvFileUtility.ReadCsvColumnItem("SymDisplayLow", csvData, csvData.Index, typeof(double), errorHandler, this);
			if (val != null && val.GetType() == typeof(double))
			{
				this.DisplayLow = (double)val;
			}

			// DisplayScreen.
			val = CsvFileUtility.ReadCsvColumnItem("SymDisplayScreen", csvData, csvData.Index, typeof(string), errorHandler, this);
			if (val != null && val.GetType() == typeof(string))
			{
				this.DisplayScreen = (string)val;
			}

			// EntryHigh.
			val = CsvFileUtility.ReadCsvColumnItem("SymEntryHigh", csvData, csvData.Index, typeof(double), errorHandler, this);
			if (val != null && val.GetType() == typeof(double))
			{
				this.EntryHigh = (double)val;
			}

			// EntryLow.
			val = CsvFileUtility.ReadCsvColumnItem("SymEntryLow", csvData, csvData.Index, typeof(double), errorHandler, this);
			if (val != null && val.GetType() == typeof(double))
			{
				this.EntryLow = (double)val;
			}

			// FormatSpecification.
			val = CsvFileUtility.ReadCsvColumnItem("SymFormatSpecification", csvData, csvData.Index, typeof(string), errorHandler, this);
			if (val != null && val.GetType() == typeof(string))
			{
				this.FormatSpecification = (string)val;
			}

			// Precision.
			val = CsvFileUtility.ReadCsvColumnItem("SymPrecision", csvData, csvData.Index, typeof(int), errorHandler, this);
			if (val != null && val.GetType() == typeof(int))
			{
				this.Precision = (int)val;
			}

			// Units.
			val = CsvFileUtility.ReadCsvColumnItem("SymUnits", csvData, csvData.Index, typeof(string), errorHandler, this);
			if (val != null && val.GetType() == typeof(string))
			{
				this.Units = (string)val;
			}

			// Enumerations.
			if (csvData.Contains("EnumValName"))
			{
				// Assigning the index to itself has no effect in the code shown here; any side
				// effect would come from the ICsvData setter.
				csvData.Index = csvData.Index;
				while (csvData.Index < csvData.MaxDataCount)
				{
					// Rows belong to this symbol only while SymName equals the Name just read.
					// Reading stops at the first row for another symbol, so a symbol's rows must
					// be next to each other.
					val = CsvFileUtility.ReadCsvColumnItem("SymName", csvData, csvData.Index, typeof(string), errorHandler, this);
					string owningSymbolName = "";
					if (val != null && val.GetType() == typeof(string))
					{
						owningSymbolName = (string)val;
					}
					if (owningSymbolName != this.Name)
					{
						break;	// This row isn't for this symbol.
					}

					string enumName = "";
					val = CsvFileUtility.ReadCsvColumnItem("EnumValName", csvData, csvData.Index, typeof(string), errorHandler, this);
					if (val != null && val.GetType() == typeof(string))
					{
						enumName = (string)val;
					}
					if (enumName.Length == 0)
					{
						break;	// Empty enum name indicates we are done processing enums for this symbol.
					}

					// An enumeration that already exists is updated in place; a new name is added
					// first, starting from value 0 and an empty description.
					EgdSymbolEnumerationValue symEnum = (m_Enumerations == null ? null : m_Enumerations[enumName] as EgdSymbolEnumerationValue);
					if (symEnum == null)
					{
						symEnum = AddEnumeration(enumName, 0, "") as EgdSymbolEnumerationValue;
					}
					if (symEnum != null)
					{
						symEnum.CsvToObject(csvData, errorHandler);
					}
					// The index ends on the first row that was not used, or on MaxDataCount.
					// Callers must not move past a row that broke the loop.
					csvData.Index++;
				}
			}

			return this;
		}
		#endregion

		/// <summary>
		/// Gets the descriptor for the columns that are used for this element type.
		/// </summary>
		public ICsvColumnDescriptor CsvColumnDescriptor
		{
			// Built once and cached. The symbol columns come first, with SymName as the key
			// column; the enumeration columns are added as child columns.
			get
			{
				if (m_CsvColumnDescriptor == null)
				{
					string[] symbolAttrs = new string[] {"SymName", 
						"SymDescription", 
						"SymDisplayHigh", 
						"SymDisplayLow", 
						"SymDisplayScreen", 
						"SymEntryHigh", 
						"SymEntryLow", 
						"SymFormatSpecification", 
						"SymPrecision", 
						"SymUnits"};

					m_CsvColumnDescriptor = new QuataTro.Util.CsvColumnDescriptor("SymName", symbolAttrs);
					EgdSymbolEnumerationValue enumValue = new EgdSymbolEnumerationValue("", 0, "");
					this.m_CsvColumnDescriptor.AddChildColumnNames(enumValue.CsvColumnDescriptor.AllColumnNames);
				}
				return m_CsvColumnDescriptor;
			}
		}

		/// <summary>
		/// Replaces config extensions and enumerations instead of merging them. The enumeration
		/// instances are shared with the source rather than copied, and m_SymInfo is not copied.
		/// </summary>
		public void Copy(IEgdSymbol source)
		{
			if(this.HasConfigExtensions) this.ConfigExtensions.Clear();
			// If Clear left the collection empty but not null, the copy goes into it; otherwise
			// the ConfigExtensions getter is expected to supply a collection.
			if(source.HasConfigExtensions) this.ConfigExtensions.Copy(source.ConfigExtensions);
			this.Description = source.Description;
			this.DisplayHigh = source.DisplayHigh;
			this.DisplayLow = source.DisplayLow;
			this.DisplayScreen = source.DisplayScreen;
			this.EntryHigh = source.EntryHigh;
			this.EntryLow = source.EntryLow;
			this.FormatSpecification = source.FormatSpecification;
			this.Name = source.Name;
			this.Precision = source.Precision;
			this.Units = source.Units;
			this.Address = source.Address;
			this.AlarmAddress = source.AlarmAddress;
			this.DType = source.DType;
			this.Length = source.Length;
			if(this.m_Enumerations != null) this.m_Enumerations.Clear();
			// AddEnumeration casts each value to EgdSymbolEnumerationValue, so a source holding
			// another implementation throws partway through the copy.
			foreach(IEgdSymbolEnumerationValue enumVal in source.Enumerations)
			{
				this.AddEnumeration(enumVal);
			}
		}

		/// <summary>
		/// Syncs this symbol with a more up-to-date symbol using IVariable.
		/// </summary>
		/// <param name="source">IVariable interface for symbol that has been updated.</param>
		public void Copy(IVariable source)
		{
			this.Description = source.Description;
			this.DisplayHigh = source.DisplayHigh;
			this.DisplayLow = source.DisplayLow;
			this.DisplayScreen = source.DisplayScreen;
			this.EntryHigh = source.EntryHighLimit;
			this.EntryLow = source.EntryLowLimit;
			this.FormatSpecification = source.FormatSpecification;
			this.Name = source.Name;
			this.Precision = source.Precision;
			this.Units = source.Units;
			this.Address = source.Address;
			// AlarmAddress is taken from source.Address, the same value as Address.
			this.AlarmAddress = source.Address;
			// These three setters already write into GeSymbolInfo, and the same values are written
			// again lower down; both writes give the same result.
			this.AutoReset = source.AutoReset;
			this.AlarmShelving = source.AlarmShelving;
			this.AlarmShelvingMaxDuration = source.AlarmShelvingMaxDuration;
			this.DType = EgdDataType.ConvertToEgdDataType(source.DataType);
			this.Length = source.ArrayLength;
			if(this.m_Enumerations != null) this.m_Enumerations.Clear();
			if(source.HasEnumerations)
			{
				foreach(IEnumeration enumVal in source.Enumerations)
				{
					int iVal;
					// A value that is not an integer becomes 0, because TryParse leaves iVal at 0
					// when it fails.
					int.TryParse(enumVal.Value, out iVal);
					// After Clear, a duplicate name in the source keeps its first entry; a later
					// duplicate only changes that first entry's DescriptionAlt.
					IEgdSymbolEnumerationValue newEnumVal = this.AddEnumeration(enumVal.Name, iVal, enumVal.Description);
					((EgdSymbolEnumerationValue)newEnumVal).DescriptionAlt = enumVal.DescriptionAlt;
				}
			}

			BrabeLorSymInfo symInfo = this.GeSymbolInfo;
			symInfo.ActiveSeverity = source.ActiveSeverity;
			symInfo.AlarmClass = source.AlarmClass;
			symInfo.AlarmID = source.Alarm;
			symInfo.AlarmOnZero = source.AlarmOnZero;
			symInfo.ControlConstant = source.ControlConstant;
			symInfo.Deadband = source.LongTermDeadband;
			symInfo.DescriptionAlt = source.DescriptionAlt;
			symInfo.EventID = source.Event;
			symInfo.HmiResource = source.HmiResource;
			symInfo.HoldID = source.Hold;
			symInfo.InitialValue = source.InitialValue;
			symInfo.IsVirtualHmiPoint = source.IsVirtualHmiPoint;
			symInfo.LongTermDeadbandDefinition = source.LongTermDeadbandDefinition;
			symInfo.NormalSeverity = source.NormalSeverity;
			symInfo.PlantArea = source.PlantArea;
			symInfo.Scope = source.Scope;
			symInfo.ShortTermDeadband = source.ShortTermDeadband;
			symInfo.ShortTermDeadbandDefinition = source.ShortTermDeadbandDefinition;
			symInfo.SoeDescription = source.SoeDescription;
			symInfo.SoeID = source.Soe;
			symInfo.Writable = (source.Access == Access.ReadWrite);
			symInfo.EgdPage = source.EgdPage;
			symInfo.Alias = source.Alias;
			symInfo.AutoReset = source.AutoReset;
			symInfo.AlarmShelving = source.AlarmShelving;
			symInfo.AlarmShelvingMaxDuration = source.AlarmShelvingMaxDuration;
			symInfo.ParentAlarmIDs = source.ParentAlarmIDs;
			symInfo.ChildAlarmIDs = source.ChildAlarmIDs;
			symInfo.ParentAlarmNames = source.ParentAlarmNames;
			symInfo.ChildAlarmNames = source.ChildAlarmNames;
		}

		/// <summary>
		/// The symbol's own Units win when they are set. Otherwise the format specification is
		/// looked up in the owning table's sets first and then in the master table's. A null
		/// masterSymbols skips the lookup.
		/// </summary>
		public static string GetSymbolUnits(IEgdSymbol sym, IEgdMasterSymbolTable masterSymbols)
		{
			GEException.CheckForNullArgument(sym, "sym");

			// A null FormatSpecification does not equal "", so it goes on to the lookup.
			if (masterSymbols == null || sym.FormatSpecification == "" || 
				(sym.Units != "" && sym.Units != null))
			{
				return sym.Units;
			}

			IEgdFormatSpecification fmtSpec = null;

			// Choose format specification from local table if possible.
			EgdSymbol symbol = sym as EgdSymbol;
			if (symbol != null)
			{
				EgdSymbolTable symTable = symbol.Owner as EgdSymbolTable;
				if (symTable != null && symTable.FormatSpecificationSets.Count > 0)
				{
					fmtSpec = symTable.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
				}
			}

			// If format spec is still not found, use masterSymbols.
			if (fmtSpec == null)
			{
				fmtSpec = masterSymbols.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
			}

			// Use format specification if it was found.
			if (fmtSpec != null)
			{
				return fmtSpec.Units;
			}
			// Nothing was found in format specifications.
			return sym.Units;
		}

		/// <summary>
		/// A Precision of zero or more wins. Only -1 (or another negative value) with a named
		/// specification falls back to the specification's precision.
		/// </summary>
		public static int GetSymbolPrecision(IEgdSymbol sym, IEgdMasterSymbolTable masterSymbols)
		{
			GEException.CheckForNullArgument(sym, "sym");

			if (masterSymbols == null || sym.FormatSpecification == "" || sym.Precision >= 0)
			{
				return sym.Precision;
			}

			IEgdFormatSpecification fmtSpec = null;

			// Choose format specification from local table if possible.
			EgdSymbol symbol = sym as EgdSymbol;
			if (symbol != null)
			{
				EgdSymbolTable symTable = symbol.Owner as EgdSymbolTable;
				if (symTable != null && symTable.FormatSpecificationSets.Count > 0)
				{
					fmtSpec = symTable.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
				}
			}

			// If format spec is still not found, use masterSymbols.
			if (fmtSpec == null)
			{
				fmtSpec = masterSymbols.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
			}

			// Use format specification if it was found.
			if (fmtSpec != null)
			{
				return fmtSpec.Precision;
			}
			// Nothing was found in format specifications.
			return sym.Precision;
		}

		/// <summary>
		/// Gets the display high/low value.  The specified set of format specifications
		/// are checked for updated values first.  If not found, then the built in format
		/// specifications are checked.  If not found, then the display high/low values
		/// from the symbol are used.  If not found, the engineering high/low limit is used.
		/// </summary>
		/// <param name="sym">The symbol to write.</param>
		/// <param name="masterSymbols">Master symbol set.</param>
		/// <param name="displayHigh">Display high value to set.</param>
		/// <param name="displayLow">Display low value to set.</param>
		public static void GetDisplayHighLow(IEgdSymbol sym, IEgdMasterSymbolTable masterSymbols, out double displayHigh, out double displayLow)
		{
			GEException.CheckForNullArgument(sym, "sym");
			displayHigh = sym.DisplayHigh;
			displayLow = sym.DisplayLow;

			// The output values start as the symbol's own limits, which may be NaN, so returning
			// early here hands back those limits unchanged.
			if (masterSymbols == null || sym.FormatSpecification == "")
			{
				return;
			}

			IEgdFormatSpecification fmtSpec = null;

			// Choose format specification from local table if possible.
			EgdSymbol symbol = sym as EgdSymbol;
			if (symbol != null)
			{
				EgdSymbolTable symTable = symbol.Owner as EgdSymbolTable;
				if (symTable != null && symTable.FormatSpecificationSets.Count > 0)
				{
					fmtSpec = symTable.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
				}
			}

			// If format spec is still not found, use masterSymbols.
			if (fmtSpec == null)
			{
				fmtSpec = masterSymbols.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
			}

			// Use format specification if it was found.
			if (fmtSpec != null)
			{
				// Each limit is filled separately: a symbol limit that is set is kept, and only a
				// NaN limit is replaced from the specification.
				if (!sym.HasDisplayHigh)
				{
					// Use format specification's display limit if available.
					if (fmtSpec.HasDisplayHigh)
					{
						displayHigh = fmtSpec.DisplayHigh;
					}
					else // Fall back to engineering maximum.
					{
						displayHigh = fmtSpec.EngineeringMax;
					}
				}
				if (!sym.HasDisplayLow)
				{
					// Use format specification's display limit if available.
					if (fmtSpec.HasDisplayLow)
					{
						displayLow = fmtSpec.DisplayLow;
					}
					else // Fall back to engineering minimum.
					{
						displayLow = fmtSpec.EngineeringMin;
					}
				}
			}
		}

		/// <summary>
		/// Gets the enumeration values for a symbol.  The specified set of format specifications
		/// are checked for updated values first.  If not found, then the built in format
		/// specifications are checked.  If not found, then the enumerations values from the symbol are used.
		/// </summary>
		/// <param name="sym">The symbol to write.</param>
		/// <param name="masterSymbols">Master symbol set.</param>
		public static IEgdSymbolEnumerationValue[] GetSymbolEnumerations(IEgdSymbol sym, IEgdMasterSymbolTable masterSymbols)
		{
			GEException.CheckForNullArgument(sym, "sym");

			if (masterSymbols == null || sym.FormatSpecification == "" ||
				sym.HasEnumerations)
			{
				return sym.Enumerations;
			}

			IEgdFormatSpecification fmtSpec = null;

			// Choose format specification from local table if possible.
			EgdSymbol symbol = sym as EgdSymbol;
			if (symbol != null)
			{
				EgdSymbolTable symTable = symbol.Owner as EgdSymbolTable;
				if (symTable != null && symTable.FormatSpecificationSets.Count > 0)
				{
					fmtSpec = symTable.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
				}
			}

			// If format spec is still not found, use masterSymbols.
			if (fmtSpec == null)
			{
				fmtSpec = masterSymbols.FormatSpecificationSets.GetFormatSpecification(sym.FormatSpecification);
			}

			// Use format specification if it was found.
			if (fmtSpec != null)
			{
				// A found specification must implement IEgdSymbolEnumerations, or this cast
				// throws.
				return ((IEgdSymbolEnumerations)fmtSpec).Enumerations;
			}
			// Nothing was found in format specifications.
			return sym.Enumerations;
		}
	}	// End of EgdSymbol class.
}
