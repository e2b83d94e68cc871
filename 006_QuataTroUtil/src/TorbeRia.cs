using System;
using System.ServiceProcess;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Resources;

using ICSharpCode.SharpZipLib.Zip;

using QuataTro.Automation;

namespace QuataTro.Util
{
	#region Compact Flash read and write

	/// <summary>
	/// Controls progress for operations that can take a long time. Call it regularly with the
	/// percent complete.
	/// </summary>
	public delegate bool ProgressDelegate( int progress );

	/// <summary>
	/// It may be desirable to change the values in the firmware image in memory before writing to flash. This
	/// routine is called for each block that is written to flash, allowing substitutions.
	/// </summary>
	public delegate bool SubstituteDelegate( byte[] buffer, int len );

	public delegate void RenameEventHandler( object sender, RenameEventArgs e );
		

	/// <summary>
	/// Represents a single flash memory device on the machine, probably a USB reader.
	/// </summary>
	public class FlashDevice
	{
		public string Path = "";
		public string Description = "";
		public uint Size = 0;

		public override string ToString()
		{
			return Description;
		}
	}


	/// <summary>
	/// Code to find compact flash devices on the machine, and to read and write firmware to
	/// them.
	/// </summary>
	public class CompactFlash
	{
		#region Win32 Internals
		/// <summary>
		/// Win32 values passed straight to kernel32; they must match the platform headers exactly.
		/// </summary>
		private const int FILE_BEGIN				   = 0;
		private const int FILE_SHARE_READ			   = 0x1;
		private const int FILE_SHARE_WRITE			   = 0x2;
		private const int FILE_SHARE_READWRITE		   = FILE_SHARE_READ + FILE_SHARE_WRITE;
		private const uint GENERIC_READ				   = 0x80000000;
		private const uint GENERIC_WRITE			   = 0x40000000;
		private const uint IOCTL_DISK_GET_DRIVE_GEOMETRY = 0x70000;
		private const uint IOCTL_STORAGE_CHECK_VERIFY2   = 0x2D0800;
		private const int OPEN_EXISTING				   = 3;
		private const int INVALID_HANDLE_VALUE		   = -1;
		// From winbase.h
		private const int FILE_FLAG_NO_BUFFERING = 0x20000000;
		
		/// <summary>
		/// MEDIA_TYPE value that the geometry query reports for removable media.
		/// </summary>
		private const int RemovableMedia = 11;
		/// <summary>
		/// Byte size of DISK_GEOMETRY (8 + 4*4), passed as the output buffer size.
		/// </summary>
		private const int GeometrySize = 24;
		private const int SectorSize = 512; // assumes the world is all 512
		/// <summary>
		/// 1 GiB, which equals MaxSectors * SectorSize.
		/// </summary>
		private const int MaxBytes = 1024*1024*1024;
		/// <summary>
		/// 2M sectors of 512 bytes, the largest device FindSize probes, so Sector*SectorSize still
		/// fits in an int.
		/// </summary>
		private const int MaxSectors = 2*1024*1024;
		
		[ DllImport( "kernel32.dll" ) ]
		private static extern int CreateFile(
			string lpFileName,
			uint dwDesiredAccess,
			int dwShareMode,
			int lpSecurityAttributes,
			int dwCreationDisposition,
			int dwFlagsAndAttributes,
			int hTemplateFile);

		[ DllImport( "kernel32.dll" ) ]
		private static extern bool CloseHandle(
			int hObject);
 
		[ DllImport( "kernel32.dll" ) ]
		private static extern bool ReadFile( 
			int hFile,  
			byte[] lpBuffer,  
			int nNumberOfBytesToRead,  
			ref int lpNumberOfBytesRead,  
			int lpOverlapped );

		[ DllImport( "kernel32.dll" ) ]
		private static extern bool WriteFile( 
			int hFile,  
			byte[] lpBuffer,  
			int nNumberOfBytesToWrite,  
			ref int lpNumberOfBytesWritten,  
			int lpOverlapped );

		[ DllImport( "kernel32.dll" ) ]
		private static extern int GetLastError();

		[ DllImport( "kernel32.dll" ) ]
		private static extern bool DeviceIoControl( 
			int hDevice,  
			uint dwIoControlCode,  
			byte[] lpInBuffer,  
			int nInBufferSize,  
			ref DISK_GEOMETRY lpOutBuffer,  
			int nOutBufferSize,  
			ref int lpBytesReturned,  
			int lpOverlapped );

