using System;
using System.Globalization;

namespace QuataTro.Automation
{
    /// <summary>
    /// A named, cloneable and comparable symbol that belongs to a device.
    /// </summary>
    public interface ISymbol : IComparable, ICloneable, IBrowseNamedVar, IBrowseFullNamedVar
    {
        /// <summary>
        /// The name of this symbol.  Symbols of the same type at the same level of a
        /// given heiarachy have unique names.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The fully qualified name of this symbol... including the contaiing device.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// A description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// For text like symbols : The text.
        /// Other symbol types may pass a diagnostic string through this 
        /// </summary>
        string Value { get;set;}

        /// <summary>
        /// The scope of this symbol.
        /// </summary>
        Scope Scope { get;set; }

        /// <summary>
        /// The device on which the definition of this symbol was
        /// retrieved.
        /// </summary>
        INamedComponent Device { get;}

        /// <summary>
        /// Description in the alternate language; AlternateLanguage gives its culture.
        /// </summary>
        string DescriptionAlt { get; set; }
        CultureInfo PrimaryLanguage { get; set; }
        CultureInfo AlternateLanguage { get; set; }
    }
}
