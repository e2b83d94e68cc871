using System;

namespace QuataTro.Automation
{
   /// <summary>
   /// Collection of HMI resources keyed by name.
   /// </summary>
   public interface IHmiResources
   {
      // Operations
      System.Collections.IEnumerator GetEnumerator();

      // This method returns a reference to an IHmiResource whose Name is the name passed-in.
      // The returned reference is "re-usable" in that it can be set by a script writer and there will
      // be a "write-through" to the real data that is stored in this object.
      IHmiResource this[string name] { get; }

      /// <summary>
      /// Adds the given resource, or creates one from a name.
      /// </summary>
      IHmiResource Add(IHmiResource hmiResource);
      IHmiResource Add(string name);
      void Clear();
      bool Contains(string name);
      void Remove(string name);
      void Remove(IHmiResource hmiResource);

      /// <summary>
      /// Save and Open persist the collection.
      /// </summary>
      void Save();
      void Open();

      // Properties
      int Count { get; }
      String[] HmiResourceNames { get; }
      System.Collections.ICollection Resources { get; }
   }
}
