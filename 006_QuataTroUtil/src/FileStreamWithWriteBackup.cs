/*
 * Writes to a file through a temporary file beside it and, on Close, swaps the result into place
 * while keeping the previous contents as a backup. Each constructor's base call runs a static
 * BaseFileName overload. It picks the path the underlying FileStream really opens: the target
 * itself when there is nothing to protect, or a temp file in the same directory that is prepared
 * for the mode (emptied, created, or seeded with a copy of the target). Close compares the
 * stream's absolute Name with the full target path, and if they differ it rotates the backups and
 * moves the temp file onto the target. The m_Closed flag makes that swap run only once.
 */
using System;
using System.IO;

using QuataTro.Automation;

namespace QuataTro.Util
{
	public class FileStreamWithWriteBackup : FileStream
	{
		/// <summary>
		/// The target file name
		/// </summary>
		private string m_TargetFile;
        /// <summary>
        /// When false, Close still performs the swap but deletes the new "Backup of" file at the
        /// end, so only the new content remains.
        /// </summary>
        private bool m_CreateBackup;
        /// <summary>
        /// Set once Close has run, so a later call from Dispose does nothing more.
        /// </summary>
        private bool m_Closed;

		/// <summary>
		/// Returns the path the base FileStream opens for the constructors without FileAccess. For
		/// a missing file, or for CreateNew, it returns the target unchanged, so writing goes
		/// straight to it. For an existing one it returns a sibling named from TempFileFor and the
		/// file name.
		/// </summary>
		private static string BaseFileName( string filePath, FileMode fileMode )
		{
			string strFileName;

			switch ( fileMode )
			{
				case FileMode.Create:
				case FileMode.Truncate:
                    if ( !File.Exists( filePath ) )
						return filePath;

                    strFileName = String.Format( TorbeRia.TempFileFor, Path.GetFileName( filePath ) );

                    string tempPath1 = Path.Combine( Path.GetDirectoryName( filePath ),
                                                     strFileName );
                    // A temp file left from an earlier run is removed first, so Create starts
                    // empty and the copies below do not fail on an existing destination.
                    File.Delete( tempPath1 );
                    // Truncate only opens an existing file, so an empty temp file is made for it;
                    // Create makes the file itself.
                    if ( fileMode == FileMode.Truncate )
                        File.Create( tempPath1 ).Dispose();

                    return tempPath1;
					
                case FileMode.Append:
					if (!File.Exists(filePath))
						return filePath;

                    strFileName = String.Format( TorbeRia.TempFileFor, Path.GetFileName( filePath ) );
					string tempPath2 = Path.Combine( Path.GetDirectoryName( filePath ),
						                             strFileName );
					File.Delete( tempPath2 );

					// The copy carries the current content into the temp file, so appended bytes
					// follow it as they would on the target.
					File.Copy( filePath, tempPath2 );

					return tempPath2;

				// Open works on a copy of the target rather than the target; the copy is skipped
				// when the target is missing.
				case FileMode.Open:
                    strFileName = String.Format( TorbeRia.TempFileFor, Path.GetFileName( filePath ) );
					string tempPath3 = Path.Combine( Path.GetDirectoryName( filePath ),
						                             strFileName );
					File.Delete( tempPath3 );

					if ( File.Exists( filePath ) )
						File.Copy( filePath, tempPath3 );

					return tempPath3;
				
				// An existing file is handled as Open, on a copy; otherwise the new file is
				// written in place.
				case FileMode.OpenOrCreate:
					if ( File.Exists( filePath ) )
						goto case FileMode.Open;

					return filePath;

				case FileMode.CreateNew:
					return filePath;

				default:
					return null;
			}
		}

        /// <summary>
        /// Makes the same choices as the other overload with a fixed "Temp file for {0}" name,
        /// except that Open with read-only access returns the target itself.
        /// </summary>
        private static string BaseFileName(string filePath, FileMode fileMode, FileAccess fileAccess)
        {
			string strFileName;

            switch (fileMode)
            {
                case FileMode.Create:
				case FileMode.Truncate:
					if ( !File.Exists( filePath ) )
						return filePath;

					strFileName = String.Format( "Temp file for {0}", Path.GetFileName( filePath ) );

					string tempPath1 = Path.Combine( Path.GetDirectoryName( filePath ),
						                             strFileName );
					File.Delete( tempPath1 );
					if ( fileMode == FileMode.Truncate )
						File.Create( tempPath1 ).Dispose();

					return tempPath1;

                case FileMode.Append:
					if (!File.Exists(filePath))
						return filePath;

					strFileName = String.Format( "Temp file for {0}", Path.GetFileName( filePath ) );
					string tempPath2 = Path.Combine( Path.GetDirectoryName( filePath ),
						                             strFileName );
					File.Delete( tempPath2 );

					File.Copy( filePath, tempPath2 );

					return tempPath2;

                case FileMode.Open:
					// Read-only use needs no copy; since Name then equals the target, Close skips
					// the swap.
					if ( fileAccess == FileAccess.Read )
						return filePath;

					strFileName = String.Format( "Temp file for {0}", Path.GetFileName( filePath ) );
					string tempPath3 = Path.Combine( Path.GetDirectoryName( filePath ),
						                             strFileName );
					File.Delete( tempPath3 );

					if ( File.Exists( filePath ) )
						File.Copy( filePath, tempPath3 );

					return tempPath3;

                case FileMode.OpenOrCreate:
					if ( File.Exists( filePath ) )
						goto case FileMode.Open;

					return filePath;

                case FileMode.CreateNew:
					return filePath;

                default:
					return null;
            }
        }

