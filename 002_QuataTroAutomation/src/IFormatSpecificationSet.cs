using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QuataTro.Automation
{
   /// <summary>
   /// Set of format specs holding at most one spec per measurement system.
   /// </summary>
   public interface IFormatSpecificationSet : ICollection
   {
      string Name { get; } // Gets the unique name of this set.
      string Description { get; set; } // Gets or Sets the description of the collection/set.

      // Indexer that returns a FormatSpecification with the given measurement system name that is a
      // member of this set; raises an ArgumentException if the measurement system is not found in this set.
      [Description("Indexes the first FormatSpecification instance with the given measurement name.")]
      IFormatSpecification this[string measurementSystem] { get; }

      //Add Methods
      void Add(IFormatSpecification spec);

      // Adds a new Format Specification to this set, using the supplied parameters.
      // If none exists for the given measurement system, a new one is added, else an error is thrown.
      // Strings may be null to indicate they are not valid for this measurement spec.
      //
      // Parameters:
      //  - specName  Name of the specification.
      //  - measurementSystem: name of the measurement system.
      //  - toString - String that units display as.
      //  - engineeringMin - engineering minimum value, or ObjectNotExistException for null
      //  - engineeringMax - engineering maximum value, or ObjectNotExistException for null
      //  - precision - count ot decimal places, or ObjectNotExistException for null
      IFormatSpecification Add(string specName, string measurementSystem, string unitsDisplayString,
         double engineeringMin, double engineeringMax, int precision);
      /// <summary>
      /// Same as the other Add overload, plus display high and display low values.
      /// </summary>
      IFormatSpecification Add(string specName, string measurementSystem, string unitsDisplayString,
         double engineeringMin, double engineeringMax, int precision,
         double displayHigh, double displayLow);
      /// <summary>
      /// Removes every specification from the set.
      /// </summary>
      void Clear();

      // Returns TRUE if there is a FormatSpecification in this set corresponding to the given measurement
      // system; returns FALSE otherwise.
      bool Contains(string measurementSystem);

      // Removes from this set all the values matching the supplied measurement specification.
      // For a given measurement system, a set can include at most one value.
      // An ArgumentException is raised if there is no entry in the set corresponding
      // to the given measurement system.
      //
      // Parameters:
      //  - specification Measurement specification to be removed from this set.
      void Remove(string measurementSystem);

      //hide members from this interface
      [Browsable(false)]
      void CopyTo(IFormatSpecification[] array, int index);

      /// <summary>
      /// Tries to get the unit conversion factors, i.e. m and b, such that
      /// newValue = oldValue * m + b, gotten from the engineering min and max
      /// of the source and destination measurement specifications.
      /// </summary>
      /// <param name="sourceMeasurementSystem">The measurement system to convert from.</param>
      /// <param name="destinationMeasurementSystem">The measurement system to convert to.</param>
      /// <param name="m">
      /// If successful, contains the multiplier to use to convert.
      /// <code>
      /// newValue = oldValue * m + b
      /// </code>
      /// </param>
      /// <param name="b">
      /// If successful, contains the constant to use to convert.
      /// <code>
      /// newValue = oldValue * m + b
      /// </code>
      /// </param>
      /// <returns>
      /// <code>true</code> if provided measurement systems were found, else <code>false</code>.
      /// </returns>
      bool GetConversionFactors(string sourceMeasurementSystem, string destinationMeasurementSystem, out double m, out double b);

      /// <summary>
      /// Names of the measurement systems that have a spec in this set.
      /// </summary>
      string[] MeasurementSystems { get; }
   }
}
