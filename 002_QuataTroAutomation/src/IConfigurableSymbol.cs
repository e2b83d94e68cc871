using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface used to access data related to the ConfigurableSymbolObj
    /// stored in the project hierarchy.
    /// </summary>
    public interface IConfigurableSymbol : ISymbol
    {
        /// <summary>
        /// Data type code.
        /// Certain dataTypes are restricted to values of certain sub types, namely T_DISCRETE (Sub_OffOn), T_SIGNED (Sub_Signed), T_UNSIGNED (Sub_Unsigned), and T_FLOAT (Sub_Float).
        /// To change a dataType, assign it directly here.
        /// </summary>
        DataType DataType { get; set; }

        /// <summary>
        /// Enum that describes the valid data types. Read only member.
        /// </summary>
        DataType[] ValidDataTypes { get; }

        /// <summary>
        /// Array length. Valid array lengths range from 1 through 4096 (C_CONF_MAX_VARIABLE_ARRAY_SIZE).
        /// </summary>
        int ArrayLength { get; set; }

        /// <summary>
        /// Flag to identify that a Configurable Symbol is an array.
        /// </summary>
        bool IsArray { get; }

        /// <summary>
        /// Array values. If not used for a given data type, values are ignored in build.
        /// </summary>
        string[] ArrayValues { get; set; }

        /// <summary>
        /// Entry low limit. Applicable dataTypes: T_UNSIGNED, T_SIGNED, and T_FLOAT.
        /// </summary>
        double EntryLowLimit { get; set; }

        /// <summary>
        /// Flag that indicates that an EntryLowLimit is present.
        /// </summary>
        bool HasEntryLowLimit { get; set; }

        /// <summary>
        /// Entry high limit. Applicable dataTypes: T_UNSIGNED, T_SIGNED, and T_FLOAT.
        /// </summary>
        double EntryHighLimit { get; set; }

        /// <summary>
        /// Flag that indicates that an EntryHighLimit is present.
        /// </summary>
        bool HasEntryHighLimit { get; set; }

        /// <summary>
        /// List of enumeration texts and values. sub_float is the only dataType that does not have enumerations, everything else does. An empty list is returned if no enums apply to the data type.
        /// </summary>
        IEnumerationList Enumerations { get; }

        /// <summary>
        /// Flag that indicates that an Enumerations are present.
        /// </summary>
        bool HasEnumerations { get; }

        /// <summary>
        /// Initial value. Applicable data types: T_DISCRETE (Sub_OffOn and Sub_NoYes), T_SIGNED (Sub_Signed), T_UNSIGNED (Sub_Unsigned), T_FLOAT (Sub_Float).
        /// </summary>
        string InitialValue { get; }

        /// <summary>
        /// Access for this variable. This property applies only to symbols that are placed in a module. To change a symbol's access use the override accesses methods in ISymbol.
        /// Prefer Access.Inherit whenever possible.
        /// Access objects cannot be changed.
        /// </summary>
        Access Access { get; set; }

        /// <summary>
        /// Enumeration values. Read only string (all values) that is comma separated(no spaces). (readonly)
        /// </summary>
        string EnumerationValues { get; set; }
    }

}