        /// <summary>
        /// m_TargetFile keeps the requested path while the stream is opened on whatever
        /// BaseFileName chose; constructors without createBackup keep the backup.
        /// </summary>
        public FileStreamWithWriteBackup(string filePath, FileMode fileMode)
			: base(BaseFileName(filePath, fileMode), fileMode)
        {
			m_TargetFile = filePath;
            m_CreateBackup = true;
        }

        public FileStreamWithWriteBackup(string filePath, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
			: base(BaseFileName(filePath, fileMode, fileAccess), fileMode, fileAccess, fileShare)
        {
			m_TargetFile = filePath;
            m_CreateBackup = true;
        }

        public FileStreamWithWriteBackup(string filePath, bool createBackup, FileMode fileMode)
            : base(BaseFileName(filePath, fileMode), fileMode)
        {
            m_TargetFile = filePath;
            m_CreateBackup = createBackup;
        }

        public FileStreamWithWriteBackup(string filePath, bool createBackup, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
            : base(BaseFileName(filePath, fileMode, fileAccess), fileMode, fileAccess, fileShare)
        {
            m_TargetFile = filePath;
            m_CreateBackup = createBackup;
        }

		/// <summary>
		/// The stream is closed first so its file can be moved. Then the previous "Backup of X"
		/// becomes "Backup of Backup of X", X becomes "Backup of X", and the temp file becomes X.
		/// </summary>
		public override void Close()
		{
			// Close the file stream
			base.Close();

			// base.Close() runs on every call, but the file moves happen only the first time.
			if ( m_Closed )
				return;
			m_Closed = true;

			// Make sure we use a rooted name
			if ( !Path.IsPathRooted( m_TargetFile ) )
				m_TargetFile = Path.GetFullPath( m_TargetFile );

			// If we're really not backing up - there's nothing to do
			if ( String.Compare( Name, m_TargetFile, StringComparison.InvariantCultureIgnoreCase ) == 0 )
				return;

			// Grab the directory we're working in
			string dirPath = Path.GetDirectoryName( m_TargetFile );
			try
			{
				if ( !Directory.Exists( dirPath ) )
					Directory.CreateDirectory( dirPath );
			}
			catch ( Exception ex )
			{
				throw new GEException( BelroBex.DirectoryCreateError, ex, dirPath );
			}

			// Make up a temp file name for the old file
            string sBak = String.Format( "Backup of {0}", Path.GetFileName( m_TargetFile ) );
			// Example: for target "a.txt" this is "Backup of a.txt", and the next line gives
			// "Backup of Backup of a.txt", both in the target's directory.
			string bakPath = Path.Combine( dirPath, sBak );
			string sOldBak = String.Format( "Backup of {0}", sBak );
			string oldBakPath = Path.Combine( dirPath, sOldBak );

			// Remove the target's backup copy if it exists
			try
			{
				// The older name is cleared so the current backup can be moved onto it; the
				// read-only bit is removed first because File.Delete refuses read-only files.
				if ( File.Exists( oldBakPath ) )
				{
					// Make sure it is not readonly
					FileAttributes backupFileAttributes = File.GetAttributes( oldBakPath );
					if ( ( backupFileAttributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
						File.SetAttributes( oldBakPath, backupFileAttributes & ~FileAttributes.ReadOnly );

					File.Delete( oldBakPath );
				}
			}
			catch ( Exception ex )
			{
				throw new GEException( BelroBex.FileBackupDeleteError, ex );
			}

			// Rename the target's current backup copy if it exists
			try
			{
				if ( File.Exists( bakPath ) )
				{
					// Make sure it is not readonly
					FileAttributes backupFileAttributes = File.GetAttributes( bakPath );
					if ( ( backupFileAttributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
						File.SetAttributes( bakPath, backupFileAttributes & ~FileAttributes.ReadOnly );

					// The existing backup stays under the older name until the new content is in
					// place, then it is deleted below.
					File.Move( bakPath, oldBakPath );
				}
			}
			catch ( Exception ex )
			{
				throw new GEException( BelroBex.FileBackupDeleteError, ex );
			}

			// Rename the target file if it exists
			try
			{
				if ( File.Exists( m_TargetFile ) )
					File.Move( m_TargetFile, bakPath );
			}
			catch ( Exception ex )
			{
				throw new GEException( BelroBex.FileBackupCreateError, ex, Path.GetFileName( m_TargetFile ) );
			}

			// Move the temp file to the target file
			try
			{
				// Name is the path the stream was actually opened on, the temp file.
				File.Move( Name, m_TargetFile );
			}
			catch ( Exception ex )
			{
				throw new GEException( BelroBex.FileMoveError, ex, Name, m_TargetFile );
			}

			// Remove the old backup copy
			try
			{
				// Once the swap has succeeded the older backup is no longer needed, leaving at
				// most one "Backup of" file.
				if ( File.Exists( oldBakPath ) )
					File.Delete( oldBakPath );
			}
			catch ( Exception ex )
			{
				throw new GEException( String.Format( BelroBex.FileBackupDeleteError, oldBakPath ), ex );
			}

            // Remove the backup copy if no backup is wanted
            if (!m_CreateBackup)
            {
                // With no backup wanted, the previous content that was just moved to bakPath is
                // discarded.
                try
                {
                    if (File.Exists(bakPath))
                        File.Delete(bakPath);
                }
                catch (Exception ex)
                {
                    throw new GEException(String.Format(BelroBex.FileBackupDeleteError, bakPath), ex);
                }
            }
		}
	}
}
