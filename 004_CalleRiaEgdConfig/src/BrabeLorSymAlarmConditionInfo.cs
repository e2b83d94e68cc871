/*
 * Stores one alarm condition: its name, comparison, threshold, two descriptions, class and
 * severity. The values are copied from an IAlarmCondition or read from XML, and can be written
 * back to XML or turned into a comma-separated line. To get the comparison symbol, the code looks
 * it up in a static dictionary built on first use from the enum's Description attributes, with the
 * member name as fallback. From outside, the fields are read-only; only the IAlarmCondition
 * constructor and ImportXmlAttributes set them. Equals compares all seven stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using QuataTro.Automation;
using QuataTro.Util;


namespace CalleRia.EgdConfig
{
    public class BrabeLorSymAlarmConditionInfo : IXmlSerialize, IXmlSerializable
    {
        /// <summary>
        /// Shared by every instance. It is filled on the first symbol lookup and never cleared
        /// afterwards.
        /// </summary>
        private static Dictionary<AlarmConditionComparison, string> _ComparisonSymbolDict = new Dictionary<AlarmConditionComparison, string>();
        string _Name;
        AlarmConditionComparison _Comparison;
        Double _ComparisonValue;
        /// <summary>
        /// The three text fields start empty. The IAlarmCondition constructor replaces one only
        /// with a non-blank value, so whitespace-only source text stays empty.
        /// </summary>
        string _Description = "";
        string _AltDescription = "";
        string _AlarmClass = "";
        uint _ActiveSeverity;
        /// <summary>
        /// Leaves the name null, the comparison at the enum's zero value and the threshold and
        /// severity at 0 until ImportXmlAttributes runs.
        /// </summary>
        public BrabeLorSymAlarmConditionInfo()
        {
        }
        public BrabeLorSymAlarmConditionInfo(IAlarmCondition alarmCondition)
        {
            _Name = alarmCondition.Name;
            _Comparison = alarmCondition.Comparison;
            _ComparisonValue = alarmCondition.ComparisonValue;
            if (!String.IsNullOrWhiteSpace(alarmCondition.Description))
                _Description = alarmCondition.Description;
            if (!String.IsNullOrWhiteSpace(alarmCondition.DescriptionAlt))
                _AltDescription = alarmCondition.DescriptionAlt;
            if (!String.IsNullOrWhiteSpace(alarmCondition.AlarmClass))
                _AlarmClass = alarmCondition.AlarmClass;
            _ActiveSeverity = alarmCondition.ActiveSeverity;
        }

        public static string GetComparisonSymbolFromAlarmConditionComparison(AlarmConditionComparison alarmConditionComparison)
        {
            string comparisonSymbol = string.Empty;

            // A count below 1 means the table has not been built yet; once filled from the enum it
            // stays non-empty.
            if (_ComparisonSymbolDict.Count < 1)
            {
                InitializeComparisonSymbolDict();
            }

            // On a miss, such as an integer cast to the enum that matches no member, TryGetValue
            // sets the out value to null. The method then returns null, not the empty string it
            // started with.
            _ComparisonSymbolDict.TryGetValue(alarmConditionComparison, out comparisonSymbol);
            return comparisonSymbol;
        }

        /// <summary>
        /// Convert the alarm condition to a string.
        /// The string contains the following as comma separated values:
        ///     1. Name, 
        ///     2. Comparison symbol, 
        ///     3. ComparisonValue, 
        ///     4. AlarmClass, 
        ///     5. Description, 
        ///     6. AltDescription, 
        ///     7. ActiveSeverity
        /// </summary>
        /// <returns></returns>

        public string AlarmConditionAsAString()
        {

            // For example, the name HiTemp, a comparison whose Description is ">", value 85.5,
            // class Proc, description "Too hot", an empty alternate text and severity 3 give
            // "HiTemp,>,85.5,Proc,Too hot,,3".
            string alarmSymbolicInfo = _Name + "," + GetComparisonSymbolFromAlarmConditionComparison(_Comparison) + "," + _ComparisonValue + "," + _AlarmClass + "," + _Description + "," + _AltDescription + "," + _ActiveSeverity;

            return alarmSymbolicInfo;
        }
        #region Properties
        public string Name { get { return _Name; } }
        public AlarmConditionComparison Comparison { get { return _Comparison; } }
        public Double ComaprisonValue { get { return _ComparisonValue; } }
        public string Description { get { return _Description; } }
        public string AltDescription { get { return _AltDescription; } }
        public string AlarmClass { get { return _AlarmClass; } }
        public uint ActiveSeverity { get { return _ActiveSeverity; } }
        #endregion
        #region IXmlSerializable

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("Name"))
            {
                _Name = reader.AttrToString("Name");
            }
            // Comparison and ComparisonValue are read by name with no HasAttribute check. The
            // AttrToObj result is unboxed directly, so a null result throws
            // NullReferenceException.
            _Comparison = (AlarmConditionComparison)reader.AttrToObj("Comparison", typeof(AlarmConditionComparison));
            _ComparisonValue = reader.AttrToDouble("ComparisonValue");
            if (reader.HasAttribute("Description"))
            {
                _Description = reader.AttrToString();
            }
            if (reader.HasAttribute("AltDescription"))
            {
                _AltDescription = reader.AttrToString();
            }
            if (reader.HasAttribute("AlarmClass"))
            {
                _AlarmClass = reader.AttrToString();
            }
            if (reader.HasAttribute("ActiveSeverity"))
            {
                _ActiveSeverity = reader.AttrToUInt32();
            }
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", _Name);
            writer.WriteAttr("Comparison", _Comparison);
            writer.WriteAttr("ComparisonValue", _ComparisonValue);
            // A blank text is not written, and on import a missing attribute leaves the empty
            // default. A blank value therefore reads back as empty.
            if (!String.IsNullOrWhiteSpace(_Description))
                writer.WriteAttr("Description", _Description);
            if (!String.IsNullOrWhiteSpace(_AltDescription))
                writer.WriteAttr("AltDescription", _AltDescription);
            if (!String.IsNullOrWhiteSpace(_AlarmClass))
                writer.WriteAttr("AlarmClass", _AlarmClass);
            writer.WriteAttr("ActiveSeverity", _ActiveSeverity);
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
        #endregion
        #region Object Overrides
        /// <summary>
        /// Compares strings by value and the threshold with ==, so a NaN threshold never matches,
        /// and other must be non-null. This overload does not override Object.Equals, so code that
        /// uses object equality or hash codes does not call it.
        /// </summary>
        public bool Equals(BrabeLorSymAlarmConditionInfo other)
        {
            if (_Name != other.Name) return false;
            if (_Comparison != other.Comparison) return false;
            if (_ComparisonValue != other.ComaprisonValue) return false;
            if (_Description != other.Description) return false;
            if (_AltDescription != other.AltDescription) return false;
            if (_AlarmClass != other.AlarmClass) return false;
            if (_ActiveSeverity != other.ActiveSeverity) return false;
            return true;
        }
        #endregion

        #region m_ComparisionSymbolDict
        private static void InitializeComparisonSymbolDict()
        {


            AlarmConditionComparison[] alarmConditionComparisonArray = (AlarmConditionComparison[])Enum.GetValues(typeof(AlarmConditionComparison));

            foreach (AlarmConditionComparison alarmConditionComparison in alarmConditionComparisonArray)
            {
                System.Reflection.FieldInfo fi = alarmConditionComparison.GetType().GetField(alarmConditionComparison.ToString());
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                // A member with a Description attribute maps to that attribute's text, and one
                // without maps to its own name. A defined member therefore never maps to null.
                string alarmConditionComparisonSymbol = (attributes.Length > 0) ? attributes[0].Description : alarmConditionComparison.ToString();
                _ComparisonSymbolDict.Add(alarmConditionComparison, alarmConditionComparisonSymbol);
            }
        }
        #endregion 
    }
}