		[ DllImport( "kernel32.dll" ) ]
		private static extern int SetFilePointer(
			int hFile,
			int lDistanceToMove,
			int lpDistanceToMoveHigh,
			int dwMoveMethod);

		/// <summary>
		/// Field order and sizes must match the native layout, because GeometrySize (24) is passed
		/// as its length.
		/// </summary>
		struct DISK_GEOMETRY 
		{
			public long Cylinders;
			public int MediaType;
			public uint TracksPerCylinder;
			public uint SectorsPerTrack;
			public uint BytesPerSector;
		}

		struct OVERLAPPED 
		{
			public int Internal;
			public int InternalHigh;
			public int Offset;
			public int OffsetHigh;
			public int hEvent;
		}
		#endregion

		/// <summary>
		/// Determine whether a file is a removable media
		/// </summary>
		/// <param name="File">File handle</param>
		/// <returns>True if removable media</returns>
		static private bool IsRemovableMedia( int File )
		{
			int NumberOfBytesReturned = 0;
			bool Ret;

			DISK_GEOMETRY dg = new DISK_GEOMETRY();

			// A device counts only if the query succeeds, it reports removable media, and it uses
			// 512-byte sectors, since all offsets here assume 512.
			Ret = DeviceIoControl( File, IOCTL_DISK_GET_DRIVE_GEOMETRY, null, 0, ref dg, GeometrySize, ref NumberOfBytesReturned, 0 );
			
			if( Ret && dg.MediaType == RemovableMedia )
			{
				if( dg.BytesPerSector == SectorSize )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determine whether a removable media device contains media.
		/// </summary>
		/// <param name="File">File handle</param>
		/// <returns>True if flash memory device has media in it</returns>
		static private bool IsMediaAvailable( int File )
		{
			int NumberOfBytesReturned = 0;
			bool Ret;

			DISK_GEOMETRY dg = new DISK_GEOMETRY();

			// No output is expected, so the output size is 0; only the success flag matters.
			Ret = DeviceIoControl( File, IOCTL_STORAGE_CHECK_VERIFY2, null, 0, ref dg, 0, ref NumberOfBytesReturned, 0 );

			return Ret;
		}

		/// <summary>
		/// Read bytes from file.
		/// </summary>
		/// <param name="File">File to read from</param>
		/// <param name="buffer">Buffer to return bytes</param>
		/// <param name="size">Number of bytes to read</param>
		/// <returns>Actual number of bytes read</returns>
		static private int ReadFile( int File, byte[] buffer, int size )
		{
			// A failed read is reported as 0 bytes, so callers cannot tell an error from end of
			// device.
			int tmp = 0;
			bool res = ReadFile( File, buffer, size, ref tmp, 0 );
			if( !res ) return 0;
			return tmp;
		}

		/// <summary>
		/// Determine whether a sector lives within a compact flash device
		/// </summary>
		/// <param name="File">File object referencing compact flash device</param>
		/// <param name="Sector">Sector number</param>
		/// <returns>True if sector represents an existing location</returns>
		static private bool CheckSize( int File, uint Sector )
		{
			byte[] bytes = new byte[SectorSize];
			int Ret;

			// The byte offset is computed in int, which holds Sector values up to MaxSectors.
			if( SetFilePointer( File, (int)Sector*SectorSize, 0, FILE_BEGIN )==-1 ) 
				return false;

			Ret = ReadFile( File, bytes, SectorSize );
			return Ret!=0;
		}

		/// <summary>
		/// For a given device, allow the user to specify an exact size to check. We will read
		/// the last sector and the sector after.
		/// </summary>
		static private bool CheckExactSize( int File, uint size )
		{
			if( size == 0 ) return false; 
			if( (size % SectorSize) != 0 ) return false;  // exact size must be multiple of blocksize
			// Example: size 1024 gives Sector 2, so sector 1 must read a full 512 bytes and sector
			// 2 must read nothing.
			int Sector = (int)(size/SectorSize);

			byte[] bytes = new byte[SectorSize];
			int Ret1, Ret2;

			if( SetFilePointer( File, (Sector-1)*SectorSize, 0, FILE_BEGIN )==-1 ) 
				return false;

			Ret1 = ReadFile( File, bytes, SectorSize );

			if( SetFilePointer( File, Sector*SectorSize, 0, FILE_BEGIN )==-1 ) 
				return false;

			Ret2 = ReadFile( File, bytes, SectorSize );

			// Both reads must hold, so a device larger than size fails as well.
			return Ret1==SectorSize && Ret2==0;
		}
		
		/// <summary>
		/// Determine the size of a device by successive approximation, using read sector as the
		/// data point.
		/// </summary>
		/// <param name="File">File object</param>
		/// <returns>Size in bytes if successful, zero if error</returns>
		static private uint FindSize( int File )
		{
			// The doubling phase probes sectors 1, 2, 4, ... until a read fails, which brackets
			// the last readable sector between low and high.
			uint high = MaxSectors;
			uint low = 0;

			// First, double the test sector, since each sector doubles the total space
			uint TestSector = 1;
			while( low < MaxSectors )
			{
				if( CheckSize( File, TestSector ) )
				{
					low = TestSector;
				}
				else
				{
					high = TestSector;
					break;
				}
				TestSector = TestSector*2;
			}
			// High and low are now 1 of the sectors we care about. Binary search 
			// until the answer comes
			if( low >= MaxSectors ) return 0;
			// Sector 1 is unreadable, so the size is reported as 0.
			if( high == 1 ) return 0;

			uint TestSector2 = 0; // Not the sector we care about at all. Silly compiler.
			// Binary search between the last readable and the first unreadable probe. Example: on
			// a 1000-sector device, doubling stops with low 512 and high 1024, and the search ends
			// with low 999 and high 1000.
			while( high > low + 1 )
			{
				TestSector2 = (high-low)/2 + low;
				if( CheckSize( File, TestSector2 ) )
				{
					low = TestSector2;
				}
				else
				{
					high = TestSector2;
				}
			}

			// Now, low == the last good sector. Confirm and return
			if( !CheckSize( File, TestSector2 ) )
				TestSector2--;
			// TestSector2 holds the last probe rather than low, so these two checks move it onto
			// the last readable sector.
			if( CheckSize( File, TestSector2+1 ) )
				TestSector2++;

			// Example: last readable sector 999 gives 999*512 + 512 = 512000 bytes.
			return TestSector2*SectorSize + SectorSize;
		}

		/// <summary>
		/// Find all compact flash devices currently connected to the machine
		/// </summary>
		/// <param name="progress">Function for progress indicator</param>
		/// <returns>Found flash devices</returns>
		static public FlashDevice[] FindDevices( ProgressDelegate progress )
		{
			ArrayList al = new ArrayList();
			// Only PHYSICALDRIVE0 to PHYSICALDRIVE9 are scanned, and the loop index is passed to
			// progress as the value.
			for( int i = 0; i < 10; i++ )
			{
				if( progress != null && !progress(i) ) break;
				string name = @"\\.\PHYSICALDRIVE" + i;
				// Opened read-only for detection. With FILE_FLAG_NO_BUFFERING, every read and
				// write must be a whole number of sectors.
				int file = CreateFile( name, GENERIC_READ, FILE_SHARE_READWRITE, 0, OPEN_EXISTING, FILE_FLAG_NO_BUFFERING,  0 );
				if( file != INVALID_HANDLE_VALUE )
				{
					if( IsMediaAvailable( file ) && IsRemovableMedia( file ) ) 
					{
						FlashDevice f = new FlashDevice();
						f.Path = name;
						f.Size = FindSize( file );
						// Mb here is decimal: Size / 1,000,000.
						f.Description = "Drive " + i + " : " + f.Size/1000000 + "Mb (" + f.Size + " bytes)";
						al.Add( f );
					}									  
					CloseHandle( file );
				}
			}

			// Translate into an array to encourage strongly-typed code reading side.
			FlashDevice[] ret = new FlashDevice[ al.Count ];
			al.CopyTo( ret );
			return ret;
		}


		/// <summary>
		/// Get one block of firmware out of a zip file, and write it to flash
		/// </summary>
		/// <param name="dev">Flash device to write to</param>
		/// <param name="SourceFile">Zip file with firmware image</param>
		/// <param name="progress">Progress indicator</param>
		/// <param name="subs">Function that can substitute data within the image as it is written</param>
		/// <returns>False if cancelled</returns>
		static public bool WriteFlash( FlashDevice dev, string SourceFile, ProgressDelegate progress, SubstituteDelegate subs )
		{
			bool cancelled = false;      
			// Input buffer is larger than minimum flash size to make read efficient, and
			// have the ability to replace and move strings around in the read space
			byte[] buffer = new byte[66048];
      
			int written = 0;
			int total_written = 0;
			int n = 0;
			ZipFile zip = new ZipFile( SourceFile );
			// Only the entry with this exact name is written. If it is absent, nothing is written
			// and the method returns true.
			ZipEntry entry = zip.GetEntry( "Boot Loader.bin" );
      
			long expected_to_write = entry != null ? entry.Size : 0;

			if( entry != null )
			{
				Stream sr = zip.GetInputStream( entry );
				if( sr != null )
				{
					int FH = CreateFile( dev.Path, GENERIC_WRITE, FILE_SHARE_READWRITE, 0, OPEN_EXISTING, FILE_FLAG_NO_BUFFERING,  0 );
					if( FH == INVALID_HANDLE_VALUE )
					{
						throw new Exception( "Error " + GetLastError() + " opening flash device " );
					}

					// Double-guard against a non-removable media device. This may be redundant.
					if( !IsMediaAvailable( FH ) )
					{
						CloseHandle( FH );
						throw new Exception( "Error: no media in flash reader" );
					}
      
					do
					{
						// Fill up the file reader in case a replacement has left it nearly empty
						int n2;
						// Refill until the stream ends or the buffer is full, so each write can be
						// a full 64 KiB.
						do
						{
							n2 = sr.Read( buffer, written, buffer.Length-written );
							if( n2 > 0 )
							{
								written += n2;
								total_written += n2;
							}
						} while( n2 > 0 && written < buffer.Length );

						if( written > 0 )
						{
							int to_write;
							// Writes are capped at 64 KiB, and any extra stays in the buffer for
							// the next pass.
							if( written > 65536 )
								to_write = 65536;
							else
								to_write = written;

							// Allow the caller to make adjustments to the flash image before it
							// is written
							if( subs != null )
								subs( buffer, to_write );
							// With unbuffered I/O, a final chunk that is not a multiple of 512
							// bytes is rejected by the device and ends in this exception.
							if( !WriteFile( FH, buffer, to_write, ref n, 0 ) || n != to_write )
							{
								CloseHandle( FH );
								throw new Exception( "Error " + GetLastError() + " writing to compact flash device " );
							}
							if( written > 0 )
							{
								if( n > 0 )
								{
									written -= n;
									// Shift the unwritten remainder to the front so the next read
									// appends after it.
									Array.Copy( buffer, n, buffer, 0, written );
								}
							}
	
							if( progress != null )
							{
								// The percentage counts bytes read from the zip, not bytes
								// written, so it can reach 100 before the last write.
								int pc = (int)( (long)total_written * 100 / expected_to_write );
								if( !progress( pc ) )
								{
									cancelled = true;
									// On cancel the handle is still closed below, and the card is
									// left partly written.
									break;
								}
							}
						}
					}
					while( written > 0 );
					CloseHandle( FH );
				}
			}
			zip.Close();
			return !cancelled;
		}

		/// <summary>
		/// Erase an entire flash device
		/// </summary>
		/// <param name="dev">Device to erase</param>
		/// <param name="progress">Function to give text progress</param>
		/// <returns>False if cancelled</returns>
		static public bool EraseFlash( FlashDevice dev, ProgressDelegate progress )
		{
			bool cancelled = false;      
			// 65536 bytes = 128 sectors, the largest chunk the loop below writes.
			byte[] buffer = new byte[65536];
			for( int i = 0; i < buffer.Length; i++ )
			{
				buffer[i] = 0xff; // Erase the flash device that we're about to write, presumably
			}

			// Any tail smaller than one sector is not erased.
			int total_blocks = (int)(dev.Size/SectorSize);
			int blocks_left = total_blocks;
      
			int FH = CreateFile( dev.Path, GENERIC_WRITE, FILE_SHARE_READWRITE, 0, OPEN_EXISTING, FILE_FLAG_NO_BUFFERING,  0 );
			if( FH == INVALID_HANDLE_VALUE )
			{
				throw new Exception( "Error " + GetLastError() + " opening flash device " );
			}

			// Double-guard against a non-removable media device. This may be redundant.
			if( !IsMediaAvailable( FH ) )
			{
				CloseHandle( FH );
				throw new Exception( "Error: no media in flash reader" );
			}
      
			int sectors_written = 0;
			int last_percent_complete = 0;

			while( blocks_left > 0 )
			{
				// Writes whole sectors only, up to 128 at a time, as unbuffered I/O requires.
				int to_write = Math.Min( blocks_left, 128 );
				int to_write2 = to_write*SectorSize;
				int w = 0;
				if( !WriteFile( FH, buffer, to_write2, ref w, 0 ) || w != to_write2 )
				{
					CloseHandle( FH );
					throw new Exception( "Error " + GetLastError() + " writing to compact flash device " );
				}
				blocks_left -= to_write;
				sectors_written += to_write;
	
				if( progress != null )
				{
					int pc = sectors_written*100 / total_blocks;
					// progress is called only when the whole percent rises, so at most about 100
					// calls are made.
					if( pc > last_percent_complete )
					{
						last_percent_complete = pc;
						if( !progress( pc ) )
						{
							cancelled = true;
							break;
						}
					}
				}
			}
			
			CloseHandle( FH );
			return !cancelled;
		}
	}
	#endregion

	#region The SettingsHashtable 
	/// <summary>
	/// This object encapsulates the reading of key/field category settings from an XML
	/// file. It is a descendant of the Hashtable class, and the constructor takes the file pathname
	/// to read the settings file from disk.
	///    ** If reading fails, the hash table will be empty (or partly filled), which is the same as the
	///       settings file being missing.
	///       
	///    ** To get values out of the hash table, normal hash table operation is the order of the day. There is
	///       a special format for the keys, two values separated by a backslash '\'. The first part of the
	///       key is the key name and the second part a specific field within that key.
	///       For instance a key named "MasterSlaveImage" with a field "FileName" holding "master"
	///       forms the hashtable entry: Key "MasterSlaveImage\FileName" Value "master"
	/// </summary>
	public class SettingsHashtable : Hashtable
	{
		/// <summary>
		/// Reads key-value pairs from the XML file and constructs the hash with Fields;
		/// The format of the XML file is: <Key name="KeyName">
		///                                <Field name="FieldName"> Value </Field>
		/// </summary>
		/// <param name="path">Path of the settings file</param>
		public SettingsHashtable( string path ) 
		{
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader( path );
				// No resolver, so external entities and DTDs are not fetched while reading the
				// settings.
				reader.XmlResolver = null;
				string key_name = "";

				while( reader.Read() )
				{
					// Depth 1 is a Key under the root element. Its name applies to every following
					// depth-2 Field until the next Key.
					if ( reader.Depth == 1 && reader.Name == "Key" )
					{
						key_name = reader.GetAttribute( "name" );
					}
					else if ( reader.Depth == 2 && reader.Name == "Field" )
					{
						string field_name = reader.GetAttribute( "name" ) ;
						// Only a Field whose first child is a text node is stored, so an empty
						// Field or one starting with a comment or element is skipped.
						reader.Read();
						if ( reader.NodeType == XmlNodeType.Text )
						{
							string key = string.Format("{0}\\{1}", key_name, field_name );
							string val = reader.Value;
							// A later duplicate Key\Field overwrites the earlier value.
							this[key] = val;
						}
					}
				}
			} 
			catch( Exception )
			{
			}
			if( reader != null )
				reader.Close();
		}
	}
	#endregion

	#region The StringSelectEnumConvertor
	/// <summary>
	/// An extension of the StringSelectConverter that handles enumerated types seamlessly
	/// (are not value, but still name converted).  
	/// </summary>
	public class StringSelectEnumConverter : StringSelectConverter
	{
		private Type m_EnumerationType;
		public StringSelectEnumConverter( string[] choices, bool allowTyping, Type enumerationType ) 
			: base( choices, allowTyping )
		{
			this.m_EnumerationType = enumerationType;
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// Names are matched case-sensitively. An unknown name throws ArgumentException and a
			// null value throws NullReferenceException.
			return Enum.Parse( this.m_EnumerationType, value.ToString(), false );
		}
	}
	#endregion
}
