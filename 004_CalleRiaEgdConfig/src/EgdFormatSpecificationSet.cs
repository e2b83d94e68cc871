using System;
using System.Collections.Specialized;
using System.Collections;


using QuataTro.Util;
using QuataTro.Automation;

using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
  /// <summary>
  /// A named set of format specifications, one per measurement system.
  /// </summary>
  [PrimaryInterface(typeof(IEgdFormatSpecificationSet))]
  
  public class EgdFormatSpecificationSet : EgdCoeExtesionableBase, IEgdFormatSpecificationSet, IFormatSpecificationSet, IXmlSerialize
  {
    public const string XmlElementName = "FormatSpecificationSet";
    
    /// <summary>
    /// For XML import. Name and parent are set later, through ImportXmlAttributes and then
    /// SetParent when the list adds the set.
    /// </summary>
    internal EgdFormatSpecificationSet()
    {
      m_ParentList = null;
    }


    /// <summary>
    /// Create a specification set that is not in a list.
    /// </summary>
    /// <param name="name">The name of the specification set</param>
    /// <param name="setList">The format specification set list that contains this spec set</param>
    public EgdFormatSpecificationSet(String name, EgdFormatSpecificationSetList setList)
    {
      m_Name = name;
      m_ParentList = setList;
    }


    /// <summary>
    /// Lets the owning list claim a set built with no parent. Specs added afterwards are then
    /// mirrored into that list.
    /// </summary>
    internal void SetParent(EgdFormatSpecificationSetList setList)
    {
      m_ParentList = setList;
    }


    /// <summary>
    /// Support ICompare for sorting
    /// </summary>
    /// <param name="other">Compare an IEgdFormatSpecificationSet to this one.  The other must be castable
    /// to IEgdFormatSpecificationSet.
    /// </param>
    /// <returns>The string.Compare result of their names.</returns>
    public int CompareTo(Object other)
    {
      // Null sorts before any set.
      if (other == null)
        return 1;
      var fSpecSet = other as IEgdFormatSpecificationSet;
      if (fSpecSet != null)
        return this.Name.CompareTo(fSpecSet.Name);
      ConfigStatus cs = new ConfigStatus(ConfigStatusCode.OBJECT_BAD);
      cs.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_ObjectBad, "IEgdFormatSpecificationSet other");
      throw new ConfigStatusException(cs);
    }


    /// <summary>
    /// The name of this format specification set.
    /// To rename, this must be done through the parent format specification
    /// set list object since the maps in there must be changed so avoid
    /// having to rebuild all the other objects that reference it.
    /// </summary>
		public String Name
    {
      get { return m_Name; }
    }
    protected String m_Name;


    /// <summary>
    /// A description for human readers see.
    /// </summary>
    public String Description
    {
      get { return m_Description; }
      set { m_Description = value; }
    }
    protected String m_Description;


    /// <summary>
    /// The format specification set list that contains this format specification set.
    /// </summary>
    public EgdFormatSpecificationSetList  FormatSpecificationSetList
    {
      get { return m_ParentList; }
    }
    protected EgdFormatSpecificationSetList m_ParentList;


    /// <summary>
    /// Get the format specification with the given measurement system.
    /// </summary>
    public IEgdFormatSpecification this [string measurementSystem]
    {
      get { return ((IEgdFormatSpecification)(m_SpecsByMeasSys[measurementSystem])); }
    }
    /// <summary>
    /// One spec per measurement system, keyed case-insensitively; a second spec for the same system
    /// is rejected.
    /// </summary>
    protected IDictionary m_SpecsByMeasSys = new HybridDictionary(true);


		/// <summary>
		/// Adds locally first, then to the parent list. If the parent rejects a duplicate spec
		/// name, the local entry is rolled back so both stay consistent.
		/// </summary>
		internal void Add(IEgdFormatSpecification spec)
    {
      try
      {
        m_SpecsByMeasSys.Add(spec.MeasurementSystem, spec);
      }
      catch(Exception e)
      {
        var cs = new ConfigStatus(ConfigStatusCode.DuplicateEntryCode);
        cs.SetDebugMsg(EgdCoeConfigResources.ErrorMsg_DuplicateEntry, spec.MeasurementSystem);
        throw new ConfigStatusException(cs, e);
      }
      try
      {
        if (m_ParentList != null)
          m_ParentList.AddFormatSpecification(spec);
      }
      catch (Exception)
      {
        m_SpecsByMeasSys.Remove(spec.MeasurementSystem);
        throw;
      }
    }


    /// <summary>
    /// Creates and registers a spec. It throws ConfigStatusException on a duplicate measurement
    /// system here or a duplicate spec name in the parent.
    /// </summary>
    public IEgdFormatSpecification Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision, double displayHigh, double displayLow)
    {
      EgdFormatSpecification spec = new EgdFormatSpecification(this, specName, measurementSystem
        , unitsDisplayString, engineeringMin, engineeringMax, precision, displayHigh, displayLow);

      Add(spec);

			return spec;
    }


    /// <summary>
    /// Specs are removed from the parent list too, but this set stays registered there.
    /// </summary>
    public void Clear()
    {
      if (m_ParentList != null)
        foreach (IEgdFormatSpecification dataSpec in m_SpecsByMeasSys.Values)
          m_ParentList.RemoveFormatSpecification(dataSpec);
      m_SpecsByMeasSys.Clear();
    }


    public bool Contains(string measurementSystem)
    {
      return m_SpecsByMeasSys.Contains(measurementSystem);
    }

    
    /// <summary>
    /// Remove a specific measurement system format specification from this formatSpecificationSet.
    /// </summary>
    /// <param name="measurementSystem">The measurement system that is going to be removed.  E.g. "English" or "Metric"</param>
    public void Remove(string measurementSystem)
    {
      // An unknown measurement system does nothing.
      IEgdFormatSpecification fSpec = (IEgdFormatSpecification)(m_SpecsByMeasSys[measurementSystem]);
      if (fSpec == null)
        return;
      m_SpecsByMeasSys.Remove(measurementSystem);
      if(m_ParentList != null)
        m_ParentList.RemoveFormatSpecification(fSpec);
      return;
    }


    public void CopyTo(IEgdFormatSpecification[] array, Int32 index)
    {
      m_SpecsByMeasSys.Values.CopyTo(array, index);
    }


    public void CopyTo (System.Array array, Int32 index)
    {
      m_SpecsByMeasSys.Values.CopyTo(array, index);
    }


    public int Count
    {
      get { return m_SpecsByMeasSys.Count; }
    }


    public object SyncRoot
    {
      get { return m_SpecsByMeasSys.Values.SyncRoot; }
    }


    public bool IsSynchronized
    {
      get { return m_SpecsByMeasSys.Values.IsSynchronized; }
    }


    public IEnumerator GetEnumerator()
    {
      return m_SpecsByMeasSys.Values.GetEnumerator();
    }


