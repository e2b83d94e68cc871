using System;
using System.Collections;

namespace QuataTro.Automation
{
    /// <summary>
    /// This interface defines a symbol list.
    /// </summary>
    public interface ISymbolList : ICollection, ISymbol, IBrowseNamedVar, IBrowseFullNamedVar
    {
        /// <summary>
        /// Get a symbol by its name.
        /// </summary>
        ISymbol this[string name] { get; }

        /// <summary>
        /// A reference to the 'owner' list containing this one.
        /// </summary>
        ISymbolList Owner { get; }

        /// <summary>
        /// Clears this list by removing all contents.
        /// </summary>
        void Clear();

        /// <summary>
        /// Is there a symbol of this name in the list?
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Removes a symbol from the list.
        /// </summary>
        void Remove(string name);

        /// <summary>
        /// Copies the contents of this list to supplied array.
        /// </summary>
        void CopyTo(ISymbol[] array, int index);

        /// <summary>
        /// Copies all items into the array starting at its first slot.
        /// </summary>
        void CopyTo(ISymbol[] array);

        /// <summary>
        /// Gets an array of internal symbol names from its children.
        /// </summary>
        string[] GetNames();

        /// <summary>
        /// Gets an array of internal symbols from its children by its name.
        /// </summary>
        ISymbol[] GetSubset(string[] names);

        /// <summary>
        /// Adds a list by name to the contenst of this one.
        /// </summary>
        ISymbolList AddList(string name);

        /// <summary>
        /// Adds a list to the contenst of this one.
        /// Makes sure list name does not conflict with any variables.
        /// </summary>
        /// <param name="list">List to add.</param>
        /// return added list.
        ISymbolList AddList(ISymbolList list);

        /// <summary>
        /// Adds one symbol to this list.
        /// </summary>
        void Add(ISymbol symbol);

        /// <summary>
        /// The globally most 'parental' list.
        /// </summary>
        ISymbolList GlobalList { get; }

        /// <summary>
        /// A flat list of contents conforming to a type.
        /// </summary>
        IEnumerable FlatList(Type type);

        /// <summary>
        /// A flat list of all contained symbols in this list.
        /// </summary>
        IEnumerable FlatList();
    }

    /// <summary>
    /// Defines an interface for anything that contains a SymbolList.
    /// </summary>
    public interface ISymbolListOwner
    {
        /// <summary>
        /// The symbol list.
        /// </summary>
        ISymbolList Symbols { get; }
    }
}
