using System;
using System.Text;
using System.Collections.Generic;

using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// This file contains implementations of the IVariable and related interfaces.
	/// </summary>
	public partial class EgdSymbol : IVariable, IConfigurableSymbol, QuataTro.Automation.ISymbol, ILiveVariableSource, IBrowseNamedVar, IBrowseFullNamedVar, IBrowseDataTypeVar, ICloneable, ILocatable, IVariableWithAttributes
	{
		#region ILiveVariableSource Members

		/// <summary>
		/// Gets the owner qualified name of this symbol.
		/// </summary>
		public string FullName
		{
			// This joins the owner name, a '.', and the symbol name. It is the value
			// GetLiveAddress uses as the live address, so changing this format breaks live data
			// lookup.
			get
			{
				if (m_Owner != null)
				{
					return m_Owner.Name + '.' + Name;
				}
				return Name;
			}
		}

		/// <summary>
		/// Gets the live data address information for this symbol.
		/// </summary>
		public bool GetLiveAddress(SdiDamListType listType, out DataType dataType, out int arrayLen, out bool readOnly, out object address)
		{
			dataType = EgdDataType.ConvertToDataType(DType);
			arrayLen = m_Length;
			// Creates the symbol info when it is missing; a symbol without info gets a default
			// Writable value.
			readOnly = !GeSymbolInfo.Writable;
			address = FullName;
			return true;
		}
		#endregion

		#region IVariable Members

		/// <summary>
		/// Gets the Device Name.
		/// </summary>
		string IVariable.DeviceName
		{
			get 
			{
			    if(m_Owner != null) return m_Owner.Name;
			    return "";
			}
			set
			{
				// Setting the device name always throws; the device comes only from Owner.
				throw new Exception("The method or operation is not implemented.");
			}
		}

		/// <summary>
		/// Gets the Control Constant.
		/// </summary>
		ControlConstant IVariable.ControlConstant
		{
			get
			{
				return GeSymbolInfo.ControlConstant;
			}
			set
			{
				GeSymbolInfo.ControlConstant = value;
			}
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		IAttributeList IVariable.Attributes
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets a boolean indicating if this IVariable has attributes.
		/// </summary>
		bool IVariable.HasAttributes
		{
			get { return false; }
		}

        /// <summary>
        /// sets the IVariable Connection.
        /// </summary>
        string IVariable.Connection
        {
            get { return ""; }
            set { }
        }
        
		/// <summary>
		/// Not Implemented.
		/// </summary>
		ConnectionType IVariable.ConnectionType
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		ConnectionType2 IVariable.ConnectionType2
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		int IVariable.ConnectionIndex
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		IVariable IVariable.ConnectedVariable
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		IVariable[] IVariable.ChildConnections
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets all connections, which is only this variable.
		/// </summary>
		IVariable[] IVariable.AllConnections
		{
			// A new one-element array is returned on each call, so callers can change it without
			// affecting the symbol.
			get
			{
				IVariable[] rtrn = new IVariable[1];
				rtrn[0] = this;
				return rtrn;
			}
		}

		/// <summary>
		/// Gets the root variable, which is this variable.
		/// </summary>
		IVariable IVariable.RootVariable
		{
			get { return this; }
		}

		bool IVariable.IsUndefined
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the Address.
		/// </summary>
		string IVariable.Address
		{
			get { return this.Address; }
		}

		/// <summary>
		/// Gets the Address of an array Element.
		/// </summary>
		/// <param name="Index">Array index of item.</param>
		string IVariable.AddressOfElement(int Index)
        {
			throw new Exception("The method or operation is not implemented.");
		}

        /// <summary>
        /// Gets or sets the Egd Page.
        /// </summary>
        string IVariable.EgdPage
        {
            get { return GeSymbolInfo.EgdPage; }
            set { GeSymbolInfo.EgdPage = value; }
        }

        /// <summary>
        /// Gets a value indicating if health bits are required.
        /// </summary>
        bool IVariable.HasHealth
        {
			get { throw new Exception("The method or operation is not implemented."); }
			set { throw new Exception("The method or operation is not implemented."); }
        }

		/// <summary>
		/// Gets a value indicating the DataType of the variable.
		/// </summary>
		DataType IVariable.LiveDataType
        {
			get { return EgdDataType.ConvertToDataType(this.DType); }
        }
        
		/// <summary>
		/// Gets a value indicating the Array Length of the variable.
		/// </summary>
		int IVariable.LiveArrayLength
        {
			get { return this.Length; }
        }

		/// <summary>
        /// Gets or sets the format specification for a variable.
		/// </summary>
		String IVariable.FormatSpecification
		{
            get { return this.FormatSpecification; }
            set { this.FormatSpecification = value; }
		}

		double IVariable.DisplayLow
		{
			get { return this.DisplayLow; }
			set { this.DisplayLow = value; }
		}

		/// <summary>
		/// The auto reset behavior for this alarm variable.
		/// </summary>
		AutoReset IVariable.AutoReset
		{
			get { return this.AutoReset; }
			// This setter throws, unlike the public AutoReset property, which writes through.
			// Assign through that property instead.
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// The alarm shelving configuration for this alarm variable.
		/// </summary>
		AlarmShelving IVariable.AlarmShelving
		{
			get { return this.AlarmShelving; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets or sets the maximum duration (in hours) that an alarm can be shelved.
		/// </summary>
		uint IVariable.AlarmShelvingMaxDuration
		{
			get { return this.AlarmShelvingMaxDuration; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		bool IVariable.HasDisplayLow
		{
			get { return this.HasDisplayLow; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		double IVariable.DisplayHigh
		{
			get { return this.DisplayHigh; }
			set { this.DisplayHigh = value; }
		}

		bool IVariable.HasDisplayHigh
		{
			get { return this.HasDisplayHigh; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets or sets the precision for this variable.  Will be -1 indicating not set and
		/// that it should get from format specifications.
		/// </summary>
		int IVariable.Precision
		{
			get { return this.Precision; }
			set { this.Precision = value; }
		}

		/// <summary>
		/// Gets or sets the engineering units for this variable.
		/// </summary>
		string IVariable.Units
		{
			get { return this.Units; }
			set { this.Units = value; }
		}

		/// <summary>
		/// Gets or sets the display screen for this variable.
		/// </summary>
		string IVariable.DisplayScreen
		{
			get { return this.DisplayScreen; }
			set { this.DisplayScreen = value; }
		}

		bool IVariable.IsVirtualHmiPoint
		{
			get { return this.GeSymbolInfo.IsVirtualHmiPoint; }
			set { this.GeSymbolInfo.IsVirtualHmiPoint = value; }
		}

		/// <summary>
		/// Gets or sets the hmi resource for this variable.
		/// </summary>
		string IVariable.HmiResource
		{
			get { return this.GeSymbolInfo.HmiResource; }
			set { this.GeSymbolInfo.HmiResource = value; }
		}

		/// <summary>
		/// Gets or sets the plant area of the variable.
		/// </summary>
		string IVariable.PlantArea
		{
			get { return this.GeSymbolInfo.PlantArea; }
			set { this.GeSymbolInfo.PlantArea = value; }
		}

		/// <summary>
		/// Gets or sets the normal severity of the variable.
		/// </summary>
		uint IVariable.NormalSeverity
		{
			get { return this.GeSymbolInfo.NormalSeverity; }
			set { this.GeSymbolInfo.NormalSeverity = value; }
		}

		/// <summary>
		/// Gets or sets the active severity of the variable.
		/// </summary>
		uint IVariable.ActiveSeverity
		{
			get { return this.GeSymbolInfo.ActiveSeverity; }
			set { this.GeSymbolInfo.ActiveSeverity = value; }
		}

		/// <summary>
		/// Gets a value indicating if this is an alarm or not.
		/// </summary>
		bool IVariable.IsAlarm
		{
			// The alarm, event, hold and SOE flags are all "ID greater than zero". Reading them
			// creates the symbol info when it is missing.
			get { return this.GeSymbolInfo.AlarmID > 0; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets the alarm id of the variable.
		/// </summary>
		int IVariable.Alarm
		{
			get { return this.GeSymbolInfo.AlarmID; }
		}

		/// <summary>
		/// Indicates whether or not this alarm variable should alarm when it goes to zero.
		/// </summary>
		bool IVariable.AlarmOnZero
		{
			get { return this.GeSymbolInfo.AlarmOnZero; }
			set { this.GeSymbolInfo.AlarmOnZero = value; }
		}

		/// <summary>
		/// Defines the IVariable Alarm Class.
		/// </summary>
		string IVariable.AlarmClass
		{
			get { return this.GeSymbolInfo.AlarmClass; }
			set { this.GeSymbolInfo.AlarmClass = value; }
		}

		/// <summary>
		/// Gets a value indicating if this is an event or not.
		/// </summary>
		bool IVariable.IsEvent
		{
			get { return this.GeSymbolInfo.EventID > 0; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets the event id of the variable.
		/// </summary>
		int IVariable.Event
		{
			get { return this.GeSymbolInfo.EventID; }
		}

		/// <summary>
		/// Gets a value indicating if this is an Hold or not.
		/// </summary>
		bool IVariable.IsHold
		{
			get { return this.GeSymbolInfo.HoldID > 0; }
			set { throw new Exception("The method or operation is not implemented."); }
		}
		
		/// <summary>
		/// Gets the hold id of the variable.
		/// </summary>
		int IVariable.Hold
		{
			get { return this.GeSymbolInfo.HoldID; }
		}

		/// <summary>
		/// Gets a value indicating if this is an SOE or not.
		/// </summary>
		bool IVariable.IsSoe
		{
			get { return this.GeSymbolInfo.SoeID > 0; }
		}

		/// <summary>
		/// Gets the resource specific SOE id for the variable.
		/// </summary>
		int IVariable.Soe
		{
			get { return this.GeSymbolInfo.SoeID; }
		}

		/// <summary>
		/// Gets the SOE event description. If this variable is not an SOE variable, this field may be empty.
		/// </summary>
		string IVariable.SoeDescription
		{
			get { return this.GeSymbolInfo.SoeDescription; }
		}

		string IVariable.PointModuleName
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		double IVariable.ShortTermDeadband
		{
			get { return this.GeSymbolInfo.ShortTermDeadband; }
			set { this.GeSymbolInfo.ShortTermDeadband = value; }
		}

		double IVariable.LongTermDeadband
		{
			get { return this.GeSymbolInfo.Deadband; }
			set { this.GeSymbolInfo.Deadband = value; }
		}

		DeadbandDefinition IVariable.ShortTermDeadbandDefinition
		{
			get { return this.GeSymbolInfo.ShortTermDeadbandDefinition; }
			set { this.GeSymbolInfo.ShortTermDeadbandDefinition = value; }
		}

		DeadbandDefinition IVariable.LongTermDeadbandDefinition
		{
			get { return this.GeSymbolInfo.LongTermDeadbandDefinition; }
			set { this.GeSymbolInfo.LongTermDeadbandDefinition = value; }
		}

		string IVariable.AlarmDefinition
		{
			get { return null; }
			set { }
		}

		bool IVariable.EgdStatusVariable
		{
			get { return false; }
		}

		/// <summary>
		/// Symbol info.
		/// Get or set the alias name of the variable.
		/// </summary>
		string IVariable.Alias
		{
			get { return this.GeSymbolInfo.Alias; }
			set { this.GeSymbolInfo.Alias = value; }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableBQ
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableHHH
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableHH
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableH
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableLLL
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableLL
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableL
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableRateFailure
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.EnableDeviation
		{
			get  { return false; }
			set { }
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		bool IVariable.IsAnalogAlarm
		{
			get  { return false; }
		}
		#endregion

		#region IConfigurableSymbol Members

		/// <summary>
		/// Gets or sets the IConfigurableSymbol's DataType.
		/// </summary>
		DataType IConfigurableSymbol.DataType
		{
            get { return EgdDataType.ConvertToDataType(DType); }
            set { DType = EgdDataType.ConvertToEgdDataType(value); }
        }

		/// <summary>
		/// Not Implemented.
		/// </summary>
		DataType[] IConfigurableSymbol.ValidDataTypes
        {
			get { throw new Exception("The method or operation is not implemented."); }
        }

		/// <summary>
		/// Gets or sets the IConfigurableSymbol's Array Length.
		/// </summary>
		int IConfigurableSymbol.ArrayLength
        {
			get { return this.Length; }
			set { this.Length = value; }
        }
        
		/// <summary>
		/// Gets a value indicating if the IConfigurableSymbol is an array.
		/// </summary>
		bool IConfigurableSymbol.IsArray
        {
			// Only a length greater than 1 counts as an array; length 1 or less counts as a scalar.
			get { return this.Length > 1; }
        }
        
		/// <summary>
		/// Symbol info.
		/// Get or set the initial values (an element for each array element) for the compiled variable.
		/// </summary>
		string[] IConfigurableSymbol.ArrayValues
		{
			// Uses the current culture's list separator, so a value written under one culture can
			// split differently under another. A null InitialValue throws here.
			get { return GeSymbolInfo.InitialValue.Split(new string[] { System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator }, StringSplitOptions.None); }
			set
			{
				// A null array stores an empty string, which reads back as a one-element array
				// holding "", not as an empty array.
				if (value != null)
				{
					StringBuilder sb = new StringBuilder();
					foreach (string s in value)
					{
						if (sb.Length > 0)
						{
							sb.Append(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
						}
						sb.Append(s);
					}
					GeSymbolInfo.InitialValue = sb.ToString();
				}
				else
				{
					GeSymbolInfo.InitialValue = "";
				}
			}
		}

		/// <summary>
		/// Gets or sets the IConfigurableSymbol's EntryLowLimit.  For arrays and bit arrays, 
		/// this limit applies to all array elements.
		/// </summary>
		double IConfigurableSymbol.EntryLowLimit
		{
			get { return this.EntryLow; }
			set { this.EntryLow = value; }
        }

		bool IConfigurableSymbol.HasEntryLowLimit
        {
			get { return this.HasEntryLow; }
			set { throw new Exception("The method or operation is not implemented."); }
        }

		/// <summary>
		/// Gets or sets the IConfigurableSymbol's EntryHighLimit.  For arrays and bit arrays, 
		/// this limit applies to all array elements.
		/// </summary>
		double IConfigurableSymbol.EntryHighLimit
		{
			get { return this.EntryHigh; }
			set { this.EntryHigh = value; }
        }

		bool IConfigurableSymbol.HasEntryHighLimit
        {
			get { return this.HasEntryHigh; }
			set { throw new Exception("The method or operation is not implemented."); }
        }

		/// <summary>
		/// Gets the IConfigurableSymbol's Enumeration Collection.
		/// </summary>
		IEnumerationList IConfigurableSymbol.Enumerations
		{
			// This is the internal list itself, not a copy, and it is null when no enumeration was
			// ever added.
			get { return this.m_Enumerations; }
		}

		bool IConfigurableSymbol.HasEnumerations
		{
			get { return HasEnumerations; }
		}

		/// <summary>
		/// Gets the initial values (an element for each array element) for the compiled variable.
		/// </summary>
		string IConfigurableSymbol.InitialValue
		{
			get { return GeSymbolInfo.InitialValue; }
		}

		/// <summary>
		/// Gets or sets a value indicating if this symbol is ReadOnly(0) or ReadWrite(1).
		/// </summary>
		Access IConfigurableSymbol.Access
		{
			get { return GeSymbolInfo.Writable ? Access.ReadWrite : Access.ReadOnly; }
			set { GeSymbolInfo.Writable = (value == Access.ReadWrite); }
        }

		/// <summary>
		/// Gets enumeration values in a comma delimited format e.g. EnumValueName,EnumValueValue,EnumValueDescription,... with
		/// no enclosing quotes.
		/// </summary>
		string IConfigurableSymbol.EnumerationValues
		{
			get 
			{ 
				if (this.HasEnumerations)
				{
					StringBuilder sb = new StringBuilder();
					foreach (IEgdSymbolEnumerationValue enumVal in Enumerations)
					{
						if (sb.Length > 0)
						{
							sb.Append(',');
						}
						// Each entry adds four fields: name, value, description and alternate
						// description. Commas inside a field are not escaped, so such text cannot
						// be split back apart. The cast needs every entry to be an
						// EgdSymbolEnumerationValue.
						sb.AppendFormat("{0},{1},{2},{3}", enumVal.Name, enumVal.Val.ToString(), enumVal.Description, ((EgdSymbolEnumerationValue)enumVal).EnumerationInfo.DescriptionAlt);
					}
					return sb.ToString();
				}
				return "";
			}
			set { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region ISymbol Members

        string QuataTro.Automation.ISymbol.Name
        {
			get { return m_Name; }
			set { m_Name = value; }
		}

        string QuataTro.Automation.ISymbol.FullName
        {
			get 
			{
                if (m_Owner != null)
				{
                    return m_Owner.Name + '.' + m_Name;
				}
                return m_Name;
			}
		}

        string QuataTro.Automation.ISymbol.Description
        {
			get { return this.Description; }
			set { this.Description = value; }
		}

		string ISymbol.Value
		{
			get { return this.GeSymbolInfo.InitialValue; }
			set { this.GeSymbolInfo.InitialValue = value; }
		}

		Scope ISymbol.Scope
		{
			// Always reports LocalAndMemoryMapped; the setter throws the value away. This is
			// separate from GeSymbolInfo.Scope, which Copy sets.
			get { return Scope.LocalAndMemoryMapped; }
			set { }
		}

		INamedComponent ISymbol.Device
		{
			get
			{
				if (m_Owner != null)
				{
					return m_Owner;
				}
				return null;
			}
		}

		string ISymbol.DescriptionAlt
		{
			get { return this.GeSymbolInfo.DescriptionAlt; }
			set { this.GeSymbolInfo.DescriptionAlt = value; }
		}

		System.Globalization.CultureInfo ISymbol.PrimaryLanguage
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		System.Globalization.CultureInfo ISymbol.AlternateLanguage
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}
		#endregion

		#region ICloneable Members

		object ICloneable.Clone()
		{
			EgdSymbol clone = new EgdSymbol(Name);
			// Copy shares the enumeration instances and does not copy m_SymInfo, so the clone
			// shares enumerations with this symbol and its info comes only from the copied
			// extensions.
			clone.Copy((IEgdSymbol)this);
			return clone;
		}

        QuataTro.Automation.DataType QuataTro.Automation.IBrowseDataTypeVar.DataType 
        {
			get { return EgdDataType.ConvertToDataType(DType); }
		}

        string QuataTro.Automation.ILocatable.LocatorID
        {
			// The ID is the runtime type name, a ':' and the name. Two symbols with the same name
			// in different owners get the same ID.
			get { return this.GetType().Name + ':' + this.m_Name; }
		}

        QuataTro.Automation.Locator QuataTro.Automation.ILocatable.Location
        {
			get { return new Locator(this.GetType().Name + ':' + this.m_Name); }
		}

		ILocatable QuataTro.Automation.ILocatable.Find(Locator loc, int index)
        {
			throw new Exception("The method or operation is not implemented.");
		}

		bool QuataTro.Automation.ILocatable.Search(String searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
			throw new Exception("The method or operation is not implemented.");
		}

		bool QuataTro.Automation.ILocatable.Replace(String toBeReplaced, String toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

        #region IVariableWithAttributes Members

        /// <summary>
        /// Gets child attribute accessors with regard to this variable compiled configuration variable.
        /// </summary>
        public IVariable[] ChildAttributeVariables
        {
            get
            {
                List<IVariable> accessors = new List<IVariable>();
                // Makes one new accessor for each known attribute on every call, regardless of
                // HasChildAttributeVariables.
                foreach (string attrName in EgdSymbolAttribute.AttributeInfos.AttributeNames)
                {
                    accessors.Add(new EgdSymbolAttribute(attrName, this));
                }
                return accessors.ToArray();
            }
        }
        
        /// <summary>
        /// Gets an accessor for a child variable.
        /// </summary>
        /// <param name="attributeName">Name of the variable attribute to access as a named variable.</param>
        public IVariable GetChildAttributeVariable(string attributeName)
        {
            // An unknown attribute name returns null instead of throwing.
            if (!EgdSymbolAttribute.HasAttributeInfo(attributeName))
            {
                return null;
            }

            return new EgdSymbolAttribute(attributeName, this);
        }
        
        private bool m_HasChildAttributeVariables = true;
        /// <summary>
        /// Gets or sets whether or not this variable has child attribute variables.
        /// </summary>
        public bool HasChildAttributeVariables
        {
            get { return m_HasChildAttributeVariables; }
            set { m_HasChildAttributeVariables = value; }
        }
        #endregion
    }
}