// Use the similar method in the format spec list, since that is where the
// conversion factors really ara calculated anyway!
     public bool GetConversionFactors(string sourceMeasurementSystem, string destinationMeasurementSystem,out double m, out double b)
    {
      m = Double.NaN;
      b = Double.NaN;
      // The lookups may give null; the parent's GetConversionFactors then returns false.
      var srcFSpec = this[sourceMeasurementSystem];
      var destFSpec = this[destinationMeasurementSystem];

      if (m_ParentList == null)
        return false;

      return m_ParentList.GetConversionFactors(srcFSpec, destFSpec, out m, out b);
    }

    #region IEgdFormatSpecificationSet Members

    /// <summary>
    /// These are the systems used across the whole parent list, not just this set. A set without a
    /// parent reports none.
    /// </summary>
    public string[] MeasurementSystems
    {
      get
      {
        if (m_ParentList  ==  null)
          return new String[]{};
        else
          return m_ParentList.MeasurementSystems;
      }
    }

    #endregion


    #region IS_-_Model_4_CoeModel Members


    public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      // Name, Description

      String crlName = null;
      String crlDescription = null;

      if (reader.HasAttribute("Name"))
        crlName = reader.AttrToString();

      if (reader.HasAttribute("Description"))
      crlDescription = reader.AttrToString();

      // With no Name attribute, Description is used as the name and the description is left unset.
      // With neither, the reader's own call handles the missing Name.
      if (crlName == null)
      {
        if (crlDescription != null)
          m_Name = crlDescription;
        else
          m_Name = reader.AttrToString("Name");
      }
      else
      {
        m_Name = crlName;
        Description = crlDescription;
      }
    }


    public override bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      if (base.ImportXmlElement(reader))
        return true;
      if (reader.Name == "FormatSpec")
      {
        // The spec is built with this set as its owner before import, so Add mirrors it into the
        // parent list when one is set.
        var fSpec = new EgdFormatSpecification(this);
        reader.Import(fSpec);
        Add(fSpec);
        return true;
      }
      return false;
    }


    public override void ExportXmlAttributes(IXmlTextWriterEx writer)
    {
      base.ExportXmlAttributes(writer);
      writer.WriteAttr("Name", Name);
			if(Description != null  &&  Description.Length > 0)
				writer.WriteAttr("Description", Description);
    }


    public override void ExportXmlElements(IXmlTextWriterEx writer)
    {
      if (Count > 0)
      {
        var fSpecs = new IEgdFormatSpecification[Count];
        CopyTo(fSpecs, 0);
        // Sorting needs the spec type to support comparison; otherwise Array.Sort throws
        // InvalidOperationException.
        Array.Sort(fSpecs);
        foreach (EgdFormatSpecification fSpec in fSpecs)
          writer.Export(fSpec, "FormatSpec");
      }
			ExportConfigExtensions(writer);
    }

    #endregion

		#region Implementation of IFormatSpecificationSet
		IFormatSpecification IFormatSpecificationSet.this[string measurementSystem]
    {
      get { return ((IFormatSpecification)(m_SpecsByMeasSys[measurementSystem])); }
    }


		public void Add(IFormatSpecification spec)
    {
      Add((IEgdFormatSpecification)spec);
    }



    /// <summary>
    /// The short form has no display limits, which are passed as NaN.
    /// </summary>
    IFormatSpecification IFormatSpecificationSet.Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision)
    {
      EgdFormatSpecification fSpec = new EgdFormatSpecification(this, specName, measurementSystem
					  , unitsDisplayString, engineeringMin, engineeringMax, precision, double.NaN, double.NaN);
      Add(fSpec);
      return fSpec;
    }


    IFormatSpecification IFormatSpecificationSet.Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision, double displayHigh, double displayLow)
    {
      var fSpec = new EgdFormatSpecification(this, specName, measurementSystem,
                                             unitsDisplayString, engineeringMin, engineeringMax, precision, displayHigh, displayLow);
      Add(fSpec);
      return fSpec;
    }


		public void CopyTo(IFormatSpecification[] array, Int32 index)
    {
      m_SpecsByMeasSys.Values.CopyTo(array, index);
    }
		#endregion
	}
}
