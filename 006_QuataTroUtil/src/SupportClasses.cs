using System;
using System.Text.RegularExpressions;
using System.Collections;

using QuataTro.Automation;

namespace QuataTro.Util
{
	//--------------------------------------------------------------------------------------
	// Version
	//--------------------------------------------------------------------------------------
	[Serializable()]
	public class Version : IXmlSerialize, IXmlSerializable, IComparable
	{
    public const string  XmlElementName = "Version";
    
    /// <summary>
    /// Delegates to CompareTo so that generic sorts such as List&lt;Version&gt;.Sort can use it.
    /// </summary>
    public class VersionComparer : System.Collections.Generic.IComparer<Version>
    {
      public int Compare( Version ver1, Version ver2 )
      {
        return( ver1.CompareTo( ver2 ) );
      }
    }

		protected string m_VersionText;

    private Version m_Version;

		//----------------------------------
		// Constructors
		//----------------------------------
		public Version()
		{
			this.m_VersionText = null;
      this.m_Version = null;
		}

		public Version(Version otherVersion)
		{
			this.m_VersionText = otherVersion.m_VersionText;
      this.m_Version = otherVersion;
		}
		
		public Version(string versionText)
		{
      Version parsedVersion = Version.Parse( versionText );
      this.m_VersionText = parsedVersion.m_VersionText;
      this.m_Version     = parsedVersion;
		}
		
		public static Version Parse(string versionText)
		{
			GEException.CheckForNullOrEmptyArgument(versionText, "versionText");
			// only check first 10 characters as there can be other stuff passed in such as the Revision

			string sVerText;

			if (versionText.Length > 10)
				sVerText = versionText.Substring(0, 10);
			else
				sVerText = versionText;

			// Only the first ten characters are checked, after upper-casing. So "v01.02.03a"
			// passes, and anything after the release letter, such as a revision, is kept but not
			// checked. Text shorter than ten characters fails.
			if (!System.Text.RegularExpressions.Regex.IsMatch(sVerText.ToUpper(), @"^V\d{2}\.\d{2}\.\d{2}[A-Z]$"))
			{
				throw new GEException(BelroBex.InvalidVersion, versionText);
			}
			
			Version newVersion = new Version();
			// Stores the whole input upper-cased, and the properties read fixed offsets from it.
			newVersion.m_VersionText = versionText.ToUpper();
			
			return newVersion;
		}
		
		public static bool TryParse(string versionText, out Version parsedVersion)
		{
			parsedVersion = null;
		
			if (String.IsNullOrEmpty(versionText))
				return false;

			// only check first 10 characters as there can be other stuff passed in such as the Revision

			string sVerText;

			if (versionText.Length > 10)
				sVerText = versionText.Substring(0, 10);
			else
				sVerText = versionText;
			
			if (!System.Text.RegularExpressions.Regex.IsMatch(sVerText.ToUpper(), @"^V\d{2}\.\d{2}\.\d{2}[A-Z]$"))
				return false;
			
			parsedVersion = new Version();
			parsedVersion.m_VersionText = versionText.ToUpper();
			
			return true;
		}

		public static bool IsValidVersionText(string version)
		{
			// Unlike Parse, this matches the whole string, so text with a trailing revision is
			// rejected.
			return System.Text.RegularExpressions.Regex.IsMatch(version.ToUpper(), @"^V\d{2}\.\d{2}\.\d{2}[A-Z]$");
		}
					
		
		//----------------------------------
		// Public Properties
		//----------------------------------
		/// <summary>
		/// Provides read-only access to an integer Major version number
		/// </summary>
		public int Major
		{
			get
			{
				// For "V12.34.56B" this gives Major 12, Minor 34, Patch 56 and Release 'B'.
				return Convert.ToInt32(this.m_VersionText.Substring(1, 2));
			}
		}
		
		public int Minor
		{
			get
			{
				return Convert.ToInt32(this.m_VersionText.Substring(4, 2));
			}
		}
		
		public int Patch
		{
			get
			{
				return Convert.ToInt32(this.m_VersionText.Substring(7, 2));
			}
		}
		
		public bool Alpha
		{
			get
			{
				return this.m_VersionText[9] == 'A';
			}
		}
		
		public bool Beta
		{
			get
			{
				return this.m_VersionText[9] == 'B';
			}
		}
		
		public bool Charlie
		{
			get
			{
				return this.m_VersionText[9] == 'C';
			}
		}

		public char Release
		{
			get
			{
				return this.m_VersionText[9];
			}
		}
		
