using  System.Drawing;
using  System.Collections.Specialized; 
using  System.Reflection;              
using  System.Resources;               
using  System;                         


namespace QuataTro.Util
{
	/// <summary>
	/// Enhanced version of ResourceManager.
	/// </summary>
	public class ResourceManagerEx : System.Resources.ResourceManager
	{
        /// <summary>
        /// An Assembly-based resource manager for resources stored in the callers 
        /// assembly with an invariant culture.
        /// </summary>
        /// <returns>A resource manager for the calling assembly.</returns>
        public static ResourceManagerEx AssemblyResourceManager
        {
            get
            {
                // aceptem recursos en el directori del assembly actual
                ResourceManagerEx rm = null;
                // The cache key is the assembly that calls this getter, so every assembly gets its
                // own manager.
                Assembly asm = Assembly.GetCallingAssembly();

                if( m_AssemblyResMans.Contains( asm ) )
                {
                    rm = ( m_AssemblyResMans[asm] as ResourceManagerEx );
                }
                else
                {
                    // Any failure while looking up or building the manager is swallowed, so the
                    // caller gets null.
                    try
                    {
                        // per defecte el nom del resource es identic al nom de l'assembly
                        string currentAsmBaseName = asm.GetName().Name;

                        // en cerca de la resource que tingui aquest nom
                        string[] resNames = asm.GetManifestResourceNames();
                        string resBaseName = null;

                        // The file extension is cut off and the rest must equal the assembly name
                        // or end with a dot followed by it, so "QuataTro.Util.vb.resources" gives
                        // "QuataTro.Util.vb". If several names match, the last
                        // one wins. A name with no dot throws, and the catch below then returns
                        // null.
                        foreach( string resName in resNames )
						{
							// nomes ens interessa la part inicial, qui esta abans del datatype
							// p.ex. QuataTro.Util.vb.resources
							string s1 = resName.Remove( resName.LastIndexOf('.'), resName.Length - resName.LastIndexOf('.') );
							string s2 = s1.Substring( s1.LastIndexOf( '.' ) + 1 );
							if( s1 == currentAsmBaseName || s1.EndsWith( "." + currentAsmBaseName, StringComparison.Ordinal ) )
							{
                                resBaseName = s1;
							}
						}

                        // si no l'hem trobat, no podem seguir
                        if( resBaseName == null )
                        {
                            // Nothing is cached in this case, so every later call scans the
                            // resource names again.
                            return null;
                        }

                        rm = new ResourceManagerEx( resBaseName, asm );

                        if( rm != null )
                        {
                            // The cache is static and has no lock, so two threads that miss at the
                            // same time can both call Add, and the second Add throws inside the
                            // try.
                            m_AssemblyResMans.Add( asm, rm );
                        }
                    }
                    catch
                    {
                    }
                }

                return( rm );
            }
        }

        public ResourceManagerEx(Type resourceSource) : base( resourceSource )
        {
            // buit.
        }

        public ResourceManagerEx(string baseName, Assembly assembly) : base( baseName, assembly )
        {
            // buit.
        }

        public ResourceManagerEx(string baseName, Assembly assembly, Type usingResourceSet) : base( baseName, assembly, usingResourceSet )
        {
            // buit.
        }


        /// <summary>
        /// Retorna un string a partir d'un Enumerat.
        /// </summary>
        /// <param name="resName">Enumerat.</param>
        /// <returns>String.</returns>
        public string GetString( Enum resName )
        {
            // A value that is not a defined member, such as a combined flag, has no name and gives
            // null rather than throwing. A null enum throws here.
            string resKey = Enum.GetName( resName.GetType(), resName );
            if( resKey == null )
            {
                return null;
            }
            else
            {
                return base.GetString( resKey );
            }
        }

        /// <summary>
        /// Returns null when the text is missing. If the text has bad placeholders, the format
        /// error message followed by the raw text is returned, so the caller never sees the
        /// exception.
        /// </summary>
        public string Format( Enum resName, params object[] args )
        {
            string res = this.GetString( resName );
            string str = null;

            if( res != null )
            {
                try
                {
                    str = string.Format( res, args );
                }
                catch( FormatException e ) 
                {
                    str = e.Message + "-" + res;
                }
            }

            return str;
        }

        /// <summary>
        /// Returns null both when the resource is missing and when it is not an Icon.
        /// </summary>
        public Icon GetIcon( string name )
        {
            return GetObject( name ) as Icon;
        }

        public Icon GetIcon( Enum resName )
        {
            string resKey = Enum.GetName( resName.GetType(), resName );
            if( resKey == null )
            {
                return null;
            }
            else
            {
                return GetIcon( resKey );
            }
        }

        /// <summary>
        /// Returns null both when the resource is missing and when it is not a Bitmap.
        /// </summary>
        public Bitmap GetBitmap( string name )
        {
            return GetObject( name ) as Bitmap;
        }

        public Bitmap GetBitmap( Enum resName )
        {
            string resKey = Enum.GetName( resName.GetType(), resName );
            if( resKey == null )
            {
                return null;
            }
            else
            {
                return GetBitmap( resKey );
            }
        }

        private static HybridDictionary m_AssemblyResMans = new HybridDictionary();  // Cache of ResMan instances.
    } 
} 
