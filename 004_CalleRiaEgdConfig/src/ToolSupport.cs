using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	public class ToolSupport : HasLastConfigErrorBase, IToolSupport
	{
		#region WinApi Interops
		[StructLayout(LayoutKind.Sequential)]
		private struct CopyData
		{
			public int dwData;
			public int cbData;
			public string lpData;
		}
		[DllImport("user32.dll")]
		private static extern long SendMessageTimeout(IntPtr  hWnd, uint msgtype, uint wparm, ref CopyData lparm, uint flags, uint timeout, ref IntPtr result);

		private const int SH_SHOW = 5;
        private const int SH_RESTORE = 9 ;

		[DllImport("user32.dll")]
		private static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int show);

		private const int WM_COPYDATA = 74;
		private const int SIGNATURE = 22;
		#endregion

		private const string m_EMTName = "EGD Management Tool";

		#region EGD Command Line Args

		public const string EGDDeviceCmdArgKey = "EGDDEVICE";
		private const string m_EGDActionKey = "EGDACTION";
        public const string EGDCollectionCmdArgKey = "EGDCOLLECTION";
		private const string m_EGDActionKeyAdd = "ADD";
		private const string m_EGDActionKeyDelete = "DELETE";
		private const string m_EGDActionKeyModify = "MODIFY";

		internal const char m_EGDArgInternalSeperatorChar = ':';

		#endregion EGD Command Line Args

		#region EquipmentCenter Directories

		public static string OperatorToolsDirName = "OperatorTools";

		#endregion EquipmentCenter Directories

		private EgdCfgClient m_EgdCfgClient = null;
		protected ListDictionary m_ProcessContextList = new ListDictionary();
		private RegistryKey m_Reg = Registry.LocalMachine;
		protected string RegistrationToolRoot = @"Software\MivaLor\EgdCoeCfgLib\ToolRegistration";

		#region EGD Cmd Line Arg Helpers

		public ToolSupport()
		{
		}

		protected string QuoteString( string value )
		{
			// if already quoted then do not quote again
			if ( value.IndexOf( "\"" ) > -1 )
			{
				return value;
			}

			// if no spaces then do not have to quote
			if ( value.IndexOf( " " ) > -1 )
			{
				return "\"" + value + "\"";
			}
			return value;
		}

		private string UnQuoteString( string value )
		{
			string na = value;

			if ( na == string.Empty )
			{
				return string.Empty;
			}
			if ( na[ 0 ] == '"' )
			{
				na = na.Remove( 0, 1 );
			}
			if ( na[ na.Length - 1 ] == '"' )
			{
				na = na.Remove( na.Length - 1, 1 );
			}
			return na;
		}

		private string GetArgProducerID( string args )
		{
			if ( args.Length == 0 )
			{
				return string.Empty;
			}

			string upperArgStr = args.ToUpper();
			char[] sep = new char[]{' '};
			// Only spaces split the argument string, so a tab-separated device argument stays
			// joined to its neighbour. The first chunk that contains the key wins.
			string[] chunks = upperArgStr.Split( sep );
			int i;
			int p;

			// scan the string looking for the ProducerID
			for( i = 0 ; i < chunks.GetLength( 0 ) ; i++ )
			{
				// IndexOf matches the key anywhere in a chunk, so a prefix such as "/EGDDEVICE:5"
				// is also accepted.
				p = chunks[ i ].IndexOf( EGDDeviceCmdArgKey );
				if ( p > -1 )
				{
					// Skips the key and one separator character, so "EGDDEVICE:17" yields "17".
					// The value comes from the upper-cased string, so any letters in it are
					// returned in upper case.
					return chunks[i].Substring( p + EGDDeviceCmdArgKey.Length + 1 );
				}
			}

			return string.Empty;
		}

		#endregion EGD Cmd Line Arg Helpers

		#region IToolSupport Implementation

		/////////////////////////////////////////////////////////////////////

		/// <summary>
        /// Get the EGD command line arg action type.
		/// </summary>
		/// <param name="args">The args string.</param>
		/// <returns>The EGD command line arg action type.</returns>
		public virtual EgdCmdArgsActionType GetActionType( string[] args )
		{
			if ( args == null || args.Length == 0 )
			{
				return EgdCmdArgsActionType.NONE;
			}
			foreach( string arg in args )
			{
				// Each args element is further split on spaces and tabs, so one element may carry
				// several key:value pairs.
				string[] chunks = arg.Split( ' ', '\t' );

				foreach( string arg2 in chunks )
				{
					// The key is matched without regard to case, anywhere in the chunk. Only the
					// text after the first ':' is compared; anything after a second ':' is
					// dropped.
					if ( arg2.ToUpper().IndexOf( m_EGDActionKey ) != -1 )
					{
						// split out key and value
						string[] vals = arg2.Split( ':' );

						if ( vals.Length < 2 )
						{
							// break only leaves the inner loop for this element. Later elements of
							// args are still scanned.
							break;
						}
						if ( string.Compare( vals[1], m_EGDActionKeyAdd, true ) == 0 )
						{
							return EgdCmdArgsActionType.ADD;
						}
						if ( string.Compare( vals[1], m_EGDActionKeyDelete, true ) == 0 )
						{
							return EgdCmdArgsActionType.DELETE;
						}
						if ( string.Compare( vals[1], m_EGDActionKeyModify, true ) == 0 )
						{
							return EgdCmdArgsActionType.MODIFY;
						}
					}
				}
			}
			return EgdCmdArgsActionType.NONE;
		}

		/// <summary>
		/// Get the producer id from the command line args.
		/// </summary>
		/// <param name="args">The args string.</param>
		/// <returns>The producer id.</returns>
		public virtual string GetProducerID( string[] args )
		{
			uint testProducerId = 0;
			if ( args == null || args.Length == 0 )
			{
                return string.Empty;
			}
			foreach( string arg in args )
			{
				string[] chunks = arg.Split( ' ', '\t' );

				foreach( string arg2 in chunks )
				{
					// The first chunk containing the device key decides the result, whether that
					// value is valid or not.
					if ( arg2.ToUpper().IndexOf( EGDDeviceCmdArgKey ) != -1 )
					{
						// split out key and value
						string[] vals = arg2.Split( ':' );

						if ( vals.Length < 2 )
						{
							// Incorrect format
							break;
						}
						// The value is only checked by ParseProducerId and then returned as
						// written, not in a normalised form. An invalid value makes the whole call
						// return empty, and later chunks are not tried.
						this.EgdCfgClient.ParseProducerId( vals[ 1 ], ref testProducerId );
						if ( this.EgdCfgClient.IsError() )
						{
							// Invalid ProducerID
							return string.Empty;
						}
						else
						{
							// Value Okay
							return vals[1];
						}
					} // if arg2
				} // foreach arg2
			} // foreach arg
			// key not found
			return string.Empty;
		}

		/// <summary>
		/// Get the collection name from the command line args.
		/// </summary>
		/// <param name="args">The args string.</param>
		/// <returns>The collection name.</returns>
		public virtual string GetCollectionNameFromArgs( string[] args )
		{
			if ( args == null || args.Length == 0 )
			{
                return string.Empty;
			}
			foreach( string arg in args )
			{
				string[] chunks = arg.Split( ' ', '\t' );

				foreach( string arg2 in chunks )
				{
					if ( arg2.ToUpper().IndexOf( EGDCollectionCmdArgKey ) != -1 )
					{
						// split out key and value
						string[] vals = arg2.Split( ':' );

						if ( vals.Length < 2 )
						{
							// Incorrect format
							break;
						}
						// Value Okay
						return vals[ 1 ];
					} // if arg2
				} // foreach arg2
			} // foreach arg
			// key not found
			return string.Empty;
		}

		/// <summary>
		/// Gets a reference to an EgdCfgClient that has loaded cfg data.
		/// </summary>
		public EgdCfgClient EgdCfgClient
		{
			get
			{
				if ( m_EgdCfgClient == null )
				{
					// The client is created on first use and loaded from the registry. It stays
					// inactive, and the same instance is reused for every later call.
					m_EgdCfgClient = new EgdCfgClient( true );
					m_EgdCfgClient.Active = false;
					m_EgdCfgClient.Server.LoadFromRegistry();
                    m_EgdCfgClient.Server.UserAgent = System.Windows.Forms.Application.ProductName;
                }

				return m_EgdCfgClient;
			}
		}

		/// <summary>
		/// This routine retrieves an EGD Gui device interface for the given producer id.
		/// </summary>
		/// <param name="producerId">The producer id.</param>
		/// <returns>An EGD Gui device interface for the given producer id.</returns>
		public virtual IEgdGuiDevice GetGuiDevice( uint producerId )
		{
			IEgdGuiDevice guiDevice = this.EgdCfgClient.GetObject( EgdConfigDocType.GuiDevice, producerId ) as IEgdGuiDevice;

			if ( this.EgdCfgClient.IsError() )
			{
				throw new ConfigStatusException( this.EgdCfgClient.LastError );
			}
			return guiDevice;
		}

		/// <summary>
		/// Gets the list of paths of a particular producer ID.
		/// </summary>
		/// <param name="producerId">The producer id.</param>
		/// <param name="pathContainsProdIdCallback">A callback method to test if a given directory path contains the given producer id.</param>
		/// <param name="seedFilePaths">The seed paths.</param>
		/// <param name="searchSubDirectories">Search sub directories for matching producer id</param>
		/// <param name="parentDirectoryLevels">Number of parent directory levels to look for matching producer id</param>
		/// <param name="findFirstOnly">Stop search at first match of producer id</param>
		/// <param name="containsFilePattern">Only include directories that contain a file of this pattern</param>
		/// <returns>The list of paths.</returns>
		public virtual StringCollection GetPath( uint producerId, PathContainsProducerIdHandler pathContainsProdIdCallback, ArrayList seedFilePaths, bool searchSubDirectories, int parentDirectoryLevels, bool findFirstOnly, string containsFilePattern )
		{
            // The keys compare case-insensitively, so the same folder in different case is stored
            // once. The result comes back in sorted order, not discovery order.
            SortedList pathSortedList = new SortedList( new CaseInsensitiveComparer() );
            string firstSeedPath = "";

            IEgdGuiDevice guiDevice = null;
            // A failed device lookup is swallowed, and matching carries on with an empty device
            // name. In that case the callback must rely on producerId alone.
            try { guiDevice = GetGuiDevice( producerId ); }
            catch { }
            string devName = ""; if ( guiDevice != null ) { devName = guiDevice.Name; }

			int i;
			string path;
			string dir;

			for ( i = 0; i < seedFilePaths.Count; i++ )
			{
				path = seedFilePaths[ i ] as string;

				if ( path != null && path.Length > 0 )
				{
					dir = path;

					// A seed may be a file path. Its containing folder is searched instead.
					if ( !System.IO.Directory.Exists( path ) )
					{
						dir = System.IO.Path.GetDirectoryName( path );
					}
					if ( dir != null && dir != "" && System.IO.Directory.Exists( dir ) )
					{
						// Use first seed path as start location for later checking subdirectories
						if ( firstSeedPath == "" )
						{
							firstSeedPath = dir;
						}
						// See if this directory has one or more supported files and matching prodID files in it
						if ( SearchDirectory( dir, producerId, devName, pathContainsProdIdCallback, containsFilePattern ) )
						{
							// found a matching dir ... save it
							if ( !pathSortedList.Contains( dir ) )
							{
								pathSortedList.Add( dir, dir );
							}
							if ( findFirstOnly && pathSortedList.Count > 0 )
							{
								// found one path and only need 1 so break
								return SortedListToStringCol( pathSortedList );
							}
						}
					}
				}
			}

			if ( searchSubDirectories )
			{
				// Search other sub directories contained within any of the other search paths for a file or directory with the device name
				if ( firstSeedPath == "" )
				{
					// if no where to start the search then start from current directory of executing EXE
					firstSeedPath = System.Environment.CurrentDirectory;
				}
				foreach( string chkDir in GetAllSubDirectories( firstSeedPath ) )
				{
					if ( SearchDirectory( chkDir, producerId, devName, pathContainsProdIdCallback, containsFilePattern ) )
					{
						// found a matching dir ... save it
						if ( !pathSortedList.Contains( chkDir ) )
						{
							pathSortedList.Add( chkDir, chkDir );
						}
						if ( findFirstOnly && pathSortedList.Count > 0 )
						{
							// found one path and only need 1 so break
							return SortedListToStringCol( pathSortedList );
						}
					}
				}

				// Search subdirectories contained within parent directory of search paths for a file or directory with the device name
				if ( parentDirectoryLevels > 0 )
				{
					string pDir = firstSeedPath;

					// Climbs up to parentDirectoryLevels folders but stops at the drive root. For
					// example, from C:\a\b with 5 levels it stops at C:\.
					for( int i2 = 0 ; i2 < parentDirectoryLevels ; i2++ )
					{
						if ( pDir == System.IO.Path.GetPathRoot( pDir ) )
						{
							// already at root directory
							break;
						}
						pDir = System.IO.Path.GetDirectoryName( pDir );
					}
					foreach( string chkDir in GetAllSubDirectories( pDir ) )
					{
						// Folders under the first seed were already checked in the step above, so
						// they are skipped here. StartsWith is case-sensitive, though, so a case
						// mismatch can make them checked twice.
						if ( !chkDir.StartsWith( firstSeedPath ) )
						{
							if ( SearchDirectory( chkDir, producerId, devName, pathContainsProdIdCallback, containsFilePattern ) )
							{
								// found a matching dir ... save it
								if ( !pathSortedList.Contains( chkDir ) )
								{
									pathSortedList.Add( chkDir, chkDir );
								}
								if ( findFirstOnly && pathSortedList.Count > 0 )
								{
									// found one path and only need 1 so break
									return SortedListToStringCol( pathSortedList );
								}
							}
						}
					}
				}
			}
            return SortedListToStringCol(pathSortedList);
		}

		private StringCollection SortedListToStringCol( SortedList list )
		{
            StringCollection pathCol = new StringCollection();

            foreach( string key in list.Keys )
            {
                pathCol.Add( key );
            }
            return pathCol;
		}
		
		/// <summary>
		/// The walk is recursive and depth-first, parent first. An unreadable folder is skipped
		/// silently along with everything under it.
		/// </summary>
		private string[] GetAllSubDirectories( string path )
		{
			ArrayList dirs = new ArrayList();
			string[] chkDirs = null;

			try { chkDirs = Directory.GetDirectories( path ); }
			catch { }

			if ( chkDirs != null )
			{
				foreach (string chkDir in chkDirs)
				{
					dirs.Add (chkDir);
					dirs.AddRange (GetAllSubDirectories (chkDir));
				}
			}
			return dirs.ToArray( typeof( string ) ) as string[];
		}

		private bool SearchDirectory ( string dirPath, uint producerId, string devName, PathContainsProducerIdHandler pathContainsProdIdCallback, string containsFilePattern )
		{
			if ( dirPath == null || dirPath == "" )
			{
				return false;
			}
			// When a pattern is given, a folder that cannot be listed or has no matching file is
			// rejected before the callback runs.
			if ( containsFilePattern != null && containsFilePattern != "" )
			{
				// Get the search type path from supplied type parameter
				string[] typeFiles = null;
				try { typeFiles = System.IO.Directory.GetFiles( dirPath, containsFilePattern ); }
				catch { }

				if ( typeFiles == null || typeFiles.Length == 0 )
				{
					// This dir has no supported type files so don't search it
					return false;
				}
			}
			return pathContainsProdIdCallback( producerId, devName, dirPath );
		}

		/// <summary>
		/// Handles the process exit event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		protected void ProcessExited( object sender, EventArgs e )
		{
			// The given process has exited.
			Process process = sender as Process;
			try
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport ProcessExited called, PID=" + ( process == null ? "null" : process.Id.ToString() ) );

				if ( process == null )
				{
					return;
				}
				ProcessContext[] pcList;

				// need to lock list down while enumerating
				bool lockTaken = false;
				object syncObj = null;
				try
				{
					Monitor.Enter( syncObj = m_ProcessContextList.SyncRoot, ref lockTaken );
					{
						// critical code section

						pcList = new ProcessContext[ m_ProcessContextList.Count ];
						// The entries are copied to an array first, because removing from the
						// dictionary while enumerating it would throw.
						m_ProcessContextList.Values.CopyTo( pcList, 0 );

						for( int i = 0 ; i < pcList.Length ; i++ )
						{
							// Every context whose PID matches the exited process is removed and
							// disposed.
							if ( pcList[ i ].PID == process.Id )
							{
								// remove from list
								RemoveProcessContext( pcList[ i ].key );
							}
						}
					}
				}
				finally
				{
					// Ensure that the lock is released.
					if ( lockTaken )
						Monitor.Exit( syncObj );
				}
			}
			catch( Exception ex )
			{
				// This is a catch-all so that an exception raised on the exit event never escapes
				// the handler. It is only traced.
				if ( ex is System.Runtime.CompilerServices.RuntimeWrappedException )
				{
					CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport ProcessExited handler had non-.NET exception." );
				}
				else
				{
					CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport ProcessExited handler exception: " + ex.ToString() );
				}
			}
		}

		private ProcessContext GetProcessContext( string key )
		{
			ProcessContext pc = null;

			// need to lock list down while reading
			bool lockTaken = false;
			object syncObj = null;
			try
			{
				Monitor.Enter( syncObj = m_ProcessContextList.SyncRoot, ref lockTaken );
				{
					// critical code section

					pc = (ProcessContext)m_ProcessContextList[key];
				}
			}
			finally
			{
				// Ensure that the lock is released.
				if ( lockTaken )
					Monitor.Exit( syncObj );
			}
			return pc;
		}

		private void AddProcessContext( ProcessContext pc )
		{
			CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport AddProcessContext called with key=" + pc.key + " PID=" + pc.PID );

			// need to lock list down while updating
			bool lockTaken = false;
			object syncObj = null;
			try
			{
				Monitor.Enter( syncObj = m_ProcessContextList.SyncRoot, ref lockTaken );
				{
					// critical code section

					if ( m_ProcessContextList.Contains( pc.key ) )
					{
						RemoveProcessContext( pc.key );
					}
					m_ProcessContextList.Add( pc.key, pc );
				}
			}
			finally
			{
				// Ensure that the lock is released.
				if ( lockTaken )
					Monitor.Exit( syncObj );
			}
		}

		private void RemoveProcessContext( string key )
		{
			// The context is fetched before it is removed, so it can be disposed after the lock is
			// released. Disposing a key that is absent does nothing.
			ProcessContext pc = GetProcessContext( key );

			if ( CoeTrace.TraceVerbose )
			{
				string pid = pc == null ? "null" : pc.PID.ToString();
				string pname = pc == null ? "null" : pc.ProcessName;
				CoeTrace.WriteLine( "ToolSupport RemoveProcessContext called with key=" + key + " PID=" + pid + " Name=" + pname );
			}
			else if ( CoeTrace.TraceInfo )
			{
				CoeTrace.WriteLine( "ToolSupport RemoveProcessContext called with key=" + key );
			}

			// need to lock list down while updating
			bool lockTaken = false;
			object syncObj = null;
			try
			{
				Monitor.Enter( syncObj = m_ProcessContextList.SyncRoot, ref lockTaken );
				{
					// critical code section

					m_ProcessContextList.Remove( key );
				}
			}
			finally
			{
				// Ensure that the lock is released.
				if ( lockTaken )
					Monitor.Exit( syncObj );
			}

			if ( pc != null )
			{
				pc.Dispose();
			}
		}

		public virtual Process CreateProcess( string toolPath, string cmdarg )
		{
			Process pr = new Process();

            try
            {
                // Create the process.
			    // Now register the handler for process.
				pr.StartInfo.CreateNoWindow = false;
                pr.StartInfo.FileName = toolPath;
                pr.StartInfo.UseShellExecute = false;
                // The whole argument string is wrapped in quotes when it contains a space and no
                // quote. That turns several arguments into one for the child process.
                pr.StartInfo.Arguments = QuoteString( cmdarg );
				// Exit events are needed so that ProcessExited can drop this process's context.
				pr.EnableRaisingEvents = true;
				pr.Exited += new EventHandler(ProcessExited);
                pr.Start();
		    }
            catch (Exception ex)
            {
                this.SetLastError(ex);
                pr = null;
            }

            return pr;
		}


		#endregion IToolSupport Implementation 

		/// <summary>
		/// Check for presence of EMT tool in Registry
		/// </summary>
		public bool IsEMTRegistered
		{
			get
			{
				return IsToolRegistered( m_EMTName );
			}
		}

		/// <summary>
		/// True if the specified tool name is registered.
		/// </summary>
		/// <param name="toolName">The tool name.</param>
		/// <returns>True if the specified tool name is registered.</returns>
		public virtual bool IsToolRegistered( string toolName )
		{
			RegistryKey reg = null;
			try
			{
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolName );

				if ( reg == null )
				{
					return false;
				}
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
			return true;
		}

		/// <summary>
		/// Get the specified tool application path in the registry.
		/// </summary>
		/// <param name="toolName">The tool name.</param>
		/// <returns>The tool application path.</returns>
		public string GetAppPath( string toolName )
		{
			RegistryKey reg = null;
			string toolPath = string.Empty;

			try
			{
				this.ClearLastError();
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolName );

				if ( reg == null )
				{
					this.SetLastError(  ConfigStatusCode.NAMED_OBJECT_NOT_FOUND,
                        EgdCoeConfigResources.ErrorMsgToolNotRegistered,
						toolName );
					return toolPath;
				}
				toolPath = ( string ) reg.GetValue( "ApplicationPath" );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
			return toolPath;
		}

		/// <summary>
		/// Get the specified tool process name in the registry.
		/// </summary>
		/// <param name="toolName">The tool name.</param>
		/// <returns>The tool process name.</returns>
		public string GetProcessName( string toolName )
		{
			RegistryKey reg = null;
			string processName = string.Empty;

			try
			{
				this.ClearLastError();
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolName );

				if ( reg == null )
				{
					this.SetLastError( ConfigStatusCode.NAMED_OBJECT_NOT_FOUND,
                        EgdCoeConfigResources.ErrorMsgToolNotRegistered,
						toolName );
					return processName;
				}
				processName = ( string ) reg.GetValue( "ProcessName" );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
			return processName;
		}
		
		/// <summary>
		/// Get the specified tool process if one is running.
		/// </summary>
		/// <param name="toolname">The tool name.</param>
		/// <param name="args">The args string to launch the tool if the instance is not running.</param>
		/// <returns>The running tool process or null if not running</returns>
		public Process GetProcess( string toolname, string args )
		{
			RegistryKey reg = null;
			string HasInstanceKey = null;

			try
			{
				this.ClearLastError();
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolname );

				string argPID = GetArgProducerID( args );
				string regPName = null;
				string regSingleInstance = null;
				if ( reg != null )
				{
					regPName = ( string ) reg.GetValue( "ProcessName" );
					regSingleInstance = ( string ) reg.GetValue( "SingleInstance" );
				}

				if ( regSingleInstance != null && regPName != null )
				{
					if ( regSingleInstance.ToUpper() == "TRUE" )
					{
						// Single-instance tools are keyed by upper-cased process name only. Other
						// tools are keyed by process name plus ':' plus device id, matching the
						// keys made when launching.
						HasInstanceKey = regPName.ToUpper();
					}
					else
					{					
						// Check if producerID is also stored as part of the name
						HasInstanceKey = regPName.ToUpper() + ':' + argPID;
					}
				}

				if ( HasInstanceKey != null && m_ProcessContextList.Contains( HasInstanceKey ) )
				{
					ProcessContext pc = GetProcessContext( HasInstanceKey );

					return pc == null ? null : pc.RunningProcess;
				}
				else
				{
					return null;
				}
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
			return null;
		}

		/// <summary>
		/// Boolean that indicates if a Tool is "single instanced", meaning only
		/// one process for the tool can be running at any time.
		/// </summary>
		/// <param name="toolName">The tool name.</param>
		/// <returns>True if the specified tool name is registered as single instance.</returns>
		public bool IsSingleInstance( string toolName )
		{
			RegistryKey reg = null;
			string flag = "FALSE";

			try
			{
				this.ClearLastError();
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolName );

				if ( reg == null )
				{
					this.SetLastError( ConfigStatusCode.NAMED_OBJECT_NOT_FOUND,
                        EgdCoeConfigResources.ErrorMsgToolNotRegistered,
                        toolName );
					return false;
				}
				flag = ( string ) reg.GetValue( "SingleInstance" );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}

			// flag is null when the key lacks SingleInstance, and that counts as not single
			// instance.
			return ( flag != null && flag.ToUpper() == "TRUE" );
		}

		/// <summary>
		/// Set the cmd args for the given registered tool for test and feedback purposes.
		/// </summary>
		/// <param name="toolName">The tool name.</param>
        /// <param name="args">The cmd args string.</param>
		public void TestSetArgFeedback( string toolName, string args )
		{
			RegistryKey reg = null;
			try
			{
				reg = m_Reg.CreateSubKey( this.RegistrationToolRoot + @"\" + toolName );
				reg.SetValue( "ArgsReceived", args );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
		}

		/// <summary>
		/// Get the cmd args for the given registered tool for test and feedback purposes.
		/// </summary>
		/// <param name="toolName">The tool name.</param>
		/// <returns>The cmd args string.</returns>
		public string TestGetArgFeedback( string toolName )
		{
			RegistryKey reg = null;
			string args = string.Empty;

			try
			{
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolName );

				if ( reg == null )
				{
					this.SetLastError( ConfigStatusCode.NAMED_OBJECT_NOT_FOUND,
                        EgdCoeConfigResources.ErrorMsgToolNotRegistered,
						toolName );
					return args;
				}
				args  = ( string ) reg.GetValue( "ArgsReceived" );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
			return args;
		}

		/// <summary>
		/// Register the given tool with the given name.
        /// This writes to the "HKEY_LOCAL_MACHINE\Software\MivaLor\EgdCoeCfgLib\ToolRegistration\<ToolName>".
		/// </summary>
		/// <param name="toolName">The tool name.</param>
		/// <param name="toolPath">The tool application path.</param>
		/// <param name="singleInstance">Sets if the tool is single instance or not.</param>
		/// <param name="processName">Sets the tool process name.</param>
		public void RegisterTool( string toolName, string toolPath, bool singleInstance, string processName )
		{
			RegistryKey reg = null;

			try
			{
				reg = m_Reg.CreateSubKey( this.RegistrationToolRoot + @"\" + toolName );
				reg.SetValue( "ApplicationPath", toolPath );
				reg.SetValue( "SingleInstance", singleInstance.ToString() );
				reg.SetValue( "ProcessName", processName.ToString() );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
		}

		/// <summary>
		/// UnRegister the given tool with the given name.
		/// </summary>
		/// <param name="toolName">The name of the tool to unregister.</param>
        /// <remarks>This routine deletes the key "HKEY_LOCAL_MACHINE\Software\MivaLor\EgdCoeCfgLib\ToolRegistration\<ToolName>".</remarks>
        public void UnRegisterTool(string toolName)
		{
			try
			{
				m_Reg.DeleteSubKey( this.RegistrationToolRoot + @"\" + toolName );
			}
			catch( Exception ex )
			{
                this.SetLastError(ex);
			}
		}

		private string[] GetRegisteredToolNames( RegistryKey registrationToolRootKey )
		{
			if ( registrationToolRootKey == null ) { return new string[0]; }

			string[] allToolRegKeys = registrationToolRootKey.GetSubKeyNames();
			ArrayList toolRegKeys = new ArrayList();

			foreach ( string toolRegKey in allToolRegKeys )
			{
				RegistryKey toolSubRegKey = null;
				try
				{
					toolSubRegKey = registrationToolRootKey.OpenSubKey( toolRegKey );

					if ( toolSubRegKey != null )
					{
						// If this toolSubRegKey does not have a 'ProcessName' entry
						// it is not a registered tool so don't include it
						object val = toolSubRegKey.GetValue( "ProcessName" );
						// Keys without a ProcessName are not treated as tools and are left out of
						// every list and count.
						if ( val == null || val.ToString() == "" ) { continue; }
						toolRegKeys.Add( toolRegKey );
					}
				}
				catch( Exception e )
				{
					this.SetLastError( ConfigStatusCode.RegistryError, e.Message );
				}
				finally
				{
					if( toolSubRegKey != null )
					{
						toolSubRegKey.Close();
					}
				}
			}
			return ( string[] )toolRegKeys.ToArray( typeof( string ) );
		}

        /// <summary>
        /// Returns number of tools registered in registry at [HKEY_LOCAL_MACHINE\Software\MivaLor\EgdCoeCfgLib\ToolRegistration].
        /// </summary>
        public int GetNumberOfToolsRegistered
		{
			get
			{
				RegistryKey reg = null;
                try
				{
					reg = m_Reg.OpenSubKey( this.RegistrationToolRoot );

					if ( reg == null )
					{
						return 0;
					}
					string[] toolNames = this.GetRegisteredToolNames( reg );
					if ( toolNames == null || toolNames.Length == 0 ) { return 0; }
					// The EMT is not counted, assuming it is among the names. If EMT is registered
					// without a ProcessName it is not in the list, and the count comes out one
					// low.
					if ( this.IsEMTRegistered ) { return toolNames.Length - 1; }
					return toolNames.Length;
				}
				catch( Exception e )
				{
					this.SetLastError( ConfigStatusCode.RegistryError, e.Message );
				}
				finally
				{
					if ( reg != null )
					{
						reg.Close();
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Fills an array of Strings with the names of the tools that are registered.
		/// </summary>
		/// <returns>The names of the tools that are registered.</returns>
		public string[] GetToolsRegistered()
		{
			RegistryKey reg = null;

			try
			{
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot );

				if ( reg == null )
				{
					return new string[ 0 ];
				}
				string[] toolNames = this.GetRegisteredToolNames( reg );

				if ( this.IsEMTRegistered )
				{
					// return all but the EMT
					int i = 0;
					// The array is sized for one less than the count. If the EMT key lacks a
					// ProcessName, the i < len guard stops an overflow, and found being false
					// makes the full list be returned.
					string[] names2 = new string[ toolNames.Length - 1 ];
					bool found = false;
					int len = names2.Length;

					for( int jj = 0 ; jj < toolNames.GetLength( 0 ) ; jj++ )
					{
						if ( string.Compare( toolNames[ jj ], m_EMTName, true ) != 0 )
						{
							if ( i < len )
							{
								names2[ i++ ] = toolNames[ jj ];
							}
						}
						else
						{
							found = true;
						}
					}
					if ( found )
					{
						return names2;
					}
					else
					{
						return toolNames;
					}
				}
				else // no EMT so just return all registered tools
				{
					return toolNames;
				}
			}
			catch( Exception e )
			{
				this.SetLastError( ConfigStatusCode.RegistryError, e.Message );
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
			}
			return new string[ 0 ];
		}

		/// <summary>
        /// Launches a registered tool app with cmd args by its registered name.
		/// </summary>
		/// <param name="toolName">The name of the tool app to launch.</param>
		/// <param name="cmdarg">The cmd args to send to the process.</param>
		/// <remarks>If already instantiated, this routine will just pop to the front.</remarks>
		public virtual void LaunchToolByName( string toolName, string cmdarg )
		{
			try
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport LaunchToolByName(" + toolName + "," + cmdarg + ") starting." );

				ReallyLaunchToolByName( toolName, cmdarg );
			}
			catch( Exception ex )
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport LaunchToolByName exception:" + ex );
                this.SetLastError(ex);
			}
			finally
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport LaunchToolByName(" + toolName + "," + cmdarg + ") complete with status=" + this.LastError );
			}
		}

		private void ReallyLaunchToolByName( string toolName, string cmdarg )
		{
			ClearLastError();

			RegistryKey reg = null;
			string argPID = string.Empty;
			string ToolPath = string.Empty;
			string ProcessName = string.Empty;
			string SingleInstance = string.Empty;
			string searchkey = string.Empty;
			try
			{
				reg = m_Reg.OpenSubKey( this.RegistrationToolRoot + @"\" + toolName );

				if ( reg == null )
				{
					this.SetLastError( ConfigStatusCode.NAMED_OBJECT_NOT_FOUND,
                        EgdCoeConfigResources.ErrorMsgToolNotRegistered,
						toolName );
					return;
				}
				argPID = GetArgProducerID( cmdarg );
				ToolPath = ( string ) reg.GetValue( "ApplicationPath" );
				ProcessName = ( string ) reg.GetValue( "ProcessName" );
				SingleInstance = ( string ) reg.GetValue( "SingleInstance" );

				if ( CoeTrace.TraceVerbose )
				{
					string str = String.Format( "ToolSupport LaunchToolByName({0},{1}) producerID={2} toolpath={3} processname={4} single={5}", toolName, cmdarg, argPID, ToolPath, ProcessName, SingleInstance );
					CoeTrace.WriteLine( str );
				}
			}
			catch( Exception ex )
			{
				string msg = string.Format( EgdCoeConfigResources.ErrorMsgToolNotRegistered, toolName );

				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName called for tool " + toolName + " but enountered excpetion reading registry: " + ex );
                this.SetLastError(ex, ConfigStatusCode.NAMED_OBJECT_NOT_FOUND, msg);
				return;
			}
			finally
			{
				if ( reg != null )
				{
					reg.Close();
				}
				reg = null;
			}
			
			// The registry is closed before these checks. A missing ApplicationPath gives null,
			// which File.Exists treats as not found.
			if ( !File.Exists( ToolPath ) )
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName Tool executable " + ToolPath + " was not found!" );
				this.SetLastError( ConfigStatusCode.NAMED_OBJECT_NOT_FOUND,
                    EgdCoeConfigResources.ErrorMsgToolRegistrationNoAppFound );
				return;
			}
            if ( ProcessName == null || ProcessName == string.Empty )
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName called for tool " + toolName + " but process name is null or empty!" );
                this.SetLastError(ConfigStatusCode.INVALID_DATA,
                    EgdCoeConfigResources.ErrorMsgToolRegistrationNoProcessName,
					toolName );
				return;
			}
			// A missing SingleInstance value leaves this null, which counts as not single instance.
			if ( SingleInstance != null && SingleInstance.ToUpper() == "TRUE" )
			{
				// check for an existing instance once key has been established
				if ( LaunchSingleInstanceProcess( ProcessName, ToolPath, cmdarg, argPID ) )
				{
					return;
				}
			}
			else
			{
				// Check if producerID is also stored as part of the name
				searchkey = ProcessName.ToUpper() + ':' + argPID;

				ProcessContext pc = this.GetProcessContext( searchkey );

				if ( pc != null )
				{
					try
					{
						// Refresh throws if the process has exited. That falls through to starting
						// a new copy.
						pc.RunningProcess.Refresh();
						this.DisplayApplication( pc.WindowHandle );
						SendMessage( pc.WindowHandle, cmdarg );
						this.ClearLastError();
						return;
					}
					catch( Exception ex )
					{
						CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName exception re-launching MultiInstance process:" + ex );
						if ( ! this.IsError() )
						{
							this.SetLastError( ex, ConfigStatusCode.NAMED_OBJECT_NOT_FOUND );
						}
                    }
                }
                try
				{
					// Create the process.
					// Now register the handler for process.
                    Process p = CreateProcess(ToolPath, cmdarg);

					// Without a device id the new process is started but not tracked, and an error
					// is still recorded.
					if ( p != null && argPID != string.Empty )
					{
						ProcessContext pc2 = new ProcessContext( false, p.Id, ProcessName, p, argPID );

						this.AddProcessContext( pc2 );
						this.ClearLastError();
						return;
					}
					else
					{
						SetLastError(ConfigStatusCode.NAMED_OBJECT_NOT_FOUND, "CreateProcess failed");
					}
				}
				catch( Exception ex )
				{
					CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName exception spawing new MultiInstance process:" + ex );
					if ( ! this.IsError() )
					{
						this.SetLastError( ex, ConfigStatusCode.NAMED_OBJECT_NOT_FOUND );
					}
				}
			}
			// Any path that reaches here without a recorded error is marked as failed, so the
			// caller never sees success without a launch.
			if ( !this.IsError() )
			{
				this.SetLastError( ConfigStatusCode.VALID_DATA, "Unable to launch process" );
			}
		}

		/// <summary>
		/// Brings a running single instance tool to the front and sends it the cmd args, or launches a new instance.
        /// </summary>
        /// <param name="processname">The tool process name.</param>
        /// <param name="toolpath">The tool application path.</param>
        /// <param name="cmdarg">The cmd args to send to the process.</param>
        /// <param name="producerID">The producer id.</param>
        /// <returns>True if process already running and has been sent cmdargs or new instance launched.</returns>
        protected bool LaunchSingleInstanceProcess(string processname, string toolpath, string cmdarg, string producerID)
		{
			string processName = processname.ToUpper();

			// The saved context is looked up by the upper-cased name, the same key the launcher
			// uses.
			ProcessContext pc = this.GetProcessContext( processName );

			if ( pc != null )
			{
				try
				{
					pc.RunningProcess.Refresh();
					this.DisplayApplication( pc.WindowHandle );
					SendMessage( pc.WindowHandle, cmdarg );
					this.ClearLastError();
					return true;
				}
				catch( Exception ex )
				{
					CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName exception re-launching SingleInstance process:" + ex );
					if ( ! this.IsError() )
					{
						this.SetLastError( ex, ConfigStatusCode.NAMED_OBJECT_NOT_FOUND );
					}
					// A stale context is dropped so the next steps can find or start a live
					// process.
					this.RemoveProcessContext( processName );
				}
			}
			Process[] pr = null;
            try { pr = Process.GetProcessesByName(processname); }
            catch(Exception ex)
            {
                CoeTrace.WriteLineIf(CoeTrace.TraceWarning, "ToolSupport LaunchToolByName exception (non-fatal) calling GetProcessesByName:" + ex.Message);
            }

            // find target named process in current Session
			int mySessionId = QuataTro.Util.WMIuserInfo.GetCurrentSessionIdOfThisProcess();
			System.Collections.Generic.List<Process> list = new System.Collections.Generic.List<Process>();
            if ( pr != null && pr.Length > 0 )
            {
                foreach( Process p in pr )
                {
					// Only processes in the caller's session are used, so copies run by other
					// logged-on users are never taken over.
					if ( p != null && p.SessionId == mySessionId )
					{
						list.Add( p );
					}
                }
            }
			Process p2;

			if ( list != null && list.Count > 0 )
			{
				// If several copies exist, the first returned by the system is adopted.
				p2 = list[ 0 ];

				try
				{
					ProcessContext pc2 = new ProcessContext( true, p2.Id, processname, p2, producerID );

					this.AddProcessContext( pc2 );
					this.DisplayApplication( pc2.WindowHandle );
					SendMessage( pc2.WindowHandle, cmdarg );
					this.ClearLastError();
					return true;
				}
				catch( Exception ex )
				{
					CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName exception launching existing SingleInstance process:" + ex );
					if ( ! this.IsError() )
					{
						this.SetLastError( ex, ConfigStatusCode.NAMED_OBJECT_NOT_FOUND );
					}
				}
			}

			try
			{
				// Create the process.
				// Now register the handler for process.
                Process p = CreateProcess(toolpath, cmdarg);
                if (p != null)
                {
                    ProcessContext pc3 = new ProcessContext(true, p.Id, processname, p, producerID);

                    this.AddProcessContext(pc3);
                    this.ClearLastError();
                    return true;
                }
                else
				{
					SetLastError(ConfigStatusCode.NAMED_OBJECT_NOT_FOUND, "CreateProcess failed");
				}
            }
			catch( Exception ex )
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByName exception spawing new SingleInstance process:" + ex );
				if ( ! this.IsError() )
				{
                    this.SetLastError(ex, ConfigStatusCode.NAMED_OBJECT_NOT_FOUND);
				}
			}
			return false;
		}

		/// <summary>
		/// Launch Process with embedded ProducerID and then either brings into focus or starts process.
		/// </summary>
		/// <param name="client">EgdCfgClient object to load configuration data</param>
		/// <param name="cmdarg">The cmd args to send to the process.</param>
		/// <param name="producerId">ProducerId of the device to be edited.</param>
        public void LaunchToolByProducerID( IEgdCfgClient client, string cmdarg, string producerId )
		{
			this.ClearLastError();

			// Only the literal "0" is rejected. Other invalid forms are left to later lookups.
			if ( producerId == "0" )
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByProducerID called with ProducerId of 0!" );
				this.SetLastError( ConfigStatusCode.INVALID_PRODUCER_ID,
                    EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID,
                    "0" );
				return;
			}
			string argPID = GetArgProducerID( cmdarg );

			// An explicit device argument must match producerId exactly as text, so "017" and "17"
			// disagree.
			if ( argPID.Length > 0 && argPID != producerId )
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByProducerID called with argProducerID=" + argPID + " but producerId=" + producerId + " !" );
				this.SetLastError( ConfigStatusCode.INVALID_PRODUCER_ID,
                    EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID_cmdLineProducerIdDifferentFromRequested,
                    argPID, producerId );
				return;
			}

            string pathname = client.GetString(EgdConfigDocType.GuiDevice, producerId );
			if ( client.IsError() )
			{
				this.SetLastError( client.LastError );
				CoeTrace.WriteLineIf( CoeTrace.TraceError, "ToolSupport LaunchToolByProducerID could not get GuiDevice for producerId=" + producerId + " status=" + this.LastError );
				return;
			}
			EgdGuiDevice gd;
			string ToolPath;
			EgdDocumentAccessor dac;

			try
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport LaunchToolByProducerID(" + cmdarg + "," + producerId + ") starting." );

				dac = new EgdDocumentAccessor();
                gd = (EgdGuiDevice)dac.LoadDocument(EgdConfigDocType.GuiDevice, pathname, false);
                if (gd.AppName == string.Empty)
				{
					this.SetLastError( ConfigStatusCode.INVALID_DATA,
                        EgdCoeConfigResources.ErrorMsgToolRegistrationNoAppForProducerId, 
                        producerId );
					return;
				}
				// Search for the app path using name
                ToolPath = GetAppPath(gd.AppName);
                // The registered path is checked here so that a missing executable is reported as
                // not installed before LaunchToolByName runs.
                if (File.Exists( ToolPath ) )
				{
                    LaunchToolByName(gd.AppName, cmdarg);
				}
				else
				{
                    this.SetLastError(ConfigStatusCode.INVALID_DATA,
                        EgdCoeConfigResources.ErrorMsgToolRegistrationAppNotInstalled,
                        gd.AppName);
				}
			}
			catch( Exception ex )
			{
				this.SetLastError( ex );
			}
			finally
			{
				CoeTrace.WriteLineIf( CoeTrace.TraceInfo, "ToolSupport LaunchToolByProducerID(" + cmdarg + "," + producerId + ") complete with status=" + this.LastError );
			}
		}

		public void LaunchEMT( string cmdarg )
		{
			LaunchToolByName( m_EMTName, cmdarg );
		}

		public static string DecodeCopyData( ref Message m )
		{
			if ( m.Msg == WM_COPYDATA )
			{
				CopyData cds;
				cds = new CopyData();

				cds.dwData = Marshal.ReadInt32( m.LParam, 0 );

				// Only copy-data messages tagged with SIGNATURE are decoded. Any other WM_COPYDATA
				// returns null, so the receiver can ignore copy-data traffic from other sources.
				if ( cds.dwData == SIGNATURE )
				{
					// The reads follow the 32-bit COPYDATASTRUCT layout: dwData at offset 0,
					// cbData at 4 and the data pointer at 8. The offsets are fixed, so the message
					// must come from a sender built with the same layout.
					cds.cbData = Marshal.ReadInt32 ( m.LParam, 4 );
					IntPtr Buffer = Marshal.ReadIntPtr ( m.LParam, 8 );
					// cbData is passed as the character count, so the string is cut at exactly the
					// length the sender reported. A sender that counts a trailing null gets that
					// null in the result.
					cds.lpData = Marshal.PtrToStringAnsi( Marshal.ReadIntPtr ( m.LParam, 8 ), cds.cbData );
					return cds.lpData;
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}

		public static void SendMessage(  IntPtr hWnd, string msg )
		{
			// A null message sends nothing. An empty string is still sent, with cbData of 0.
			if ( msg == null )
			{
				return;
			}
			IntPtr p = IntPtr.Zero;
			CopyData cds;
			cds = new CopyData();

			// cbData is the character count of msg, not a byte count. DecodeCopyData reads back
			// this same count as ANSI characters, so both sides must keep to this convention.
			cds.cbData = msg.Length;
			cds.dwData = SIGNATURE;
			cds.lpData = msg;

			// The send is synchronous with a 10000 ms timeout, so a hung target window can block
			// the caller for up to ten seconds. The return value and result are ignored.
			SendMessageTimeout( hWnd, WM_COPYDATA, 0, ref cds, 0, 10000, ref p );
		}

		public void DisplayApplication( IntPtr hWnd )
		{
			// The window is brought to the front first. If it is minimized it is restored,
			// otherwise it is only shown.
			SetForegroundWindow( hWnd );
			if ( IsIconic( hWnd ) )
			{
				ShowWindow( hWnd, SH_RESTORE );
			}
			else
			{
				ShowWindow( hWnd, SH_SHOW );
			}
		}

        public delegate bool PathContainsProducerIdHandler( uint producerId, string deviceName, string directoryPath );
    }
}