		public bool Prototype
		{
			get
			{
				// Any release letter other than A, B or C counts as a prototype.
				return !this.Alpha && !this.Beta && !this.Charlie;
			}
		}


		//-------------------------------------
		// Public methods
		//-------------------------------------
		public static implicit operator string(Version inputVersion)
		{
			// A null version converts to a null string.
			if (inputVersion == null)
				return null;

			return inputVersion.m_VersionText;
		}

		public static explicit operator Version(string version)
		{
			Version newVersion = new Version(version);

			return newVersion;
		}
		
		public static bool operator >=(Version ver1, Version ver2) 
		{
			// check major version numbers 
			if (ver1.Major > ver2.Major) return true;
			if (ver1.Major < ver2.Major) return false;
			// major version numbers are equal, check minor version numbers 
			if (ver1.Minor > ver2.Minor) return true;
			if (ver1.Minor < ver2.Minor) return false;
			// minor version numbers are equal, check patch version numbers 
			if (ver1.Patch > ver2.Patch) return true;
			if (ver1.Patch < ver2.Patch) return false;
			// Everything matches up to the version numbers so the release letter must decide
			return (ver1.m_VersionText[9] >= ver2.m_VersionText[9]);
		}

		public static bool operator <(Version ver1, Version ver2)
		{
			return !(ver1 >= ver2);
		}

		public static bool operator <=(Version ver1, Version ver2) 
		{
			// check major version numbers
			if (ver1.Major < ver2.Major) return true;
			if (ver1.Major > ver2.Major) return false;
			// major version numbers are equal
			// check minor version numbers 
			if (ver1.Minor < ver2.Minor) return true;
			if (ver1.Minor > ver2.Minor) return false;
			// minor version numbers are equal
			// check patch version numbers 
			if (ver1.Patch < ver2.Patch) return true;
			if (ver1.Patch > ver2.Patch) return false;
			// Everything matches up to the version numbers so the release letter must decide
			return (ver1.m_VersionText[9] <= ver2.m_VersionText[9]);
		}

		public static bool operator >(Version ver1, Version ver2)
		{
			return !(ver1 <= ver2);
		}

		public static bool operator == (Version ver1, Version ver2) 
		{
			// ReferenceEquals is used so that the null checks do not call this operator again.
			if (object.ReferenceEquals(ver1, null) && object.ReferenceEquals(ver2, null))
				return true;
			if (object.ReferenceEquals(ver1, null) || object.ReferenceEquals(ver2, null))
				return false;

			// Equality compares the whole stored text, including anything past the tenth
			// character, while the ordering operators read only the first ten.
			return (ver1.ToString() == ver2.ToString());
		} 

		public static bool operator !=(Version ver1, Version ver2) 
		{ 
			return !(ver1 == ver2); 
		} 

    public virtual void ImportXmlAttributes( IXmlTextReaderEx reader )
    {
      // Import and export both use the "display" attribute, and the two names must stay in step
      // for a written version to read back.
      this.m_VersionText = reader.AttrToString( "display" );
    }

    public virtual bool ImportXmlElement( IXmlTextReaderEx reader )
    {
      return( false );
    }

    public virtual void ExportXmlAttributes( IXmlTextWriterEx writer )
    {
      writer.WriteAttr( "display", this.m_VersionText );
    }

    public virtual void ExportXmlElements( IXmlTextWriterEx writer )
    {
    }

		public override string ToString()
		{
			return this.m_VersionText;
		}

		public override bool Equals(object obj)
		{
			Version ver = obj as Version;
			if (ver == null)
				return false;
				
			return this.ToString() == ver.ToString();
		}

		public override int GetHashCode()
		{
			// Hashes the same full text that Equals compares, so equal versions get equal hash
			// codes.
			return this.m_VersionText.GetHashCode();
		}
		
		public static int CompareVersions(Version x, Version y)
		{
			// Returns -1 when x sorts before y, 0 when their full texts match, and 1 when x sorts
			// after y. Versions that match in their first ten characters are ordered by full text.
			if (x < y)
				return -1;
				
			if (x == y)
				return 0;
				
			if (x > y)
				return 1;

			return Math.Sign(String.CompareOrdinal(x.ToString(), y.ToString()));
    }
      
    public int CompareTo( object obj )
    {
      // The cast throws InvalidCastException for an object that is not a Version.
      Version y = (Version)obj;
      return( CompareVersions( this, y ) );
    }
	}
}
