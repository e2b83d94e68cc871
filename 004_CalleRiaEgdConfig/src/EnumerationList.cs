/*
 * Keeps named enumeration values in a dictionary keyed by name and serves them through its own
 * typed methods and through the ISymbolList and ISymbol members, many of which return fixed
 * values, empty strings or null. XML import turns each EnumVal element into an
 * EgdSymbolEnumerationValue and adds it under its name. Export sorts the entries and writes each
 * one back as an EnumVal element, so the written order does not follow insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig {
  /// <summary>
  /// Holds a subset of EgdSymbolEnumerationValues that are part of their containing object.
  /// The enumeration list won't necessarily contain the complete list of the objects entries.
  /// </summary>
  /// <example>
  /// <!-- XML Syntax -->
  /// <EnumVal Value="0" Name="Khz500" Desc=""/>
  /// <EnumVal Value="1" Name="Khz750" Desc=""/>
  /// </example>
  public class EnumerationList : IEnumerationList {
    public const string XmlElementName = "EGDEnumerations";

    //------------------------------------------------------------------- Construction
    public EnumerationList() {
      // The dictionary uses the default case-sensitive string comparer, so "Khz500" and "khz500"
      // are separate keys, and every Add overload that reaches Dictionary.Add throws
      // ArgumentException on a duplicate name.
      m_Enumerations = new Dictionary<string, IEnumeration>();
    }// EnumerationList()

    //-------------------------------------------------------------------   Properties
    public IEnumeration this[string name] {
      get {
        IEnumeration en;
        // TryGetValue leaves en null when the name is absent, so this indexer returns null instead
        // of throwing.
        m_Enumerations.TryGetValue(name, out en);
        return en;
      }
    }

    public IEnumeration Add(string name) {
      // Entries created by name alone get the value 0.
      return this.Add(name, "0");
    }
    public IEnumeration Add(string name, string value) {
      int val = 0;
      // A value that does not parse as Int32 makes Add return null and add nothing; for example,
      // "12" gives 12 but "abc" is rejected.
      if (!Int32.TryParse(value, out val)) return null;
      EgdSymbolEnumerationValue en = new EgdSymbolEnumerationValue(name, val, "");
      m_Enumerations.Add(name, en);
      return en;
    }
    public void Add(IEnumeration en) {
      m_Enumerations.Add(en.Name, en);
    }
    //-------------------------------------------------------------------   Subset functions
    /// <summary>
    /// Copy a subset of the enumerations in the list to an array.
    /// </summary>
    /// <param name="array"></param>
    /// <param name="index"></param>
    public void CopyTo(IEnumeration[] array, Int32 index) {
      // Entries come out in the dictionary's value order, and the array needs room for Count items
      // starting at index, or the copy throws.
      m_Enumerations.Values.CopyTo(array, index);
    }
    /// <summary>
    /// Copy all enumerations to an array.
    /// </summary>
    /// <param name="array"></param>
    public void CopyTo(IEnumeration[] array) {
      CopyTo(array, 0);
    }
    /// <summary>
    /// Return a subset of IEgdSymbolEnumerationValue objects that are in the member list.
    /// </summary>
    /// <param name="names"></param>
    /// <returns></returns>
    public IEnumeration[] GetSubset(string[] names) {
      // The result has the same length and order as names, with null where a name is absent; for
      // example, {"Khz500", "Missing"} yields {that entry, null}.
      IEnumeration[] enumArr = new IEnumeration[names.Length];
      int i = 0;
      IEnumeration val;
      foreach (string name in names) {
        m_Enumerations.TryGetValue(name, out val);
        enumArr[i] = val;
        i++;
      }
      return enumArr;
    }

    #region ISymbolList Members

    ISymbol ISymbolList.this[string name] {
      // Unlike the public indexer, this explicit ISymbolList indexer reads the dictionary directly
      // and throws KeyNotFoundException for an unknown name.
      get { return m_Enumerations[name]; }
    }

    #endregion


    #region ISymbol Members

    public ISymbolList Owner {
      get { return null; }
    }

    #endregion

    # region ISymbolList Members

    public void Clear() {
      m_Enumerations.Clear();
    }

    public bool Contains(string name) {
      return m_Enumerations.ContainsKey(name);
    }

    public void Remove(string name) {
      m_Enumerations.Remove(name);
    }

    public void CopyTo(ISymbol[] array, int index) {
      IEnumeration[] symArray = new IEnumeration[array.Length];
      m_Enumerations.Values.CopyTo(symArray, index);
      for (int i = 0; i < array.Length; i++) {
        array[i] = symArray[i];
      }
    }

    public void CopyTo(ISymbol[] array) {
      this.CopyTo(array, 0);
    }

    public string[] GetNames() {
      string[] nameArr = new string[m_Enumerations.Count];
      int i = 0;
      foreach (IEnumeration en in m_Enumerations.Values) {
        nameArr[i] = en.Name;
        i++;
      }
      return nameArr;
    }

    ISymbol[] ISymbolList.GetSubset(string[] names) {
      ISymbol[] enumArr = new ISymbol[names.Length];
      int i = 0;
      IEnumeration val;
      foreach (string name in names) {
        m_Enumerations.TryGetValue(name, out val);
        enumArr[i] = val;
        i++;
      }
      return enumArr;
    }

    public ISymbolList AddList(string name) {
      return null;
    }

    public ISymbolList AddList(ISymbolList list) {
      return null;
    }

    public void Add(ISymbol symbol) {
      // Symbols that are not IEnumeration are dropped without any error.
      if (symbol is IEnumeration) {
        IEnumeration en = (IEnumeration)symbol;
        m_Enumerations.Add(symbol.Name, en);
      }
    }
    public ISymbolList GlobalList {
      get { return null; }
    }

    public IEnumerable FlatList(Type type) {
      return null;
    }

    public IEnumerable FlatList() {
      return null;
    }

    public void CopyTo(Array array, int index) {
      // The copy goes through a typed buffer and SetValue, so array's element type must accept
      // IEnumeration, and the entries fill positions index through index + Count - 1.
      IEnumeration[] typedArray = new IEnumeration[m_Enumerations.Count];
      m_Enumerations.Values.CopyTo(typedArray, 0);
      for (int i = 0; i < typedArray.Length; i++) {
        array.SetValue(typedArray[i], i + index);
      }
    }

    public int Count {
      get { return m_Enumerations.Count; }
    }

    public bool IsSynchronized {
      get { return false; }
    }

    public object SyncRoot {
      get { return null; }
    }

    public IEnumerator GetEnumerator() {
      return m_Enumerations.Values.GetEnumerator();
    }
    #endregion

    #region ISymbol Members

    public string Name {
      get { return m_Name; }
      set { m_Name = value; }
    }

    /// <summary>
    /// There is no owner prefix, so the full name is just Name.
    /// </summary>
    public string FullName {
      get { return Name; }
    }

    public string Description {
      get { return ""; }
      set { return; }
    }

    public string Value {
      get { return ""; }
      set { return; }
    }

    public Scope Scope {
      get { return Scope.Global; }
      set { return; }
    }

    public INamedComponent Device {
      get { return null; }
    }
    public string DescriptionAlt {
      get { return ""; }
      set { return; }
    }

    public System.Globalization.CultureInfo PrimaryLanguage {
      get { return null; }
      set { return; }
    }

    public System.Globalization.CultureInfo AlternateLanguage {
      get { return null; }
      set { return; }
    }

    /// <summary>
    /// Returns -1 for every argument, whatever it is.
    /// </summary>
    public int CompareTo(object obj) {
      return -1;
    }

    public object Clone() {
      throw new Exception("The method or operation is not implemented.");
    }
    #endregion

    #region IXmlSerialize Members

    public void ImportXmlAttributes(IXmlTextReaderEx reader) {
    }

    public bool ImportXmlElement(IXmlTextReaderEx reader) {
      if (reader.Name == "EnumVal") {
        // The placeholder name and value are filled in by reader.Import, and the entry is then
        // added under its imported Name, so a repeated EnumVal name throws.
        EgdSymbolEnumerationValue en = new EgdSymbolEnumerationValue("tmp", 0, "");
        reader.Import(en);
        this.Add(en);
        return true;
      }
      return false;
    }

    public void ExportXmlAttributes(IXmlTextWriterEx writer) {
    }

    public void ExportXmlElements(IXmlTextWriterEx writer) {
      IEnumeration[] enumList = new IEnumeration[Count];
      CopyTo(enumList);
      // Sorting uses the entries' own comparison, so exported XML keeps a stable order.
      Array.Sort(enumList);
      foreach (IEnumeration iEn in enumList) {
        // The cast throws InvalidCastException if an IEnumeration of another class was added
        // through Add(IEnumeration).
        EgdSymbolEnumerationValue en = (EgdSymbolEnumerationValue)iEn;
        writer.Export(en, "EnumVal");
      }
    }
    #endregion

    //-------------------------------------------------------------------   Data Members
    IDictionary<string, IEnumeration> m_Enumerations;
    private string m_Name;
  }// class EnumerationList
}
