using System;
using System.Windows.Forms;

using QuataTro.Automation;

namespace QuataTro.Automation
{
	/// <summary>
	/// Extends IDisposable, so whoever holds a component must dispose it.
	/// </summary>
	public interface IVersionedComponent : ILocatable, INamedComponent, System.IDisposable
	{
		/// <summary>
		/// Retrieve the physical path to the product definition used by this 
		/// implementation
		/// </summary>
		string ProductDefinitionPath { get; }

		/// <summary>
		/// The version that this implementation is written against
		/// </summary>
		string ProductVersion { get; set; }

		/// <summary>
		/// Returns true if the installed version of the product is the correct version
		/// </summary>
		bool IsProductInstalledCorrectly(out string errorText);

		/// <summary>
		/// Returns true if the application has been switched over in read only 
		/// mode, i.e. it has disallowed modifications to any and all documents.
		/// </summary>
		bool ReadOnly { get; }

		/// <summary>
		/// Returns the version of the file last read by the application.
		/// </summary>
		string ReadinVersion { get; }

        /// <summary>
        /// DocumentModificationTime is settable, while ReadFileModifiedTime is read-only.
        /// </summary>
        DateTime DocumentModificationTime { get; set; }

        DateTime ReadFileModifiedTime { get; }

        /// <summary>
        /// Versions are plain strings, so any ordering rule is up to the implementation.
        /// </summary>
        string MinimumCompatibleVersion { get; set; }
        
		event VersionEventHandler VersionEvent;
	
		/// <summary>
		/// Lets callers raise VersionEvent, which C# otherwise allows only inside the implementing
		/// class.
		/// </summary>
		void FireVersionEvent(VersionEventArgs e);


        string BaseCompatibleVersion { get; }

        int BuildNumber { get; set; }

    }
}
