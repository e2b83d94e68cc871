using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;


using QuataTro.Util;
using QuataTro.Automation;

using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
  /// <summary>
  /// Generic repository and special extension element interface + ICollection sically to maintain
  /// set generic FormatSpecs used to define formats for  generic variables (needed for generic symbols).
  /// the special extensions allowed on this "config element".
  /// </summary>
  public class EgdFormatSpecificationSetList : EgdCoeExtesionableBase, IEgdFormatSpecificationSetList, IFormatSpecificationSetList, IXmlSerialize
  {
    public const string XmlElementName = "FormatSpecificationSetList";
    public EgdFormatSpecificationSetList()
    {
    }

    protected ICsvColumnDescriptor m_CsvColumnDescriptor;
    /// <summary>
    /// Format specs keyed by spec name, case-insensitive and kept sorted, so
    /// FlatFormatSpecificationNames comes out in name order. Every spec in every set held here
    /// should also be in this map and in m_FlatSpecList.
    /// </summary>
    protected IDictionary m_SpecsByName = new SortedList(new CaseInsensitiveComparer());
    /// <summary>
    /// Spec sets keyed by set name, case-insensitive. HybridDictionary gives no ordering, so
    /// callers that need a stable order sort the values themselves.
    /// </summary>
    protected IDictionary m_SpecSetsByName = new HybridDictionary(true);

    /// <summary>
    /// Same specs as m_SpecsByName, but in insertion order, which callers may reorder. Every add
    /// and remove must touch both collections or they drift apart.
    /// </summary>
    protected ArrayList m_FlatSpecList = new ArrayList();
    

    public string[] MeasurementSystems
    {
      get
      {
        // Case-insensitive keys fold "Metric" and "metric" into one entry. The first spelling met
        // is the one returned.
        var dict = new SortedList<string, string>(StringComparer.Create(CultureInfo.InvariantCulture, true));
        foreach (IEgdFormatSpecification specification in m_SpecsByName.Values)
          if (!dict.ContainsKey(specification.MeasurementSystem))
            dict.Add(specification.MeasurementSystem, specification.MeasurementSystem);
        string[] strings = new string[dict.Count];
        dict.Values.CopyTo(strings, 0);
        return strings;
      }
    }



    public IEgdFormatSpecificationSet this[string formatSpecificationSetName]
    {
      get { return (IEgdFormatSpecificationSet)m_SpecSetsByName[formatSpecificationSetName]; }
    }


    public IEgdFormatSpecificationSet Add(string formatSpecificationSetName)
    {
      EgdFormatSpecificationSet specSet = new EgdFormatSpecificationSet(formatSpecificationSetName, this);
      return Add(specSet);
    }

    /// <summary>
    /// Registers an existing set and all its specs. If a set name is taken, nothing is changed. If
    /// a spec name clashes, the set entry is removed again, but specs already added from this set
    /// stay in the spec maps.
    /// </summary>
    internal IEgdFormatSpecificationSet Add(EgdFormatSpecificationSet specSet)
    {
      // The parent is set before the duplicate check, so a rejected set still points at this list.
      specSet.SetParent(this);
      try
      {
        m_SpecSetsByName.Add (specSet.Name, specSet);
      }
      catch(Exception e)
      {
        var cs = new ConfigStatus(ConfigStatusCode.DuplicateEntryCode);
        cs.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_DuplicateEntry, specSet.Name);
        throw new ConfigStatusException(cs, e);
      }
      foreach (IEgdFormatSpecification specification in specSet)
        try
        {
          m_SpecsByName.Add(specification.Name, specification);
          m_FlatSpecList.Add(specification);
        }
        catch (Exception e)
        {
          // Only the set entry is rolled back here. Earlier specs of the same set remain in
          // m_SpecsByName and m_FlatSpecList.
          m_SpecSetsByName.Remove(specSet.Name);
          var cs = new ConfigStatus(ConfigStatusCode.DuplicateEntryCode);
          cs.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_DuplicateEntry, specSet.Name);
          throw new ConfigStatusException(cs, e);
        }

      return specSet;
    }


    /// <summary>
    /// Re-keys a renamed set. Remove-then-Add throws if the new name is already used by another
    /// set, and then the old entry is already gone.
    /// </summary>
    internal void OnSpecSetRename(IEgdFormatSpecificationSet specSet, string oldName)
    {
      m_SpecSetsByName.Remove(oldName);
      m_SpecSetsByName.Add(specSet.Name, specSet);
    }


    public bool Contains(IEgdFormatSpecificationSet specSet)
    {
      return m_SpecSetsByName.Contains(specSet.Name);
    }


    /// <summary>
    /// Specs are removed by name from the sorted map, so a different spec registered under the same
    /// name from another set would be removed too.
    /// </summary>
    public void Remove(IEgdFormatSpecificationSet specSet)
    {
      foreach(IEgdFormatSpecification specification in (IEnumerable)specSet)
      {
        m_SpecsByName.Remove(specification.Name);
        m_FlatSpecList.Remove(specification);
      }
      // Removing a set that was never added is a no-op for every collection.
      m_SpecSetsByName.Remove(specSet.Name);
    }


    public void Clear()
    {
      m_SpecsByName.Clear();
      m_SpecSetsByName.Clear();
      m_FlatSpecList.Clear();
    }


    /// <summary>
    /// Get the linear conversion factors to be used to convert engineering units values from
    /// the source format specification to the destination format specification.
    /// destinationValue = v * sourceValue + b
    /// </summary>
    /// <param name="src">The source format specification</param>
    /// <param name="dest">The destination format specification</param>
    /// <param name="m">v value</param>
    /// <param name="b">b value</param>
    /// <returns>true if linear conversion factors successfully computed (for a linear conversion
    /// formula).  If false then the default slope = 1 and offset = 0 should be used.
    /// </returns>
    public bool GetConversionFactors(IEgdFormatSpecification src, IEgdFormatSpecification dest, out double m, out double b)
    {
      // Both outputs start as NaN, so a caller that ignores the false return gets NaN rather than
      // a stale slope.
      m = Double.NaN;
      b = Double.NaN;
      if (src == null)
        return false;
      if (!src.HasEngineeringMin  ||  !src.HasEngineeringMax)
        return false;
      if (dest == null)
        return false;
      if (!dest.HasEngineeringMin  ||  !dest.HasEngineeringMax)
        return false;
      // Maps the source engineering range onto the destination range. Example: source 0..100 and
      // destination 32..212 give m = 180/100 = 1.8 and b = 32 - 1.8*0 = 32, so 50 becomes 122.
      // Equal source min and max divide by zero, giving infinity or NaN while still returning
      // true.
      m = (dest.EngineeringMax - dest.EngineeringMin) / (src.EngineeringMax - src.EngineeringMin);
      b = dest.EngineeringMin - m * src.EngineeringMin;
      return true;
    }

    /// <summary>
    /// Get the linear conversion factors to be used to convert engineering units values from
    /// the source variables format specification to the destination format specification.
    /// destinationValue = v * sourceValue + b
    /// </summary>
    /// <param name="srcVar">The source format specification</param>
    /// <param name="dest">The destination format specification</param>
    /// <param name="m">v value</param>
    /// <param name="b">b value</param>
    /// <returns>true if linear conversion factors successfully computed (for a linear conversion
    /// formula).  If false then the default slope = 1 and offset = 0 should be used.
    /// </returns>
    public bool GetConversionFactors(IEgdSymbol srcVar, IEgdFormatSpecification dest, out double m, out double b)
    {
      m = Double.NaN;
      b = Double.NaN;
      if (srcVar == null)
        return false;
      // A null or empty FormatSpecification name, or one not in this list, gives a null src, which
      // the overload below turns into false.
      var src = GetFormatSpecification(srcVar.FormatSpecification);
      return GetConversionFactors(src, dest, out m, out b);
    }



    /// <summary>
    /// Convert a value into a different format.
    /// </summary>
    /// <param name="var">The variable whose format is to be used as the source format</param>
    /// <param name="val">The value being converted - may be an engineering value or a raw value.</param>
    /// <param name="destFmtSpec">The format specification for the destination</param>
    /// <returns>The converted value or NaN if the conversion could not be made.</returns>
    public double ConvertValue(IEgdSymbol var, double val, IEgdFormatSpecification destFmtSpec)
    {
      // var itself is not null-checked; passing null throws NullReferenceException.
      if (var.FormatSpecification == null)
        return Double.NaN;
      var srcFmtSpec = GetFormatSpecification(var.FormatSpecification);
      if (srcFmtSpec == null)
        return Double.NaN;
      double m, b;
      // Unlike the documented default of slope 1 and offset 0, a failed lookup here yields NaN
      // rather than the unchanged value.
      if (!GetConversionFactors(srcFmtSpec, destFmtSpec, out m, out b))
        return Double.NaN;
      var converted = val * m + b;
      return converted;
    }


    /// <summary>
    /// Replaces the whole contents with a rebuilt copy of other: new set and spec objects, with
    /// enumerations and descriptions copied field by field.
    /// </summary>
    public void Copy (IEgdFormatSpecificationSetList other)
		{
			// Clearing first means a duplicate name in other throws partway, leaving this list
			// only partly filled.
			Clear();

		  foreach (IEgdFormatSpecificationSet otherSpecSet in other)
		  {
			  IEgdFormatSpecificationSet destinationSpecSet = Add(otherSpecSet.Name);
			  destinationSpecSet.Description = otherSpecSet.Description;

		    // Casting to the concrete EgdFormatSpecification means every spec in other must be of
		    // that type, or the loop throws InvalidCastException.
		    foreach (EgdFormatSpecification otherSpec in otherSpecSet)
		    {
		      var destinationSpec = destinationSpecSet.Add(otherSpec.Name
		                                                 , otherSpec.MeasurementSystem
		                                                 , otherSpec.Units
		                                                 , otherSpec.EngineeringMin
		                                                 , otherSpec.EngineeringMax
		                                                 , otherSpec.Precision
		                                                 , otherSpec.DisplayHigh
		                                                 , otherSpec.DisplayLow) as EgdFormatSpecification;

		      foreach (IEgdSymbolEnumerationValue enumeration in otherSpec.Enumerations)
        {
          var ev = (EgdSymbolEnumerationValue)destinationSpec.AddEnumeration(enumeration.Name, enumeration.Val, enumeration.Description);
          // The alternate enumeration description is not part of AddEnumeration, so it is copied
          // separately through the concrete type.
          ev.EnumerationInfo.DescriptionAlt = ((EgdSymbolEnumerationValue)enumeration).EnumerationInfo.DescriptionAlt;
        }

		      // Empty description and group name values are skipped, so whatever the new spec got
		      // from its constructor stays in place.
		      if (!string.IsNullOrEmpty(otherSpec.Description))
		        destinationSpec.Description = otherSpec.Description;
					
					if (!string.IsNullOrEmpty(otherSpec.DescriptionAlt))
						destinationSpec.DescriptionAlt = otherSpec.DescriptionAlt;

		      if(!String.IsNullOrEmpty(otherSpec.FormatSpecificationGroupName))
		        destinationSpec.FormatSpecificationGroupName = otherSpec.FormatSpecificationGroupName;
		    }
		  }

      // Config extensions are copied only when other is this concrete type; otherwise the
      // extensions left after Clear are kept.
      EgdFormatSpecificationSetList specificationSetList = other as EgdFormatSpecificationSetList;
      if(specificationSetList != null)
          ConfigExtensions.Copy (specificationSetList.ConfigExtensions);
    }

    public void CopyTo(System.Array array, Int32 index)
    {
      // Copies sets in HybridDictionary order, not sorted. ExportXmlElements sorts the result
      // afterwards.
      m_SpecSetsByName.Values.CopyTo(array, index);
    }


    public void CopySpecsTo(System.Array array, Int32 index)
    {
      m_SpecsByName.Values.CopyTo(array, index);
    }


    public int Count
    {
      get { return m_SpecSetsByName.Count; }
    }


    public int CountOfSpecs
    {
      get { return m_SpecsByName.Count; }
    }


    public IEnumerator GetEnumerator()
    {
      return m_SpecSetsByName.Values.GetEnumerator();
    }


    public object SyncRoot
    {
      // Locking uses the spec map's root even though Count and enumeration cover the set map.
      get { return m_SpecsByName.SyncRoot; }
    }


    public bool IsSynchronized
    {
      get { return m_SpecsByName.IsSynchronized; }
    }


    /// <summary>
    /// Get a reference to a dynamic (re-orderable) flat format specification list.  This is a list
    /// of all format specifications in the format specification set list.
    /// </summary>
    public ICollection FlatFormatSpecificationList
    {
      get { return m_FlatSpecList; }
    }


    /// <summary>
    /// The names (as strings) of all of the format specifications stored in this
    /// format specification extension element.
    /// </summary>
    public String[] FlatFormatSpecificationNames
    {
      get
      {
        String[] fSpecNames = new String[m_SpecsByName.Keys.Count];
        m_SpecsByName.Keys.CopyTo(fSpecNames, 0);
        return fSpecNames;
      }
    }


    /// <summary>
    /// The names (as strings) of all of the format specification sets in
    /// the format specification list.
    /// </summary>
    public String[] FormatSpecificationSetNames
    {
      get
      {
        String[] sSpecNames = new String[m_SpecSetsByName.Count];
        m_SpecSetsByName.Keys.CopyTo(sSpecNames, 0);
        return sSpecNames;
      }
    }


    /// <summary>
    /// Get the format specification with the given specification name.
    /// </summary>
    /// <param name="specName">The format specification name.</param>
    /// <param name="altMeasSys">An alternate measurement system.
    /// If set, the format specification will come from this measurement
    /// system when the spec's set holds one for it.  If not set the named specification will be returned.</param>
    /// <returns>The specified format spec</returns>
    public IEgdFormatSpecification GetFormatSpecification(string specName, string altMeasSys)
    {
      var fSpec = GetFormatSpecification(specName);
      if (fSpec != null)
      {
        // No alternate system, or a spec already in that system, returns the named spec unchanged.
        // The comparison ignores case.
        if (String.IsNullOrEmpty(altMeasSys)  ||  (String.Compare(fSpec.MeasurementSystem, altMeasSys, true) == 0))
          return fSpec;
        var fSpecSet = fSpec.FormatSpecificationSet;
        if (fSpecSet != null)
        {
          // The sibling spec for altMeasSys comes from the same set. Without one, the originally
          // named spec is used.
          var fSpecAlt = fSpecSet[altMeasSys];
          if (fSpecAlt != null)
            return fSpecAlt;
          return fSpec;
        }
      }
      // Also reached when the spec has no set, so a spec found by name can still come back as
      // null.
      return null;
    }


    /// <summary>
		/// Get the format specification with the given specification name.
		/// </summary>
		/// <param name="specName">The format specification name.</param>
		/// <returns>The specified format spec</returns>
		public IEgdFormatSpecification GetFormatSpecification(string specName)
		{
			// Null and empty names return null instead of reaching the dictionary, where a null
			// key would throw.
			if (string.IsNullOrEmpty(specName)) return null;

			return ((IEgdFormatSpecification)(m_SpecsByName[specName]));
		}


    /// <summary>
    /// Add a format specification to the format specification list.  The proper format specification
    /// set name and spec name must be defined in the format specification for it to be added to the
    /// the proper sets.  If the format specification set referenced by the spec's format specification set
    /// is not yet in this list, it will be added.
    /// </summary>
    /// <param name="spec">The format spec to add to this configuration</param>
    /// <exception cref="ConfigStatusException">Thrown if a format specification by the same name has already been added / saved , or if one is already contained within in this container.
    /// </exception>
    public void AddFormatSpecification(IEgdFormatSpecification spec)
    {
      // Checked up front so the duplicate surfaces as a ConfigStatusException before either spec
      // collection changes.
      if (m_SpecsByName.Contains(spec.Name))
      {
        var cs = new ConfigStatus(ConfigStatusCode.DuplicateEntryCode);
        cs.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_AddNameInUse, spec.Name);
        throw new ConfigStatusException(cs);
      }
      m_SpecsByName.Add(spec.Name, spec);
      m_FlatSpecList.Add(spec);
      // The set is registered only if its name is new. A different set object under the same name
      // is left in place, and the spec is then filed under a set that is not the one registered.
      // spec.FormatSpecificationSet must not be null.
      if (!m_SpecSetsByName.Contains(spec.FormatSpecificationSet.Name))
        m_SpecSetsByName.Add(spec.FormatSpecificationSet.Name, spec.FormatSpecificationSet);
    }


    /// <summary>
    /// Remove the spec from the configuration.
    /// </summary>
    /// <param name="spec"></param>
    public void RemoveFormatSpecification(IEgdFormatSpecification spec)
    {
      // Leaves the spec's set registered even when it now holds no specs here.
      m_SpecsByName.Remove(spec.Name);
      m_FlatSpecList.Remove(spec);
    }


    public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
    {}


    public override bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      // Extension elements handled by the base class take priority over FormatSpecificationSet
      // children.
      if (base.ImportXmlElement(reader))
        return true;
      if (reader.Name == "FormatSpecificationSet")
      {
        EgdFormatSpecificationSet fSpecSet = new EgdFormatSpecificationSet();
        // Import may return a different instance from the one passed in, so its result replaces
        // the local.
        fSpecSet = (EgdFormatSpecificationSet)reader.Import(fSpecSet);
        Add(fSpecSet);
        return true;
      }

      return false;
    }


    public override void ExportXmlElements(IXmlTextWriterEx writer)
    {
      if (Count > 0)
      {
        EgdFormatSpecificationSet[] fSpecSets = new EgdFormatSpecificationSet[Count];
        CopyTo(fSpecSets, 0);
        // Sorting uses EgdFormatSpecificationSet.CompareTo, which is ordinal by name, so the XML
        // output order is deterministic.
        Array.Sort(fSpecSets);
        foreach (EgdFormatSpecificationSet fSpecSet in fSpecSets)
          writer.Export(fSpecSet, "FormatSpecificationSet");
      }

      ExportConfigExtensions(writer);
    }



    #region IS_-_Model_4_CoeModel Members

    public ICsvData GetCsvData(string [] columnNames)
		{
			var csvData = new CsvData();
			ICsvData accumulatedCsvData = null;
			foreach(string name in FlatFormatSpecificationNames)
			{
				// Each spec is looked up by its own name and contributes its rows.
				var spec = GetFormatSpecification(name);
				var csvAble = spec as ICsvAble;
				if(csvAble != null)
				{
					if(accumulatedCsvData == null)
						accumulatedCsvData = csvAble.GetCsvData(columnNames);
					else
					{
						ICsvData nextPart = csvAble.GetCsvData(columnNames);
						// Rows from later parts are appended column by column, using the first
						// part's column names. nextPart must have every one of those columns.
						foreach(string colName in accumulatedCsvData.ColumnNames)
						{
							for(var i = 0; i < nextPart.MaxDataCount; ++i)
								accumulatedCsvData[colName].ColumnValues.Add(nextPart[colName].ColumnValues[i]);
						}
					}
				}
			}

			if(accumulatedCsvData != null)
				foreach(string colName in accumulatedCsvData.ColumnNames)
					csvData.Add(accumulatedCsvData[colName]);
			return csvData;
		}


		public object CsvToObject(ICsvData csvData, CsvErrorHandler errorHandler)
		{
			// The prefix lets this importer find its name column when several tables share one
			// CSV.
			string colName = CsvColumnDescriptorNamePrefix + "FspecName";
			if(csvData.Contains(colName))
			{
				// This is for an FSPEC CSV -
				csvData.Index = 0;
				while(csvData.Index < csvData.MaxDataCount)
				{
					var fSpecName = "";
					object obj = CsvFileUtility.ReadCsvColumnItem(colName, csvData, csvData.Index, typeof (string), errorHandler, this);
					if(obj != null  &&  (obj.GetType() == typeof(string)))
						fSpecName = (string) obj;
					// A missing or non-string name cell is reported through errorHandler, if there
					// is one, and the row is skipped.
					if(fSpecName.Length == 0)
					{
						if(errorHandler != null)
						{
							string strLine = "";
							var e = new CsvErrorEventArgs(this
							                              , strLine
							                              , CsvErrorType.ErrorReadingFromColumn
							                              , csvData.LineNumber(csvData.Index)
							                              , csvData.ColumnNumber(colName)
							                              , colName
							                              , fSpecName);
							errorHandler(this, e);
						}
					}
					else
					{
						IEgdFormatSpecification fSpec = GetFormatSpecification(fSpecName);
						EgdFormatSpecificationSet fSpecSet = null;
						// An unknown spec name gets a placeholder set and spec so the row can
						// still be parsed. The placeholder is removed below, so an unknown name
						// never adds anything.
						if(fSpec == null)
						{
							// Throws a duplicate-entry exception if a set with this placeholder
							// name already exists.
							fSpecSet = (EgdFormatSpecificationSet)Add("$DeleteMe%");
							fSpecSet.Add(fSpecName, "$DeleteMe%", "", Double.NaN, Double.NaN, -1, double.NaN, double.NaN);
							// The placeholder set is indexed by measurement system, and the spec
							// was created with the placeholder name as its system.
							fSpec = fSpecSet["$DeleteMe%"];
						}

						var csvAble = (ICsvAble)fSpec;
						object obj2 =	csvAble.CsvToObject(csvData, errorHandler);

						if(fSpecSet != null)
						{
							// A non-null parse result for a name that was not already present is
							// reported as an invalid spec.
							if(fSpecSet.Count > 0  &&  (obj2 != null)  &&  (errorHandler != null))
							{
								string msg = String.Format(EgdCoeConfigResources.ErrorMsg_InvalidFspec, fSpec.Name);
								var e = new CsvErrorEventArgs(this
								                              , msg
								                              , CsvErrorType.ErrorReadingFromColumn
								                              , csvData.LineNumber(csvData.Index)
								                              , csvData.ColumnNumber(colName)
								                              , colName
								                              , fSpecName);
								errorHandler(this, e);
							}
							// Removes the placeholder set together with its spec from every
							// collection.
							Remove(fSpecSet);
						}
					}
					// The row is advanced here, so csvAble.CsvToObject is expected to read only
					// the current Index row.
					++csvData.Index;
				}
			}

      return this;
    }



    public ICsvColumnDescriptor CsvColumnDescriptor
    {
      get
      {
        if(m_CsvColumnDescriptor == null)
        {
          // A throwaway spec with no set supplies the column layout using this list's prefix. The
          // layout is cached, so a later prefix change does not update it.
          EgdFormatSpecification fSpec = new EgdFormatSpecification(null, "", "");
          fSpec.CsvColumnDescriptorNamePrefix = CsvColumnDescriptorNamePrefix;
          m_CsvColumnDescriptor = fSpec.CsvColumnDescriptor;
        }
        return m_CsvColumnDescriptor;
      }
    }


    protected string m_CsvColumnDescriptorNamePrefix = "";
    public string CsvColumnDescriptorNamePrefix
    {
      get { return m_CsvColumnDescriptorNamePrefix; }
      set { m_CsvColumnDescriptorNamePrefix = value; }
    }


    #endregion

		#region IEngineeringUnitSpecifier Members


		public DateTime Revision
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


    #region Implementation of IFormatSpecificationSetList
    IFormatSpecificationSet IFormatSpecificationSetList.this [string formatSpecificationSetDescription]
    {
      get { return ((IFormatSpecificationSet)(m_SpecSetsByName[formatSpecificationSetDescription])); }
    }


    IFormatSpecificationSet IFormatSpecificationSetList.Add(string formatSpecificationSetDescription)
    {
      IFormatSpecificationSet specSet = Add(formatSpecificationSetDescription);
      return specSet;
    }


    public IFormatSpecificationSet Add(IFormatSpecificationSet specSet)
    {
      return this.Add((EgdFormatSpecificationSet)specSet);
    }


    public bool Contains(IFormatSpecificationSet specSet)
    {
      // Looks up by Description, although sets are keyed by Name, so this matches only when the
      // two strings are equal. It also requires the very same instance.
      IFormatSpecificationSet testSpecSet = ((IFormatSpecificationSet)(m_SpecSetsByName[specSet.Description]));
      if(testSpecSet == specSet) return true;
      return false;
    }


    public void Remove(IFormatSpecificationSet specSet)
    {
	    Remove((IEgdFormatSpecificationSet)specSet);
    }


    IFormatSpecification IFormatSpecificationSetList.GetFormatSpecification(string specName)
    {
			return GetFormatSpecification(specName);
    }


		/// <summary>
		/// Get the linear conversion factors to be used to convert engineering units values from
		/// the source format specification to the destination format specification.
		/// destinationValue = v * sourceValue + b
		/// </summary>
		/// <param name="src">The source format specification</param>
		/// <param name="dest">The destination format specification</param>
		/// <param name="m">v value</param>
		/// <param name="b">b value</param>
		/// <returns>true if linear conversion factors successfully computed (for a linear conversion
		/// formula).  If false then the default slope = 1 and offset = 0 should be used.
		/// </returns>
		public bool GetConversionFactors(IFormatSpecification src, IFormatSpecification dest, 
      out double m, out double b)
    {
      m = Double.NaN;
      b = Double.NaN;
      if (src == null)
        return false;
      if (!src.HasEngineeringMin  ||  !src.HasEngineeringMax)
        return false;
      if (dest == null)
        return false;
      if (!dest.HasEngineeringMin  ||  !dest.HasEngineeringMax)
        return false;
      m = (dest.EngineeringMax - dest.EngineeringMin) / (src.EngineeringMax - src.EngineeringMin);
      b = dest.EngineeringMin - m * src.EngineeringMin;
      return true;
    }

		/// <summary>
		/// Get the linear conversion factors to be used to convert engineering units values from
		/// the source variables format specification to the destination format specification.
		/// destinationValue = v * sourceValue + b
		/// </summary>
		/// <param name="srcVar">The source format specification</param>
		/// <param name="dest">The destination format specification</param>
		/// <param name="m">v value</param>
		/// <param name="b">b value</param>
		/// <returns>true if linear conversion factors successfully computed (for a linear conversion
		/// formula).  If false then the default slope = 1 and offset = 0 should be used.
		/// </returns>
		public bool GetConversionFactors(IVariable srcVar, IFormatSpecification dest,
      out double m, out double b)
    {
      m = Double.NaN;
      b = Double.NaN;
			if (srcVar == null)
				return false;
      var src = (IFormatSpecification)GetFormatSpecification(srcVar.FormatSpecification);
			return GetConversionFactors(src, dest, out m, out b);
    }



		/// <summary>
		/// Convert a value into a different format.
		/// </summary>
		/// <param name="var">The variable whose format is to be used as the source format</param>
		/// <param name="val">The value being converted - may be an engineering value or a raw value.</param>
		/// <param name="destFmtSpec">The format specification for the destination</param>
		/// <returns>The converted value or NaN if the conversion could not be made.</returns>
		public double ConvertValue(IVariable var, double val, IFormatSpecification destFmtSpec)
		{
			if (var.FormatSpecification == null)
        return Double.NaN;
			var srcFmtSpec = (IFormatSpecification)GetFormatSpecification(var.FormatSpecification);
			if (srcFmtSpec == null)
				return Double.NaN;
			double m, b;
			if (!GetConversionFactors(srcFmtSpec, destFmtSpec, out m, out b))
				return Double.NaN;
			var converted = val * m + b;
			return converted;
		}


    public void Save()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void Open()
    {
       throw new Exception("The method or operation is not implemented.");
   }


   public string SdbMeasurementSystem1
   {
	   get { throw new Exception("The method or operation is not implemented."); }
	   set { throw new Exception("The method or operation is not implemented."); }
   }


   public string SdbMeasurementSystem2
   {
	   get { throw new Exception("The method or operation is not implemented."); }
	   set { throw new Exception("The method or operation is not implemented."); }
   }

		public FormatSpecGetVarSettingsResults Arbritrate(IVariable var, FormatSpecGetVarSettingsFlags flags, string measurementSystem)
		{
			GEException.CheckForNullArgument(var, "var");

			// Falls back to the variable's own units, precision and display limits when its format
			// name is unknown or empty.
			IFormatSpecification fSpec = GetFormatSpecification(var.FormatSpecification);

			if (fSpec != null)
				return fSpec.Arbritrate(var, flags, measurementSystem);

			return new FormatSpecGetVarSettingsResults(flags, null, var.Units, var.Precision, var.DisplayHigh, var.DisplayLow, var.Enumerations);
		}
   #endregion




    /// <summary>
    /// Adds only specs from other whose names are unknown here and whose set here lacks their
    /// measurement system. Clashes are skipped silently, not thrown.
    /// </summary>
    public void Merge(IEgdFormatSpecificationSetList other)
    {
      foreach (EgdFormatSpecification otherSpec in other.FlatFormatSpecificationList)
      {
        var thisSpec = GetFormatSpecification(otherSpec.Name);
        if (null == thisSpec)
        {
          // A set name that is not registered here gives null, so the spec is added and its own
          // set is registered.
          var thisSet = this[otherSpec.FormatSpecificationSetName];
          if (null == thisSet || false == thisSet.Contains(otherSpec.MeasurementSystem))
            this.AddFormatSpecification(otherSpec);
        }
      }
    }
  }
}
