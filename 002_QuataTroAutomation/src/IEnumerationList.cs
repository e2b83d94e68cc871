using System.ComponentModel;

namespace QuataTro.Automation
{
   /// <summary>
   /// List of enumerations; the indexer is get-only and returns the first enumeration with the
   /// given name.
   /// </summary>
   public interface IEnumerationList : ISymbolList
   {
      // This Get only indexer is DIFFERENT from the get/set indexer in IEnumeration!!
      [Description("Indexes the first IEnumeration instance with the given name in this EnumerationList.")]
      IEnumeration this[string name] { get; }

      // Methods
      /// <summary>
      /// Creates a new Enumeration with the given name and adds it to this EnumerationList.
      /// </summary>
      /// <param name="name">The 'name' of the new 'value-name' pair to be added.</param>
      /// <returns>
      /// A re-usable reference to the new IEnumeration or it's existing instance if found.
      /// </returns>
      IEnumeration Add(string name);
      /// <summary>
      /// Same as Add(name) but also sets the value; an existing enumeration with that name is
      /// reused.
      /// </summary>
      IEnumeration Add( string name, string value );
      void CopyTo(IEnumeration[] array, int index);
      void CopyTo(IEnumeration[] array);
      /// <summary>
      /// Returns the enumerations whose names match the given names.
      /// </summary>
      IEnumeration[] GetSubset( string[] names );
   }
}
