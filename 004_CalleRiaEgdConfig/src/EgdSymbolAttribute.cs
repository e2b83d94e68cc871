/*
 * Presents one named attribute of a parent variable as a symbol and variable in its own right.
 * Most properties read straight through to the parent IVariable held in m_Parent, and most setters
 * discard what they are given, so the attribute mirrors its parent rather than storing its own
 * configuration. The parts that differ depend on the attribute name. DataType, Access, Description
 * and DescriptionAlt are looked up in the shared static AttributeInfos table. Name and FullName
 * come from the attribute name, and Alias can be overridden locally. Live access reports the
 * attribute as read-only and uses its name as the address.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Facilitating type. Represents a Attrbiute of a varmod symbol.
	/// </summary>
	public class EgdSymbolAttribute : ILiveVariableSource, IVariable, IConfigurableSymbol, ISymbol, IComparable, ICloneable, IBrowseNamedVar, IBrowseFullNamedVar, IBrowseDataTypeVar, ILocatable, IVariableChildAttribute
	{
		/// <summary>
		/// Source of almost all values. The parameterless constructor leaves it null, so Parent
		/// must be assigned before any forwarding member is read, since each of them dereferences
		/// it.
		/// </summary>
		private IVariable m_Parent;
		/// <summary>
		/// Key into AttributeInfos for DataType, Access and the descriptions, and also the value
		/// returned as Name.
		/// </summary>
		private string m_AttributeName;
		/// <summary>
		/// One table shared by all instances, created lazily by the AttributeInfos property.
		/// </summary>
		private static AttributeInfos m_AttributeInfos;
		private IValueObject m_ValueObjectOverride;
		private string m_PluginAddress = string.Empty;
		public IEgdVar RuntimeParentWorkstationVar;
		/// <summary>
		/// When non-null, replaces the parent's alias; null means Alias falls back to the parent.
		/// </summary>
		private string m_AliasOverride = null;

		public static AttributeInfos AttributeInfos
		{
			get
			{
				// Created on the first read; every later read returns the same instance.
				if (m_AttributeInfos == null)
					m_AttributeInfos = new AttributeInfos();
				return m_AttributeInfos;
			}
		}



		/// <summary>
		/// Leaves Parent and AttributeName unset; both must be assigned before most members can be
		/// used.
		/// </summary>
		public EgdSymbolAttribute()
		{
		}

		public string PluginAddress
		{
			get { return m_PluginAddress;}
			set { m_PluginAddress = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public EgdSymbolAttribute(string attributeName, IVariable parent)
		{
			m_Parent = parent;
			m_AttributeName = attributeName;
		}

		/// <summary>
		/// Returns the parent
		/// </summary>
		public IVariable Parent
		{
			// Reassigning redirects every forwarding member to the new parent at once, because no
			// parent values are cached in this object; only the local alias override survives the
			// change.
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		/// <summary>
		/// The name of the attribute
		/// </summary>
		public string AttributeName
		{
			get { return m_AttributeName; }
			set { m_AttributeName = value; }
		}

		/// <summary>
		/// Indicates whether an attribute info exists for a specific name
		/// </summary>
		public static bool HasAttributeInfo(string name)
		{
			// Lets callers confirm a name has an entry before using members that index
			// AttributeInfos by AttributeName, such as DataType, Access and Description.
			return AttributeInfos.Contains(name);
		}

		public IValueObject ValueObjectOverride
		{
			get { return m_ValueObjectOverride; }
			set { m_ValueObjectOverride = value; }
		}

		#region '//!All methods below come from IConfigurableVar'

		/// <summary>
		/// Assignments to this property, and to the other forwarding properties with empty setters,
		/// are discarded; reads return the parent's value.
		/// </summary>
		public string DeviceName
		{
			get { return m_Parent.DeviceName; }
			set { }
		}

		public ControlConstant ControlConstant
		{
			get { return m_Parent.ControlConstant; }
			set { }
		}

		public IAttributeList Attributes
		{
			get { return m_Parent.Attributes; }
		}

		/// <summary>
		/// Required by IVariable
		/// </summary>         
		public bool HasAttributes
		{
			get { return m_Parent.HasAttributes; }
		}

		public string Connection
		{
			get { return m_Parent.Connection; }
			set { }
		}

		public ConnectionType ConnectionType
		{
			get { return m_Parent.ConnectionType; }
		}

		public ConnectionType2 ConnectionType2
		{
			get { return m_Parent.ConnectionType2; }
		}

		public int ConnectionIndex
		{
			get { return m_Parent.ConnectionIndex; }
		}

		public IVariable ConnectedVariable
		{
			get { return m_Parent.ConnectedVariable; }
		}

		public IVariable[] ChildConnections
		{
			get { return m_Parent.ChildConnections; }
		}

		public IVariable[] AllConnections
		{
			get { return m_Parent.AllConnections; }
		}

		/// <summary>
		/// Returns the parent itself, not the parent's own RootVariable.
		/// </summary>
		public IVariable RootVariable
		{
			get { return m_Parent; }
		}

		public bool IsUndefined
		{
			get { return m_Parent.IsUndefined; }
		}

		public string Address
		{
			get { return m_Parent.Address; }
		}

		public string AddressOfElement(int Index)
		{
			return m_Parent.AddressOfElement(Index);
		}

		public string EgdPage
		{
			get { return m_Parent.EgdPage; }
			set { }
		}

		public bool HasHealth
		{
			get { return m_Parent.HasHealth; }
			set { }
		}

		public bool EgdStatusVariable
		{
			get { return m_Parent.EgdStatusVariable; }
		}

		public DataType LiveDataType
		{
			get { return m_Parent.LiveDataType; }
		}

		public int LiveArrayLength
		{
			get { return m_Parent.LiveArrayLength; }
		}

		public string FormatSpecification
		{
			get { return m_Parent.FormatSpecification; }
			set {  }
		}

		public double DisplayLow
		{
			get { return m_Parent.DisplayLow; }
			set { }
		}

		public bool HasDisplayLow
		{
			get { return m_Parent.HasDisplayLow; }
			set {  }
		}

		public double DisplayHigh
		{
			get { return m_Parent.DisplayHigh; }
			set {  }
		}

		public bool HasDisplayHigh
		{
			get { return m_Parent.HasDisplayHigh; }
			set {  }
		}

		public int Precision
		{
			get { return m_Parent.Precision; }
			set { }
		}

		public string Units
		{
			get { return m_Parent.Units; }
			set { }
		}

		public string DisplayScreen
		{
			get { return m_Parent.DisplayScreen; }
			set { }
		}

		public bool IsVirtualHmiPoint
		{
			get { return m_Parent.IsVirtualHmiPoint; }
			set { }
		}

		public string HmiResource
		{
			get { return m_Parent.HmiResource; }
			set { }
		}

		public string PlantArea
		{
			get { return m_Parent.PlantArea; }
			set { }
		}

		public uint NormalSeverity
		{
			get { return m_Parent.NormalSeverity; }
			set { }
		}

		public uint ActiveSeverity
		{
			get { return m_Parent.ActiveSeverity; }
			set { }
		}

		public bool IsAlarm
		{
			get { return m_Parent.IsAlarm; }
			set { }
		}

		public int Alarm
		{
			get { return m_Parent.Alarm; }
		}

		public bool AlarmOnZero
		{
			get { return m_Parent.AlarmOnZero; }
			set { }
		}

		public string AlarmClass
		{
			get { return m_Parent.AlarmClass; }
			set { }
		}

		public bool IsEvent
		{
			get { return m_Parent.IsEvent; }
			set { }
		}

		public AutoReset AutoReset
		{
			get { return m_Parent.AutoReset; }
			set { }
		}

		public AlarmShelving AlarmShelving
		{
			get { return m_Parent.AlarmShelving; }
			set { }
		}

		public uint AlarmShelvingMaxDuration
		{
			get { return m_Parent.AlarmShelvingMaxDuration; }
			set { }
		}

		public int[] ParentAlarmIDs
		{
			get { return m_Parent.ParentAlarmIDs; }
		}

		public int[] ChildAlarmIDs
		{
			get { return m_Parent.ChildAlarmIDs; }
		}

		public List<IVariable> ParentAlarms
		{
			get { return m_Parent.ParentAlarms; }
		}

		public List<IVariable> ChildAlarms
		{
			get { return m_Parent.ChildAlarms; }
		}

		/// <summary>
		/// Unlike most setters in this class, this one and ChildAlarmNames write through to the
		/// parent, so assigning here changes the parent's alarm names.
		/// </summary>
		public string ParentAlarmNames
		{
			get { return m_Parent.ParentAlarmNames; }
			set { m_Parent.ParentAlarmNames = value; }
		}

		public string ChildAlarmNames
		{
			get { return m_Parent.ChildAlarmNames; }
			set { m_Parent.ChildAlarmNames = value; }
		}

		public bool CheckParentAlarmEligibility(IVariable alarmVariable, out string errorMessage)
		{
			return m_Parent.CheckParentAlarmEligibility(alarmVariable, out errorMessage);
		}

		public bool CheckChildAlarmEligibility(IVariable alarmVariable, out string errorMessage)
		{
			return m_Parent.CheckChildAlarmEligibility(alarmVariable, out errorMessage);
		}

		/// <summary>
		/// This alarm guidance text and the ones below, including the second-language versions,
		/// return null and ignore assignment instead of forwarding to the parent.
		/// </summary>
		public string PotentialCauses
		{
			get { return null; }
			set {}
		}

		public string OperatorAction
		{
			get { return null; }
			set {}
		}

		public string ConsequenceOfInaction
		{
			get { return null; }
			set {}
		}

		public string OperatorUrgency
		{
			get { return null; }
			set {}
		}

		public string SecondLanguagePotentialCauses
		{
			get { return null; }
			set {}
		}

		public string SecondLanguageOperatorAction
		{
			get { return null; }
			set {}
		}

		public string SecondLanguageConsequenceOfInaction
		{
			get { return null; }
			set {}
		}
		public string SecondLanguageOperatorUrgency
		{
			get { return null; }
			set {}
		}

		public int Event
		{
			get { return m_Parent.Event; }
		}

		public bool IsHold
		{
			get { return m_Parent.IsHold; }
			set {}
		}

		public int Hold
		{
			get { return m_Parent.Hold; }
		}

		public bool IsSoe
		{
			get { return m_Parent.IsSoe; }
		}

		public int Soe
		{
			get { return m_Parent.Soe; }
		}

		public string SoeDescription
		{
			get { return m_Parent.SoeDescription; }
		}

		public string PointModuleName
		{
			get { return m_Parent.PointModuleName; }
		}

		public double ShortTermDeadband
		{
			get { return m_Parent.ShortTermDeadband; }
			set {}
		}

		public double LongTermDeadband
		{
			get { return m_Parent.LongTermDeadband; }
			set {}
		}

		public DeadbandDefinition ShortTermDeadbandDefinition
		{
			get { return m_Parent.ShortTermDeadbandDefinition; }
			set {}
		}

		public DeadbandDefinition LongTermDeadbandDefinition
		{
			get { return m_Parent.LongTermDeadbandDefinition; }
			set {}
		}

		public string AlarmDefinition
		{
			get { return m_Parent.AlarmDefinition; }
			set {}
		}

		public string Alias
		{
			get 
			{ 
				// A non-null override wins; assigning null restores the parent's alias.
				if (m_AliasOverride != null)
				{
					return m_AliasOverride;
				}
				return m_Parent.Alias; 
			}
			set { m_AliasOverride = value; }
		}

		public bool EnableBQ
		{
			get { return m_Parent.EnableBQ; }
			set { }
		}

		public bool EnableHHH
		{
			get { return m_Parent.EnableHHH; }
			set { }
		}

		public bool EnableHH
		{
			get { return m_Parent.EnableHH; }
			set { }
		}

		public bool EnableH
		{
			get { return m_Parent.EnableH; }
			set { }
		}

		public bool EnableLLL
		{
			get { return m_Parent.EnableLLL; }
			set { }
		}

		public bool EnableLL
		{
			get { return m_Parent.EnableLL; }
			set { }
		}

		public bool EnableL
		{
			get { return m_Parent.EnableL; }
			set { }
		}

		public bool EnableRateFailure
		{
			get { return m_Parent.EnableRateFailure; }
			set { }
		}

		public bool EnableDeviation
		{
			get { return m_Parent.EnableDeviation; }
			set { }
		}

		public bool IsAnalogAlarm
		{
			get { return m_Parent.IsAnalogAlarm; }
		}

		#endregion

		#region '//!All methods below come from IConfigurableSymbol'

		public DataType DataType
		{
			// The AttributeInfo for this name is handed the parent to derive the type, unlike
			// ArrayLength and IsArray, which come straight from the parent.
			get	{ return AttributeInfos[m_AttributeName].GetDataType(m_Parent); }
			set	{ }
		}

		public DataType[] ValidDataTypes
		{
			get { return m_Parent.ValidDataTypes; }
		}

		public int ArrayLength
		{
			get { return m_Parent.ArrayLength; }
			set { }
		}

		public bool IsArray
		{
			get { return m_Parent.IsArray; }
		}

		public string[] ArrayValues
		{
			get { return m_Parent.ArrayValues; }
			set { }
		}

		public double EntryLowLimit
		{
			get {return m_Parent.EntryLowLimit;}
			set { }
		}

		public bool HasEntryLowLimit
		{
			get { return m_Parent.HasEntryLowLimit; }
			set { }
		}

		public double EntryHighLimit
		{
			get { return m_Parent.EntryHighLimit; }
			set { }
		}

		public bool HasEntryHighLimit
		{
			get { return m_Parent.HasEntryHighLimit; }
			set { }
		}

		public IEnumerationList Enumerations
		{
			get { return m_Parent.Enumerations; }
		}

		public bool HasEnumerations
		{
			get { return m_Parent.HasEnumerations; }
		}

		public string InitialValue
		{
			// Returns an empty string regardless of the parent's initial value.
			get { return "";}
		}

		public Access Access
		{
			get 
			{
				// Three outcomes are possible. A read-write info that defers to the parent returns
				// the parent's Access. A read-write info that does not defer returns its
				// OverriddenAccess. Any other info type yields ReadOnly.
				AttributeInfo info = AttributeInfos[m_AttributeName];

				if (info is AttributeInfoReadWrite)
				{
					if (((AttributeInfoReadWrite)info).UseParentAccess)
					{
						return m_Parent.Access;
					}
					else
					{
						return ((AttributeInfoReadWrite)info).OverriddenAccess;
					}
				}
				else
				{
					return Access.ReadOnly;
				}

			}
			set {}
		}

		public string EnumerationValues
		{
			get {return m_Parent.EnumerationValues;}
			set {}
		}

		#endregion

		#region '//!All methods below come from ISymbolBase'

		public string Name
		{
			// The attribute name alone, without the parent; FullName adds the parent prefix.
			get { return m_AttributeName; }
			set {}
		}

		/// <summary>
		/// Returns a pre-defined description for this attribute. It can't be changed
		/// </summary>
		public string Description
		{
			// Fixed per attribute name; the parent's description is not used.
			get { return AttributeInfos[m_AttributeName].Description; }
			set {}
		}

		/// <summary>
		/// Returns an empty string
		/// </summary>
		public string Value
		{
			get { return ""; }
			set {}
		}

		public Scope Scope
		{
			get { return m_Parent.Scope; }
			set {}
		}

		public INamedComponent Device
		{
			get { return m_Parent.Device; }
		}

		/// <summary>
		/// This explicit ISymbol implementation and the public read-only DescriptionAlt below
		/// return the same text from AttributeInfos.
		/// </summary>
		string ISymbol.DescriptionAlt
		{
			get { return AttributeInfos[m_AttributeName].DescriptionAlt; }
			set { }
		}

		public CultureInfo PrimaryLanguage
		{
			get{ return m_Parent.PrimaryLanguage; }
			set {}
		}

		public CultureInfo AlternateLanguage
		{
			get { return m_Parent.AlternateLanguage; }
			set {}
		}

		public string DescriptionAlt
		{
			get { return AttributeInfos[m_AttributeName].DescriptionAlt; }
		}

		public string FullName
		{
			// Example: a parent FullName of "Unit1.Var" and an attribute named "Attr" give
			// "Unit1.Var.Attr".
			get { return m_Parent.FullName + "." + m_AttributeName; }
		}

		#endregion

		#region '//!live methods'

		/// <summary>
		/// Reports the type from DataType (through AttributeInfos) and the parent's ArrayLength.
		/// The address handed back is the attribute's Name rather than the parent's Address.
		/// Returns true in every case.
		/// </summary>
		public bool GetLiveAddress(SdiDamListType listType, out DataType dataType, out int arrayLen, out bool readOnly, out object address)
		{
			dataType = DataType;
			arrayLen = ArrayLength;
			readOnly = true; // always readonly
			address = Name; // don't live access
			return true;
		}
		#endregion

		#region '//!misc methods'
		public int CompareTo(object obj)
		{
			// The same instance gives 0, and any object that is not an IVariable gives -1.
			// Otherwise the other object's name is compared against this one's. For example, with
			// this named "B" and the other named "A", string.Compare("A", "B") is negative, so the
			// result is negative.
			if (obj == this)
				return 0;
			if (obj is IVariable)
				return string.Compare(((IVariable)obj).Name, this.Name);
			return -1;
		}

		/// <summary>
		/// Clone the symbols
		/// </summary>
		public object Clone()
		{
			// Only the attribute name and the parent reference carry over, so the clone points at
			// the same parent object. PluginAddress, ValueObjectOverride, the alias override and
			// RuntimeParentWorkstationVar start at their defaults.
			return new EgdSymbolAttribute(m_AttributeName, m_Parent);
		}
		#endregion


		#region '//!Locatable members'

		/// <summary>
		/// Gets a string that uniquly identifies this object.
		/// </summary>
		public string LocatorID
		{
			// Built from the type name and the attribute name only, for example
			// "EgdSymbolAttribute:Attr". The parent is not part of it, so attributes with the same
			// name under different parents produce equal IDs.
			get { return GetType().Name + ":" + Name; }
		}

		/// <summary>
		/// Gets an object that can be stored and passed across an application domain, and late bound,
		/// to find this object
		/// </summary>
		public Locator Location
		{
			// Creates a new Locator from the current LocatorID on each read.
			get { return new Locator(LocatorID); }
		}

		public ILocatable Find(Locator loc, int index)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region IVariable Members

		public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
}
