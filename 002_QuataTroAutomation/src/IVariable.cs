using System.Collections.Generic;

using QuataTro.Automation;

namespace QuataTro.Automation
{
	/// <summary>
	/// Contract for one configured variable, covering controller, EGD, HMI and alarm properties in
	/// a single interface.
	/// </summary>
	public interface IVariable : IConfigurableSymbol
	{			

		#region IVariable Location Economy internal properties

		// internal properties, mainly for LocationProperties.
		string DeviceName { get; set; }
	  
		#endregion IVariable Location Economy internal properties

		
		#region Controller related properties

		// determines the Controller variable type
		ControlConstant ControlConstant { get; set; }

		// all the variable connected to this variable.
		IAttributeList Attributes { get; }

		// does this variable have attributes?
		bool HasAttributes { get; }

		// what variable this variable is bound connected to.
		string Connection { get; set; }

		// this variable's connection type.
		ConnectionType ConnectionType { get; }

		/// <summary>
		/// A second read-only connection type, exposed alongside ConnectionType.
		/// </summary>
		ConnectionType2 ConnectionType2 { get; }

		// this variable's connection index.
		int ConnectionIndex { get; }
		
		// see what variable this one is connected to.
		IVariable ConnectedVariable { get; }
	
		// And then any child connections.
		IVariable[] ChildConnections { get; }

		IVariable[] AllConnections { get; }
		
		// Is there a variable we are related to that has our starting address in
		// it's attributes.
		IVariable RootVariable { get; }

		// is it actually a var or undefined block?
		bool IsUndefined { get; }
		
		// what is our address in the Controller?
		string Address { get; }

		/// <summary>
		/// Takes an element index, while Address gives the address of the variable as a whole.
		/// </summary>
		string AddressOfElement(int Index);

		#endregion Controller Communications properties

		#region EGD properties

		/// <summary>
		/// for EGD variables.
		/// </summary>
		string EgdPage { get; set; }
		/// <summary>
		/// HasHealth is settable, but the Live values and EgdStatusVariable are read-only.
		/// </summary>
		bool HasHealth  { get; set; }
		DataType LiveDataType { get; }
		int LiveArrayLength  { get; }
		bool EgdStatusVariable { get; }

		#endregion EGD properties

		#region HMI properties

		string FormatSpecification { get; set; }
		/// <summary>
		/// A double cannot be null, so HasDisplayLow and HasDisplayHigh record whether each limit
		/// is set.
		/// </summary>
		double DisplayLow { get; set; }
		bool HasDisplayLow { get; set; }
		double DisplayHigh  { get; set; }
		bool HasDisplayHigh { get; set; }
		/// <summary>
		/// Precision is an int here, while IToolDragDropVariable holds it as a string.
		/// </summary>
		int Precision  { get; set; }
		string Units  { get; set; }
		string DisplayScreen { get; set; }
		
		/// <summary>
		/// Actually an HMI Only attribute...
		/// </summary>
		bool IsVirtualHmiPoint { get; set; }

		string HmiResource { get; set; }
		string PlantArea { get; set; }
       
		/// <summary>
		/// Severities are unsigned, so a negative severity cannot be stored.
		/// </summary>
		uint NormalSeverity { get; set; }
		uint ActiveSeverity { get; set; }
		string Alias { get; set; }

		#region Simplified Alarm definition

		bool IsAlarm { get; set; }

        // the number of normal alarms that are set for this variable...
        int Alarm { get; }

		bool AlarmOnZero { get; set; }
	
		string AlarmClass { get; set; }

		/// <summary>
		/// Event and Hold pair a settable flag with a read-only int, while both Soe members are
		/// read-only.
		/// </summary>
		bool IsEvent { get; set; }
		int Event  { get; }
		bool IsHold  { get; set; }
		int Hold  { get; }
		bool IsSoe { get; }
		int Soe { get; }
		string SoeDescription { get; }
		string PointModuleName { get; }

		string AlarmDefinition { get; set; }

        AutoReset AutoReset { get; set; }

        AlarmShelving AlarmShelving { get; set; }

		/// <summary>
		/// Unsigned, so a maximum shelving duration can never be negative.
		/// </summary>
		uint AlarmShelvingMaxDuration { get; set; }

        #region Hierarchical Alarms

        // all the alarm variable IDs that have this one as a parent.
        int[] ParentAlarmIDs { get; }
        /// <summary>
        /// The ID arrays are read-only ints, while ParentAlarms and ChildAlarms return the
        /// variables themselves.
        /// </summary>
        int[] ChildAlarmIDs { get; }

        /// <summary>
        /// what are our parent alarm variables?
        /// </summary>
        List<IVariable> ParentAlarms { get; }

        /// <summary>
        /// what are our child alarm variables?
        /// </summary>
        List<IVariable> ChildAlarms { get; }

        /// <summary>
        /// A comma delimited 
        /// </summary>
        string ParentAlarmNames { get; set; }
        /// <summary>
        /// The name lists are settable strings, while the ID arrays above are read-only.
        /// </summary>
        string ChildAlarmNames { get; set; }

        /// <summary>
        /// C# requires errorMessage to be assigned on every path, including when the bool result is
        /// true.
        /// </summary>
        bool CheckParentAlarmEligibility(IVariable alarmVariable, out string errorMessage);
        bool CheckChildAlarmEligibility(IVariable alarmVariable, out string errorMessage);

        #endregion Hierarchical Alarms

        #region Dynamic Alarm Consequences

        /// <summary>
        /// Each consequence text has a matching second-language property below.
        /// </summary>
        string PotentialCauses { get; set; }
        string OperatorAction { get; set; }
        string ConsequenceOfInaction { get; set; }
        string OperatorUrgency { get; set; }

        string SecondLanguagePotentialCauses { get; set; }
        string SecondLanguageOperatorAction { get; set; }
        string SecondLanguageConsequenceOfInaction { get; set; }
        string SecondLanguageOperatorUrgency { get; set; }

        #endregion Dynamic Alarm Consequences

        /// <summary>
        /// Each deadband value is paired with its own DeadbandDefinition below.
        /// </summary>
        double ShortTermDeadband { get; set; }
        double LongTermDeadband { get; set; }

        DeadbandDefinition ShortTermDeadbandDefinition { get; set; }
        DeadbandDefinition LongTermDeadbandDefinition { get; set; }

		#region Advanced EEMUA alarming

		/// <summary>
		/// Each alarm kind has its own bool, so several may be enabled at once.
		/// </summary>
		bool EnableBQ { get; set; }
		bool EnableHHH { get; set; }
		bool EnableHH { get; set; }
		bool EnableH { get; set; }
		bool EnableLLL { get; set; }
		bool EnableLL { get; set; }
		bool EnableL { get; set; }
		bool EnableRateFailure { get; set; }
		bool EnableDeviation { get; set; }

		#endregion Advanced EEMUA alarming

		#region Easy alarming fields

		/// <summary>
		/// Read-only, unlike the settable alarm flags above.
		/// </summary>
		bool IsAnalogAlarm { get; }

		#endregion Easy alarming fields

		#endregion ALM properties

		#endregion HMI properties
	}
}
