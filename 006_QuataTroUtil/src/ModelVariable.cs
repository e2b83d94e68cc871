/*
 * Describes a configured variable that carries only metadata and no live value. Name, data type,
 * descriptions, units, display limits, array length, address, access and device name are plain
 * fields behind get/set properties. Alarm, event, connection and HMI members mostly return fixed
 * values (false, zero, empty, null or a default enum member), and the setters of several of them
 * discard their input. The two live-address methods read the same fields and build a data-access
 * address from Name rather than from Address. No call order is required beyond assigning the
 * fields before an address is requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuataTro.Automation;


namespace QuataTro.Util
{
  public class ModelVariable : IVariable, IConfigurableSymbol, ISymbol, IComparable, ICloneable, IBrowseNamedVar, IBrowseFullNamedVar, ILiveVariableSource2, ILiveVariableSource
  {
    /// <summary>
    /// Backs Name and FullName and becomes the address returned by both live-address methods, so
    /// renaming a variable changes the address handed to the data-access list.
    /// </summary>
    private string _Name;
    private DataType _DataType;
    private string _Description;
    private string _DescriptionAlt;
    private string _Units;
    /// <summary>
    /// The display limits double as the entry limits through EntryHighLimit and EntryLowLimit. A
    /// NaN value here is what makes HasDisplayHigh or HasDisplayLow report false.
    /// </summary>
    private double _DisplayHigh;
    private double _DisplayLow;
    /// <summary>
    /// Starts at 0. IsArray is true only when this is greater than 1, so both 0 and 1 describe a
    /// scalar.
    /// </summary>
    private int _ArrayLength;
    private string _DeviceName;
    private Access _Access;
    private bool _isMultidimensional;
    /// <summary>
    /// Row and column counts start at -1 and are stored independently; nothing in this class ties
    /// them to _ArrayLength or _isMultidimensional.
    /// </summary>
    private int _RowCnt;
    private int _ColCnt;
    private string _Address;
    /// <summary>
    /// Starts at -1 and is returned as stored, so callers see -1 until Precision is assigned.
    /// </summary>
    private int _Precision;

    /// <summary>
    /// Only value-type fields get explicit starting values. The string fields (name, descriptions,
    /// units, address, device name) stay null, and _Access keeps its enum default, until their
    /// setters run.
    /// </summary>
    public ModelVariable()
    {
      // UNDEFINED is set explicitly so that LiveDataType and GetLiveAddress report it, rather than
      // an arbitrary enum member, until DataType is assigned.
      _DataType = DataType.UNDEFINED;
      // Starting at 0 rather than NaN means a fresh instance reports HasDisplayLow and
      // HasDisplayHigh as true with limits 0..0. Assign double.NaN to either limit to make its
      // Has... property false.
      _DisplayHigh = 0;
      _DisplayLow = 0;
      _ArrayLength = 0;
      _isMultidimensional = false;
      _RowCnt = -1;
      _ColCnt = -1;
      _Precision = -1;
    }

    /// <summary>
    /// Stored flag only; setting it does not change RowCnt, ColCnt or ArrayLength.
    /// </summary>
    public bool IsMultidimensional
    {
      get
      {
        return _isMultidimensional;
      }

      set
      {
        _isMultidimensional = value;
      }
    }

    public int RowCnt
    {
      get
      {
        return _RowCnt;
      }

      set
      {
        _RowCnt = value;
      }
    }

    public int ColCnt
    {
      get
      {
        return _ColCnt;
      }

      set
      {
        _ColCnt = value;
      }
    }

    public string DeviceName
    {
      get
      {
        return _DeviceName;
      }

      set
      {
        _DeviceName = value;
      }
    }

    /// <summary>
    /// The variable always reports False, and setting it throws.
    /// </summary>
    public QuataTro.Automation.ControlConstant ControlConstant
    {
      get
      {
        return ControlConstant.False;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// Returns null, matching HasAttributes, which reports false.
    /// </summary>
    public QuataTro.Automation.IAttributeList Attributes
    {
      get
      {
        return null;
      }
    }

    public bool HasAttributes
    {
      get
      {
        return false;
      }
    }

    public string Connection
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.ConnectionType ConnectionType
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.ConnectionType2 ConnectionType2
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    public int ConnectionIndex
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.IVariable ConnectedVariable
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.IVariable[] ChildConnections
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.IVariable[] AllConnections
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// The variable is its own root: it has no connection chain to walk up.
    /// </summary>
    public QuataTro.Automation.IVariable RootVariable
    {
      get
      {
        return this;
      }
    }

    public bool IsUndefined
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Stored verbatim and returned as is; neither live-address method reads it, since both build
    /// their address from Name.
    /// </summary>
    public string Address
    {
      get
      {
        return _Address;
      }

      set
      {
        _Address = value;
      }
    }

    /// <summary>
    /// Returns an empty string for any index, whereas GetLiveAddressArrayElement builds a
    /// "Name[index]" address.
    /// </summary>
    public string AddressOfElement(int Index)
    {
      return "";
    }

    public string EgdPage
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool HasHealth
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// Reads the same field as DataType, so the live data type always matches the configured one.
    /// </summary>
    public QuataTro.Automation.DataType LiveDataType
    {
      get
      {
        return _DataType;
      }
    }

    /// <summary>
    /// Reads the same field as ArrayLength.
    /// </summary>
    public int LiveArrayLength
    {
      get
      {
        return _ArrayLength;
      }
    }

    public bool EgdStatusVariable
    {
      get
      {
        return false;
      }
    }

    public string FormatSpecification
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public double DisplayLow
    {
      get
      {
        return _DisplayLow;
      }

      set
      {
        _DisplayLow = value;
      }
    }

    /// <summary>
    /// Derived from the stored limit: with DisplayLow = double.NaN this is false; with the default
    /// 0 or any other number it is true.
    /// </summary>
    public bool HasDisplayLow
    {
      get
      {
        return !double.IsNaN(_DisplayLow);
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public double DisplayHigh
    {
      get
      {
        return _DisplayHigh;
      }

      set
      {
        _DisplayHigh = value;
      }
    }

    public QuataTro.Automation.Access Access
    {
      get
      {
        return _Access;
      }

      set
      {
        _Access = value;
      }
    }

    /// <summary>
    /// Same rule as HasDisplayLow, applied to _DisplayHigh.
    /// </summary>
    public bool HasDisplayHigh
    {
      get
      {
        return !double.IsNaN(_DisplayHigh);
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public int Precision
    {
      get
      {
        return _Precision;
      }

      set
      {
        _Precision = value;
      }
    }

    public string Units
    {
      get
      {
        return _Units;
      }

      set
      {
        _Units = value;
      }
    }

    public string DisplayScreen
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool IsVirtualHmiPoint
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public string HmiResource
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public string PlantArea
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public uint NormalSeverity
    {
      get
      {
        return 0;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public uint ActiveSeverity
    {
      get
      {
        return 0;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public string Alias
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool IsAlarm
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public int Alarm
    {
      get
      {
        return 0;
      }
    }

    public bool AlarmOnZero
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public string AlarmClass
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool IsEvent
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public int Event
    {
      get
      {
        return 0;
      }
    }

    public bool IsHold
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public int Hold
    {
      get
      {
        return 0;
      }
    }

    public bool IsSoe
    {
      get
      {
        return false;
      }
    }

    public int Soe
    {
      get
      {
        return 0;
      }
    }

    public string SoeDescription
    {
      get
      {
        return string.Empty;
      }
    }

    public string PointModuleName
    {
      get
      {
        return string.Empty;
      }
    }

    public string AlarmDefinition
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public double ShortTermDeadband
    {
      get
      {
        return 0;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public double LongTermDeadband
    {
      get
      {
        return 0;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.DeadbandDefinition ShortTermDeadbandDefinition
    {
      get
      {
        return DeadbandDefinition.None;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.DeadbandDefinition LongTermDeadbandDefinition
    {
      get
      {
        return DeadbandDefinition.None;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableBQ
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableHHH
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableHH
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableH
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableLLL
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableLL
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableL
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableRateFailure
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool EnableDeviation
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool IsAnalogAlarm
    {
      get
      {
        return false;
      }
    }

    public QuataTro.Automation.AutoReset AutoReset
    {
      get
      {
        return AutoReset.Undefined;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.AlarmShelving AlarmShelving
    {
      get
      {
        return AlarmShelving.Undefined;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public uint AlarmShelvingMaxDuration
    {
      get
      {
        return 0;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// Because ParentAlarms returns a new empty list, the null check passes and the loop runs zero
    /// times. The result is therefore a zero-length array, and every read allocates both a list and
    /// an array.
    /// </summary>
    public int[] ParentAlarmIDs
    {
      get
      {
        int[] ids = null;
        if (ParentAlarms != null)
        {
          ids = new int[ParentAlarms.Count];
          for (int i = 0; i < ParentAlarms.Count; i++)
          {
            ids[i] = ParentAlarms[i].Alarm;
          }
        }

        return ids;
      }
    }

    /// <summary>
    /// Same shape as ParentAlarmIDs: ChildAlarms yields an empty list, so this returns an empty
    /// array.
    /// </summary>
    public int[] ChildAlarmIDs
    {
      get
      {
        int[] ids = null;
        if (ChildAlarms != null)
        {
          ids = new int[ChildAlarms.Count];
          for (int i = 0; i < ChildAlarms.Count; i++)
          {
            ids[i] = ChildAlarms[i].Alarm;
          }
        }

        return ids;
      }
    }

    /// <summary>
    /// A new list is built on each read. Items added to a returned list are not seen by the next
    /// read or by ParentAlarmIDs.
    /// </summary>
    public List<QuataTro.Automation.IVariable> ParentAlarms
    {
      get
      {
        return new List<IVariable>();
      }
    }

    public List<QuataTro.Automation.IVariable> ChildAlarms
    {
      get
      {
        return new List<IVariable>();
      }
    }

    /// <summary>
    /// The getter returns null and the setter discards its value, so assigned names are not kept.
    /// </summary>
    public string ParentAlarmNames
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string ChildAlarmNames
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    /// <summary>
    /// Accepts any candidate, including null, and reports success with an empty message.
    /// </summary>
    public bool CheckParentAlarmEligibility(QuataTro.Automation.IVariable alarmVariable, out string errorMessage)
    {
      errorMessage = string.Empty;
      return true;
    }

    public bool CheckChildAlarmEligibility(QuataTro.Automation.IVariable alarmVariable, out string errorMessage)
    {
      errorMessage = string.Empty;
      return true;
    }

    /// <summary>
    /// The alarm-guidance texts from here down to SecondLanguageOperatorUrgency all read as null
    /// and ignore whatever is assigned to them.
    /// </summary>
    public string PotentialCauses
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string OperatorAction
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string ConsequenceOfInaction
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string OperatorUrgency
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string SecondLanguagePotentialCauses
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string SecondLanguageOperatorAction
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string SecondLanguageConsequenceOfInaction
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    public string SecondLanguageOperatorUrgency
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    /// <summary>
    /// Same field as LiveDataType and the dataType output of both live-address methods.
    /// </summary>
    public DataType DataType
    {
      get
      {
        return _DataType;
      }

      set
      {
        _DataType = value;
      }
    }

    public QuataTro.Automation.DataType[] ValidDataTypes
    {
      get
      {
        throw new System.NotImplementedException();
      }
    }

    public int ArrayLength
    {
      get
      {
        return _ArrayLength;
      }

      set
      {
        _ArrayLength = value;
      }
    }

    /// <summary>
    /// Examples: ArrayLength 0 → false, 1 → false, 2 → true.
    /// </summary>
    public bool IsArray
    {
      get
      {
        return _ArrayLength > 1;
      }
    }

    public string[] ArrayValues
    {
      get
      {
        return null;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// Mirrors the display low limit, so changing DisplayLow also moves the reported entry low
    /// limit.
    /// </summary>
    public double EntryLowLimit
    {
      get
      {
        return _DisplayLow;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public bool HasEntryLowLimit
    {
      get
      {
        throw new System.NotImplementedException();
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// Mirrors DisplayHigh, while HasEntryHighLimit reports false regardless of the value.
    /// </summary>
    public double EntryHighLimit
    {
      get
      {
        return _DisplayHigh;
      }

      set
      {
        throw new System.NotImplementedException();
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
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.IEnumerationList Enumerations
    {
      get
      {
        return null;
      }
    }

    public bool HasEnumerations
    {
      get
      {
        return false;
      }
    }

    public string InitialValue
    {
      get
      {
        return "";
      }
    }

    public string EnumerationValues
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    /// <summary>
    /// Name is the variable's only identity: it feeds FullName and both live-address methods.
    /// </summary>
    public string Name
    {
      get
      {
        return _Name;
      }

      set
      {
        _Name = value;
      }
    }

    /// <summary>
    /// Returns the bare name with no device or scope prefix, so FullName and Name are equal.
    /// </summary>
    public string FullName
    {
      get
      {
        return _Name;
      }
    }

    public string Description
    {
      get
      {
        return _Description;
      }

      set
      {
        _Description = value;
      }
    }

    public string Value
    {
      get
      {
        return string.Empty;
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.Scope Scope
    {
      get
      {
        throw new System.NotImplementedException();
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public QuataTro.Automation.INamedComponent Device
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Stored and returned as given, like Description; nothing else in the class reads it.
    /// </summary>
    public string DescriptionAlt
    {
      get
      {
        return _DescriptionAlt;
      }

      set
      {
        _DescriptionAlt = value;
      }
    }

    public CultureInfo PrimaryLanguage
    {
      get
      {
        throw new System.NotImplementedException();
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public CultureInfo AlternateLanguage
    {
      get
      {
        throw new System.NotImplementedException();
      }

      set
      {
        throw new System.NotImplementedException();
      }
    }

    public int CompareTo(object obj)
    {
      throw new System.NotImplementedException();
    }

    public object Clone()
    {
      throw new System.NotImplementedException();
    }

    /// <summary>
    /// Builds a scalar live address from the stored fields and reports success unconditionally.
    /// listType is not consulted, so every list type gets the same answer.
    /// </summary>
    public bool GetLiveAddress(SdiDamListType listType, out DataType dataType, out int arrayLen, out bool readOnly, out object address)
    {
      dataType = _DataType;
      // Reports the configured length as is, for example 0 for a scalar with default settings.
      arrayLen = _ArrayLength;
      // Always read-only here, whatever Access holds; the array-element method below applies a
      // different rule.
      readOnly = true;
      // The address is the bare Name string, boxed as object; a null Name yields a null address.
      address = _Name;

      return true;
    }

    /// <summary>
    /// Explicit interface implementation: it is reachable only through an ILiveVariableSource2
    /// reference and not as a public member of ModelVariable.
    /// </summary>
    bool ILiveVariableSource2.GetLiveAddressArrayElement(SdiDamListType listType, int index, out DataType dataType, out int arrayLen, out bool readOnly, out object address)
    {
      dataType = DataType;
      // Reports the whole array's length rather than the single element's, for example 10 for
      // every index of a ten-element variable.
      arrayLen = ArrayLength;
      // Unlike GetLiveAddress, read-only here follows Access: only Access.ReadOnly reports read-only,
      // so any other access value reports writable.
      readOnly = this.Access == Access.ReadOnly;
      // Concatenation turns the characters and the integer into text. Name "Pump" with index 2
      // gives "Pump[2]", and a null Name gives "[2]". The index is inserted as given, without
      // comparison against ArrayLength.
      address = _Name + '[' + index + ']';

      return true;
    }
  }
}
