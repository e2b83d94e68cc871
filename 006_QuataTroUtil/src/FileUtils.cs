using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms; // Pulls in System.Windows.Forms.
using Microsoft.VisualBasic.Devices;
using System.Security.Cryptography;
using Ionic.Zip;
using Ionic.Zlib;
using Ionic.Crc;
using ZipFile = Ionic.Zip.ZipFile;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using QuataTro.Automation;
using System.Diagnostics.Eventing.Reader;

namespace QuataTro.Util
{
    /// <summary>
    /// Summary description for FileUtils.
    /// </summary>
    public abstract class FileUtils
    {
        /// <summary>
        /// The aliases share values with the numbered levels.
        /// ConvertCompressionLevelToIonicCompressionLevel maps them to DotNetZip, and any other
        /// value means no compression.
        /// </summary>
        public enum CompressionLevel
        {
            Level0 = 0,
            None = Level0,
            Level1 = 1,
            BestSpeed = Level1,
            Level2 = 2,
            Level3 = 3,
            Level4 = 4,
            Level5 = 5,
            Level6 = 6,
            Default = Level6,
            Level7 = 7,
            Level8 = 8,
            BestCompression = 9,
            Level9 = BestCompression,
        };

        /// <summary>
        /// Each method reads this its own way. Folder archiving treats Absolute and Relative alike.
        /// The SharpZip restore puts Relative under destDirectory and keeps Absolute as stored.
        /// </summary>
        public enum ArchiveFolderPath
        {
            None,                           // File contents are added to archive ignoring current paths, so each file goes into the archives root folder
            Absolute,
            Relative                        // Each file added to the archive maintains a relative path to the folder being archived. So if your folder 
        }                                   // "D:\Products\ExpertTouch\Documentation" contains a subfolder "User Guides" then all files in "User Guides" will 
                                            // have their entries recorded as "User Guides\<file.ext>"   

        public enum TraceFileCategory
        {
            /// <summary>
            /// GetTraceFilePath maps each value to a product folder, per user or for all users,
            /// with or without a version subfolder.
            /// </summary>
            AllUsersProductSpecific,
            AllUsersProductAndVersionSpecific,
            CurrentUserProductSpecific,
            CurrentUserProductAndVersionSpecific
        }

        /// <summary>
        /// Delegate function used to determine if a file should be included in Restoring a zip archive.
        /// Default set to "true".
        /// </summary>
        /// <param name="fileName">Name of the file being processed. Does not include path.</param>
        /// <param name="fileSize"></param>
        /// <param name="destinationFolder">Defaults to "". Must end with a slash or backslash. Set to a folder where
        /// you want to the unzipped file to be restored to.</param>
        /// <returns>True to include the file, False otherwise.</returns>
        public delegate bool RestoreFolderContentIncludeFileHandler(
            string fileName,
            long fileSize,
            ref string destinationFolder);

        /// <summary>
        /// MoveFile, DeleteFile and DeleteDirectory give up after 201 failed attempts. With these
        /// values that is 200 sleeps of 10 ms, about 2 seconds in all.
        /// </summary>
        private static int sMsBetweenFileRetry = 10;
        private static int sTotalFileRetries = 200;

        /// <summary>
        /// These caches are read through MakeLegalFileName, which the static constructor calls.
        /// Field initializers run before the static constructor body, so the caches must keep being
        /// initialized in their declarations. StringDictionary stores keys in lower case, so names
        /// differing only in case share one entry. The collections keep insertion order so the
        /// oldest names can be evicted.
        /// </summary>
        private static StringDictionary m_LegalNames = new StringDictionary();
        private static StringCollection m_LegalNamesCollection = new StringCollection();
        private static StringDictionary m_IllegalNames = new StringDictionary();
        private static StringDictionary m_BadChars = new StringDictionary();
        private static StringCollection m_IllegalNamesCollection = new StringCollection();

        //-----------------------------------------------------------
        // FileUtils()
        //
        // Removes the temporary folder of this product when no other
        // instance of the current process is running.
        //-----------------------------------------------------------
        static FileUtils()
        {
            // This runs during type initialization, so an exception escaping here becomes a
            // TypeInitializationException on every later use of FileUtils. The deletion and each
            // process name read below are guarded.
            string tempPath = Path.Combine(Path.GetTempPath(), MakeLegalFileName(Application.ProductName));
            if (Directory.Exists(tempPath))
            {
                // Instances are counted by process name only, so any running process with the same
                // executable name keeps the folder alive, even an unrelated program. The count
                // includes this process, so one means no other instance is running. Deleting the
                // folder under a live instance would remove its temp files while it still uses
                // them. A process that exits while it is counted is skipped.
                Process[] processes = Process.GetProcesses();
                string currentProcessName = Process.GetCurrentProcess().ProcessName;
                int instanceCount = 0;
                foreach (Process process in processes)
                {
                    try { if (process.ProcessName == currentProcessName) instanceCount++; } catch (InvalidOperationException) { }
                }
                if (instanceCount == 1)
                {
                    try
                    {
                        // A failure is ignored, so a folder with a locked file stays until a later
                        // start finds no other instance.
                        Directory.Delete(tempPath, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        //-----------------------------------------------------------
        // MD5()
        //-----------------------------------------------------------
        public static byte[] MD5(string filePath)
        {
            // if the file does not exist, skip it                
            if (!File.Exists(filePath))
                return null;
            // Returns null for a missing file. FileShare.Read lets others read alongside, but the
            // open fails if another handle already has the file open for writing.
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                using (FileStream fs = new FileStream(
                    filePath,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read))
                {
                    byte[] checksum = md5.ComputeHash(fs);
                    md5.Clear();
                    return checksum;
                }
            }
        }

        //-----------------------------------------------------------
        // CompareFiles()
        //-----------------------------------------------------------
        public static int CompareFiles(string filePath1, string filePath2)
        {

            // Need to check if the files exist first since File.OpenRead will throw
            // an exception rather than return false if the file doesn't exist.
            // So, we have some extra code here to check to see if the file exists.
            //
            // Note that files that fail the "exists" tests will return "-1", 
            // which indicates that filePath1 is less than filePath2 since filePath1
            // doesn't exist and filepath2 does and therefore file1 must be "less than"
            // filepath2 since it sorts lower than an empty filename
            // 
            if (!File.Exists(filePath1) && !File.Exists(filePath2))
                return 0;                   // two empty file names are the same
            else if (!File.Exists(filePath1) && File.Exists(filePath2))
                return -1;                  // first file doesn't exist, second does
            else if (File.Exists(filePath1) && !File.Exists(filePath2))
                return 1;                   // first file exists, second does not
            //
            // Both filenames existed, so now check the contents of the files to see
            // if they are the same or different
            //
            FileStream file1 = null;
            FileStream file2 = null;
            try
            {
                file1 = new FileStream(filePath1, FileMode.Open, FileAccess.Read, FileShare.Read);
                file2 = new FileStream(filePath2, FileMode.Open, FileAccess.Read, FileShare.Read);
                // Bytes are compared one at a time until they differ or both files end. ReadByte
                // returns -1 at the end, so a file that is a prefix of the other sorts first: "ab"
                // against "abc" gives -1.
                int checkValue1 = file1.ReadByte();
                int checkValue2 = file2.ReadByte();
                // Go through the loop until we detect a difference between the files or reach the end of the file
                while ((checkValue1 == checkValue2) && (checkValue1 != -1))
                {
                    checkValue1 = file1.ReadByte();
                    checkValue2 = file2.ReadByte();
                }
                if (checkValue1 < checkValue2)
                    return -1;              // filepath1 file is less than filepath2 file
                else if (checkValue1 > checkValue2)
                    return 1;               // filepath1 file greater than filepath2 file
                else
                    return 0;
            }
            finally
            {
                if (file1 != null)
                    file1.Close();
                file1 = null;
                if (file2 != null)
                    file2.Close();
                file2 = null;
            }
        }

        //-----------------------------------------------------------
        // AllUsersApplicationSettingsFilePath()
        //-----------------------------------------------------------
        public static String AllUsersApplicationSettingsFilePath
        {
            get
            {
                // Reading this creates the company and product folder if it is missing. The
                // per-user property uses the same file name under the user's folder.
                return Path.Combine(ApplicationDataPathForAllUsers, "ApplicationSetings.xml");
            }
        }

        //-----------------------------------------------------------
        // PerUserApplicationSettingsFilePath()
        //-----------------------------------------------------------
        public static String PerUserApplicationSettingsFilePath
        {
            get
            {
                return Path.Combine(ApplicationDataPathForCurrentUser, "ApplicationSetings.xml");
            }
        }

        //-----------------------------------------------------------
        // GetFilesRecursive()
        // 
        // This function will provide a collection of all files in dirInfo
        // and any subdirectories.
        //-----------------------------------------------------------
        public static IEnumerable<FileInfo> GetFilesRecursive(DirectoryInfo dirInfo)
        {
            // This is an iterator, so nothing is read until enumeration and each folder is listed
            // only when reached. Listing errors therefore surface partway through. Files in
            // subfolders come before the folder's own files, depth first.
            DirectoryInfo[] dirs = dirInfo.GetDirectories();
            for (int i = 0; i < dirs.Length; i++)
            {
                DirectoryInfo d = dirs[i];
                foreach (FileInfo f in GetFilesRecursive(d))
                    yield return f;
            }
            FileInfo[] files = dirInfo.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo f = files[i];
                yield return f;
            }
        }

        //-----------------------------------------------------------
        // FindDirLookingUpward()
        // This function will start at the 'startingDirectory' argument that was passed to it
        // and then search up the chain of "source" directories.
        // Example: c:\test\src\tools\trace
        // If the startingDirectory is c:\test\src\tools\trace\trace32 and dirName is
        // "util" the function will get the directory listings for the various source directories
        // above the current one, i.e.,
        // c:\test\src\tools\trace\trace32\src\util
        // c:\test\src\tools\trace\trace32\util
        // c:\test\src\tools\trace\util
        // c:\test\src\tools\util
        // ... continuing up the tree until there are no parent directories.
        //
        // It will return null in the event that the 'util' directory was not found; otherwise it
        // will return the directory that the util folder was found in (NOT the "util" directory but the
        // "src" directory where the util folder resides).
        //-----------------------------------------------------------
        public static String FindDirLookingUpward(String dirName, String startingDirectory)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(startingDirectory);
            if (!dirInfo.Exists)
            {
                // The passed in starting directory does not exist.
                // If the "starting" directory is the one we are 
                // looking for, then return that down the branch as
                // our "found" directory.  You should *NEVER* do
                // this.
                //
                // The reason that we do this is that sometimes the
                // session tree directory is flat -- in other words, the
                // user named their session directory "win32" instead of "win32\src"
                // which is a newer requirement that has only been found
                // since the Runtime Debug 32 bit toolset has been added.
                // So, we simply return the sessiontree NAME the user chose
                // as the directory name if the sessiontree itself does not
                // even exist.
                if (String.Compare(dirName, startingDirectory, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    return dirName;
                return null;
            }
            // Each level checks its direct subfolders for dirName, ignoring case, then moves to
            // the parent. It stops at the root, whose Parent is null.
            bool foundIt = false;
            do
            {
                DirectoryInfo[] subDirList = dirInfo.GetDirectories();
                foreach (DirectoryInfo subDir in subDirList)
                {
                    if (String.Compare(subDir.Name, dirName, true) == 0)
                    {
                        foundIt = true;
                        break;
                    }
                }
                if (foundIt ||
                    (null == dirInfo.Parent) ||
                    (String.Compare(dirInfo.FullName, dirInfo.Parent.FullName, true) == 0))
                {
                    break;
                }
                dirInfo = dirInfo.Parent;

            } while (!foundIt);
            if (!foundIt)
                return null;
            return Path.Combine(dirInfo.FullName, dirName);
        }

        //-----------------------------------------------------------
        // Summary:
        //      This function analyses a directory path and a target path, which is 
        //      a file or directory, and determines if the directory path contains
        //      the target.
        //
        // Example 1: DirectoryContainsPath(@"c:\temp", @"c:\temp\", true);
        // returns "true" since "c:\temp" is equal to "c:\temp"
        //
        // Example 2: DirectoryContainsPath(@"c:\temp", @"c:\temp\test1.txt", false);
        // returns "true" since "c:\temp" exists and the file "c:\temp\test1.txt" starts
        // with "c:\temp".
        //
        // Example 3: DirectoryContainsPath(@"testससि1\temp", @"testससि1\temp\", true);
        // returns "false" since "testससि1\temp" is NOT THE SAME as "testससि1\temp\" because
        // the two paths have different string lengths.
        //-----------------------------------------------------------
        public static bool DirectoryContainsPath(string directoryPath, string targetPath, bool onlyIfExists)
        {
            // String length check prevents calling IndexOf() unnecessarily.
            // Numeric test is done first because that test is quick and avoids unnecessary
            // string search functions.
            if (targetPath.Length < directoryPath.Length)
                return false;
            // With onlyIfExists false, no check touches the disk.
            if (onlyIfExists)
            {
                // Files and/or directories do not exist if they cannot be found
                if (!Directory.Exists(directoryPath))
                    return false;
                if (!Directory.Exists(targetPath) && !File.Exists(targetPath))
                    return false;
            }
            // ToLower uses the current culture. The separator test keeps "c:\temp2\a.txt" out of
            // "c:\temp": the prefix matches, but the next character is '2'. Only
            // DirectorySeparatorChar counts, so a '/' after the prefix does not.
            if (targetPath.ToLower().StartsWith(directoryPath.ToLower()))
            {
                // if the folder destination name ends with a separator character then the only thing 
                // we need to do is now detect if the source path also begins with that same 
                // separator character.
                if (directoryPath.EndsWith(new String(Path.DirectorySeparatorChar, 1)) ||
                    targetPath.Length == directoryPath.Length ||
                    targetPath[directoryPath.Length] == Path.DirectorySeparatorChar)
                {
                    // The source path's value at position "sourcepath.Length" is equal to 
                    // the directory path separator, therefore we have discovered a
                    // structural match.
                    // 
                    return true;
                }
            }
            return false;
        }

        //-----------------------------------------------------------
        // IsPathUnderFolder()
        //
        // Returns true when "path" resolves to "folderPath" itself or to a
        // location below it. An empty folder path stands for the current directory.
        //-----------------------------------------------------------
        private static bool IsPathUnderFolder(string folderPath, string path)
        {
            char sep = Path.DirectorySeparatorChar;
            // GetFullPath resolves "." and ".." and makes relative paths absolute against the
            // current directory. A path such as "out\..\x.txt" is therefore judged by where it
            // really lands.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath);
            // The trailing separator keeps a sibling such as "C:\out2" from passing as inside
            // "C:\out".
            if (!basePath.EndsWith(new String(sep, 1)))
                basePath += sep;
            string fullPath = Path.GetFullPath(path);
            // The second test accepts the folder itself, for example "C:\out" against base
            // "C:\out\". Case is ignored, as Windows paths are.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(fullPath.TrimEnd(sep), basePath.TrimEnd(sep), StringComparison.OrdinalIgnoreCase);
        }

        //-----------------------------------------------------------
        // CopyDirectoryTree()
        //-----------------------------------------------------------
        public static void CopyDirectoryTree(String srcDir, String destDir, bool overWrite, bool clean)
        {
            GEException.CheckForNullOrEmptyArgument(srcDir, nameof(srcDir));
            GEException.CheckForNullOrEmptyArgument(destDir, nameof(destDir));
            if (Directory.Exists(srcDir) == false)
                throw new GEException(BelroBex.FolderDoesNotExist, srcDir);
            // destDir equal to srcDir, in any letter case, also counts as contained here, so that
            // case throws as well.
            if (DirectoryContainsPath(srcDir, destDir, false) == true)
                throw new GEException(BelroBex.CannotCopyAFolderToWithinItself, srcDir, destDir);
            try
            {
                // If the source directory does not exist, don't proceed. Actually if the source directory and the destination
                // directory are the same there is no need to do anything so just jump out of this function.
                if (String.Compare(srcDir, destDir, true) == 0)
                    return;
                DirectoryInfo sDirInfo = new DirectoryInfo(srcDir);
                if (Directory.Exists(destDir))
				{
					// clean removes the old destination, read-only contents included, before
					// anything is copied.
					if (clean)
						DeleteReadonlyDirectory(destDir);
				}
				// destDir might have been deleted in the above "if" statement or it 
				// might not exist for another reason. We need to check for that so
				// we can create the destination directory.  The test for Exists
				// is repeated because it might have existed prior to deleting the
				// destination directory.
				if (Directory.Exists(destDir) == false && Directory.Exists(destDir) == false)
                    Directory.CreateDirectory(destDir);
                // Get files of source
                FileInfo[] srcFilesInfo = sDirInfo.GetFiles();
                DirectoryInfo[] srcDirInfo = sDirInfo.GetDirectories();
                // Copy the files from source to dest.
                // (create any sub-directories, if needed)
                for (int i = 0; i < srcFilesInfo.Length; i++)
                {
                    // When overWrite is false, an existing file makes CopyTo throw an IOException,
                    // which is wrapped as ErrorCopyingFolder below. Other exception types, such as
                    // UnauthorizedAccessException, pass through unwrapped.
                    srcFilesInfo[i].CopyTo(Path.Combine(destDir, srcFilesInfo[i].Name), overWrite);
                }
                // Copy the directories from source to dest (call this method recursively)
                for (int i = 0; i < srcDirInfo.Length; i++)
                {
                    // Subfolders are always copied with overWrite true and clean false, whatever
                    // the caller passed. Files inside subfolders are replaced, and no subfolder is
                    // emptied first.
                    CopyDirectoryTree(Path.Combine(srcDir, srcDirInfo[i].Name),
                        Path.Combine(destDir, srcDirInfo[i].Name), true, false);
                }
            }
            catch (IOException ex)
            {
                GEException ge = new GEException(BelroBex.ErrorCopyingFolder, ex, srcDir, destDir);
                throw ge;
            }
        }

        public static double GetSizeOf(string[] files)
        {
            long totaldisksize = 0;

            for (int i = 0; i < files.Length; i++)
            {
                if (File.Exists(files[i]))
                {
                    FileInfo fileinfo = new FileInfo(files[i]);
                    long remainder = 0;
                    // Each existing file is rounded to 512-byte blocks, and a size already on a
                    // block boundary gains one more. So 1000 bytes counts as 1024, 1024 counts as
                    // 1536 and an empty file as 512. Missing paths add nothing.
                    System.Math.DivRem(fileinfo.Length, 512, out remainder);
                    totaldisksize += fileinfo.Length + (512 - remainder);
                }
            }

            return Convert.ToDouble(totaldisksize);
        }

        //-----------------------------------------------------------
        // CopyDirectoryAndChangeAttributes()
        //-----------------------------------------------------------
        public static void CopyDirectoryAndChangeAttributes(String srcDir, String destDir,
            bool overWrite, bool clean, FileAttributes fileAttrAdd, FileAttributes fileAttrRemove)
        {
            GEException.CheckForNullOrEmptyArgument(srcDir, nameof(srcDir));
            GEException.CheckForNullOrEmptyArgument(destDir, nameof(destDir));
            //
            // Note, StrUtl.stricmp() function is not used here since this
            // unit is exercised by the util32 unit test program (mostly for historical reasons).
            //
            try
            {
                // If the source directory does not exist, don't proceed. Actually if the source directory and the destination
                // directory are the same there is no need to do anything so just jump out of this function.
                if (String.Compare(srcDir, destDir, true) == 0)
                    return;
                DirectoryInfo sDirInfo = new DirectoryInfo(srcDir);
                if (Directory.Exists(destDir))
                {
                    if (clean)
                        Directory.Delete(destDir, true);
                }
                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }
                // The attribute change applies to the destination folder itself as well as to each
                // file. Remove is applied before add, so a flag in both masks ends up set, and a
                // zero mask changes nothing. Example: remove ReadOnly and add Hidden turn
                // ReadOnly|Archive into Hidden|Archive.
                FileAttributes destAttr;
                destAttr = File.GetAttributes(destDir);
                FileAttributes newDestAttr = destAttr;
                if (fileAttrRemove != 0)
                    newDestAttr = newDestAttr & ~fileAttrRemove;
                if (fileAttrAdd != 0)
                    newDestAttr = newDestAttr | fileAttrAdd;
                if (destAttr != newDestAttr)
                    File.SetAttributes(destDir, newDestAttr);
                // Get files of source
                FileInfo[] srcFilesInfo = sDirInfo.GetFiles();
                DirectoryInfo[] srcDirInfo = sDirInfo.GetDirectories();
                // Copy the files from source to dest.
                // (create any sub-directories, if needed)
                for (int i = 0; i < srcFilesInfo.Length; i++)
                {
                    string destFile = Path.Combine(destDir, srcFilesInfo[i].Name);
                    if (overWrite)
                    {
                        // Resetting to Normal lets CopyTo replace a destination that is read-only
                        // or hidden, which Windows otherwise refuses to overwrite.
                        if (File.Exists(destFile))
                            File.SetAttributes(destFile, FileAttributes.Normal);
                    }
                    srcFilesInfo[i].CopyTo(destFile, overWrite);
                    FileAttributes destFileAttr;
                    destFileAttr = File.GetAttributes(destFile);
                    FileAttributes newDestFileAttr = destFileAttr;
                    if (fileAttrRemove != 0)
                        newDestFileAttr = newDestFileAttr & ~fileAttrRemove;
                    if (fileAttrAdd != 0)
                        newDestFileAttr = newDestFileAttr | fileAttrAdd;
                    if (destFileAttr != newDestFileAttr)
                        File.SetAttributes(destFile, newDestFileAttr);
                }
                // Copy the directories from source to dest (call this method recursively)
                for (int i = 0; i < srcDirInfo.Length; i++)
                {
                    // As in CopyDirectoryTree, subfolders always get overWrite true and clean
                    // false, and they carry the same attribute masks.
                    CopyDirectoryAndChangeAttributes(Path.Combine(srcDir, srcDirInfo[i].Name),
                        Path.Combine(destDir, srcDirInfo[i].Name), true, false, fileAttrAdd, fileAttrRemove);
                }
            }
            catch (IOException ex)
            {
                GEException ge = new GEException(BelroBex.ErrorCopyingFolder, ex, srcDir, destDir);
                throw ge;
            }
        }

        //-----------------------------------------------------------
        // DeleteReadonlyFile()
        //
        // This function will first clear the read-only attribute on the
        // specified file then it will delete it.
        //-----------------------------------------------------------
        public static void DeleteReadonlyFile(string fileName)
        {
            GEException.CheckForNullOrEmptyArgument(fileName, nameof(fileName));
            FileAttributes fileAttr;
            // GetAttributes is outside the try, so a missing file throws FileNotFoundException
            // here instead of returning quietly as DeleteFile would.
            fileAttr = File.GetAttributes(fileName);
            fileAttr &= ~FileAttributes.ReadOnly;
            try
            {
                File.SetAttributes(fileName, fileAttr);
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError,
                    "Failed to clear the read only file when deleting read only file " + fileName + ".  Error was: " +
                    ex.Message);
                // this error is not fatal
            }
            DeleteFile(fileName);
        }

        //-----------------------------------------------------------
        // DeleteReadonlyDirectory()
        //
        // This function will delete a directory that may contain read-only files
        //-----------------------------------------------------------
        public static void DeleteReadonlyDirectory(string targetDir)
        {
            GEException.CheckForNullOrEmptyArgument(targetDir, nameof(targetDir));
            DirectoryInfo dataDirInfo = new DirectoryInfo(targetDir);
            FileAttributes dirAttr;
            // first delete the files in the specified directory, then delete the sub directories
            dirAttr = File.GetAttributes(targetDir);
            dirAttr &= ~FileAttributes.ReadOnly;
            File.SetAttributes(targetDir, dirAttr);
            //
            // Get files of source
            //
            FileInfo[] dataDirInfoFiles = dataDirInfo.GetFiles();
            DirectoryInfo[] dataDirInfoDirs = dataDirInfo.GetDirectories();
            //
            // Remove read-only attributes on all the files in the source
            //
            for (int i = 0; i < dataDirInfoFiles.Length; i++)
            {
                dirAttr = File.GetAttributes(dataDirInfoFiles[i].FullName);
                dirAttr &= ~FileAttributes.ReadOnly;
                File.SetAttributes(dataDirInfoFiles[i].FullName, dirAttr);
                DeleteFile(dataDirInfoFiles[i].FullName);
            }
            //
            // Delete the sub directories (call this method recursively)
            //
            for (int i = 0; i < dataDirInfoDirs.Length; i++)
            {
                DeleteReadonlyDirectory(dataDirInfoDirs[i].FullName);
            }
            // Files and subfolders are gone by now; recursive also sweeps up anything created
            // meanwhile.
            DeleteDirectory(targetDir, true);
        }

        //-----------------------------------------------------------
        // MoveFile()
        //-----------------------------------------------------------
        public static void MoveFile(string sourceFileName, string destFileName)
        {
            // Only IOException is retried. That includes FileNotFoundException and an existing
            // destination, so both wait out the full retry span before they surface. Other
            // exceptions, such as UnauthorizedAccessException, are thrown at once.
            int retryCount = 0;
            while (true)
            {
                retryCount++;
                try
                {
                    File.Move(sourceFileName, destFileName);
                    break;
                }
                catch (IOException)
                {
                    if (retryCount > sTotalFileRetries)
                        throw;
                    System.Threading.Thread.Sleep(sMsBetweenFileRetry);
                }
            }
        }

        //-----------------------------------------------------------
        // DeleteFile()
        //-----------------------------------------------------------
        public static void DeleteFile(string origPath)
        {
            string tempPath;
            // The file is first renamed to a random name in the same folder. The original name is
            // then free at once, even if another open handle delays the final delete. Only the
            // rename is retried.
            string parentDir = Path.GetDirectoryName(origPath);
            int retryCount = 0;
            while (true)
            {
                retryCount++;
                // This is checked on every attempt, so a file that disappears while we wait ends
                // the call without error. A path with no folder part gives an empty parentDir, and
                // the random name is then relative to the current directory.
                if (!File.Exists(origPath))
                    return;
                do
                {
                    tempPath = Path.Combine(parentDir, Path.GetRandomFileName());
                } while (File.Exists(tempPath));
                try
                {
                    File.Move(origPath, tempPath);
                    break;
                }
                catch (IOException)
                {
                    if (retryCount > sTotalFileRetries)
                        throw;
                    System.Threading.Thread.Sleep(sMsBetweenFileRetry);
                }
            }
            // The final delete is not retried. If it fails, the file stays behind under its random
            // name.
            File.Delete(tempPath);
        }

        //-----------------------------------------------------------
        // DeleteDirectory()
        //-----------------------------------------------------------
        public static void DeleteDirectory(string origPath, bool recursive = false)
        {
            if (recursive && Directory.Exists(origPath))
            {
                try
                {
                    // When recursive, files go through DeleteFile and subfolders through this
                    // method first, so each child gets the same rename and retry. A folder that
                    // vanishes meanwhile is ignored.
                    string[] files = Directory.GetFiles(origPath);
                    foreach (string file in files)
                    {
                        DeleteFile(file);
                    }

                    string[] dirs = Directory.GetDirectories(origPath);
                    foreach (string dir in dirs)
                    {
                        DeleteDirectory(dir, true);
                    }
                }
                catch (DirectoryNotFoundException)
                {
                }
            }
            string tempPath;
            string parentDir = Path.GetDirectoryName(origPath);
            int retryCount = 0;
            while (true)
            {
                retryCount++;
                // Checked on every attempt, as in DeleteFile. A folder removed by someone else
                // while we wait ends the call quietly.
                if (!Directory.Exists(origPath))
                    return;
                do
                {
                    tempPath = Path.Combine(parentDir, Path.GetRandomFileName());
                } while (Directory.Exists(tempPath));
                try
                {
                    Directory.Move(origPath, tempPath);
                    break;
                }
                catch (IOException)
                {
                    if (retryCount > sTotalFileRetries)
                        throw;
                    System.Threading.Thread.Sleep(sMsBetweenFileRetry);
                }
            }
            // Without recursive, this delete fails if the renamed folder is not empty.
            Directory.Delete(tempPath, recursive);
        }

        //-----------------------------------------------------------
        // ArchiveFolderContents()
        //-----------------------------------------------------------
        public static bool ArchiveFolderContents(string archiveFilePath, string folderPath,
            ArchiveFolderPath archivePath, bool recurse)
        {
            return ArchiveFolderContents(archiveFilePath, folderPath, archivePath, recurse,
                CompressionLevel.Level6);
        }

        //-----------------------------------------------------------
        // RestoreFolderContents()
        //-----------------------------------------------------------
        public static Exception[] RestoreFolderContents(byte[] zippedContent, string destDirectory,
           ArchiveFolderPath archivePath, bool ignoreExceptions)
        {
            // The result is never null; an empty array means nothing was recorded. With
            // ignoreExceptions false, errors are thrown instead of listed.
            Exception[] exceptions = null;

            MemoryStream memStream = null;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInStream = null;

            // Create stream
            try
            {
                try
                {
                    memStream = new MemoryStream(zippedContent, 0, zippedContent.Length, true, true);

                    zipInStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(memStream);
                }
                catch (Exception ex)
                {
                    if (!ignoreExceptions)
                        throw;
                    JalmeDor.WriteLineIf(JalmeDor.TraceError,
                        "Exception creating zip stream during unzip: " + ex);
                    exceptions = new Exception[] { ex };
                }

                if (exceptions == null)
                    exceptions = RestoreFolderContentsSharpZip(zipInStream, destDirectory, archivePath, ignoreExceptions);
            }
            // caller has already decided to ignore exceptions - important part is to close the streams
            finally
            {
                // The streams are closed even when an exception is on its way out.
                if (zipInStream != null) zipInStream.Close();
                zipInStream = null;
                if (memStream != null) memStream.Close();
                memStream = null;
            }
            if ((exceptions == null) || (exceptions.Length == 0))
                return new Exception[] { };
            return exceptions;
        }

        //-----------------------------------------------------------
        // RestoreFolderContentsSharpZip()
        //-----------------------------------------------------------
        public static Exception[] RestoreFolderContentsSharpZip(ICSharpCode.SharpZipLib.Zip.ZipInputStream inZipStream, string destDirectory,
            ArchiveFolderPath archivePath, bool ignoreExceptions)
        {
            // A null list means throw mode. Every failure below is thrown when exceptions is null
            // and recorded when it is not.
            ArrayList exceptions = (ignoreExceptions) ? new ArrayList() : null;

            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
            int entryCount = 0;

            try
            {
                while ((theEntry = inZipStream.GetNextEntry()) != null)
                {
                    entryCount++;

                    string filePath = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);

                    // Relative joins destDirectory with the entry's folder and checks the result.
                    // Absolute keeps the entry's folder exactly as stored, relative to the current
                    // directory unless rooted, and destDirectory plays no part.
                    switch (archivePath)
                    {
                        case ArchiveFolderPath.None:
                            filePath = null;
                            break;
                        case ArchiveFolderPath.Relative:
                            filePath = Path.Combine(destDirectory, filePath);
                            // The file path is checked, not just its folder, so an entry name with
                            // ".." or a root is refused. In ignore mode the entry is skipped and
                            // the loop moves on.
                            if (!IsPathUnderFolder(destDirectory, Path.Combine(filePath, fileName)))
                            {
                                IOException outsideEx = new IOException(
                                    "Zip entry " + theEntry.Name + " resolves outside of " + destDirectory);
                                if (exceptions == null)
                                    throw outsideEx;
                                JalmeDor.WriteLineIf(JalmeDor.TraceError,
                                    "Skipping zip entry during unzip: " + outsideEx.Message);
                                exceptions.Add(outsideEx);
                                continue;
                            }
                            break;
                    }

                    try
                    {
                        // create the directory
                        if ((filePath != null) && (filePath.Length > 0))
                        {
                            if (!Directory.Exists(filePath))
                                Directory.CreateDirectory(filePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (exceptions == null)
                            throw;

                        JalmeDor.WriteLineIf(JalmeDor.TraceError,
                            "Exception creating directory " + filePath + " during unzip: " + ex);
                        exceptions.Add(ex);
                    }

                    // if this is not a directory entry, extract it
                    if (fileName != String.Empty)
                    {
                        string outName = Path.Combine(filePath, fileName);

                        FileStream streamWriter = null;
                        try
                        {
                            streamWriter = File.Create(outName);

                            int size;
                            // Read returns the current entry's data in 32 KB chunks until it
                            // reports 0 at the entry's end.
                            byte[] data = new byte[32768];
                            size = 32768;

                            using (streamWriter)
                            {
                                while ((size = inZipStream.Read(data, 0, data.Length)) > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (exceptions == null)
                                throw;

                            JalmeDor.WriteLineIf(JalmeDor.TraceError,
                                "Exception writing file " + outName + " during unzip: " + ex);
                            exceptions.Add(ex);
                        }
                        finally
                        {
                            if (streamWriter != null)
                                streamWriter.Close();
                            streamWriter = null;
                        }
                        // Update the date of the extracted file to match the original
                        try
                        {
                            // MinValue means the entry holds no time. Failures here are traced
                            // only and never added to the list.
                            if (theEntry.DateTime != DateTime.MinValue)
                            {
                                FileInfo extractedFileInfo = new FileInfo(outName);

                                extractedFileInfo.CreationTime = theEntry.DateTime;
                                extractedFileInfo.LastWriteTime = theEntry.DateTime;
                            }
                        }
                        catch (Exception ex)
                        {
                            JalmeDor.WriteLineIf(JalmeDor.TraceError,
                                "Exception setting file time " + outName + " during unzip: " + ex);
                            // this exception is not fatal for the overall unzip
                        }

                    } // fileName != String.Empty
                } // while (theEntry = inZipStream.GetNextEntry()) != null)
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError,
                    "Exception unzipping stream: " + ex);

                // if caller requested exceptions be ignored - special processing needs to be done here to check what type of exception we have
                // the sharp zip library may have received a file in a format it cannot read
                if ((entryCount == 0) &&                        // must be on the first entry
                    (ex is ICSharpCode.SharpZipLib.Zip.ZipException))
                {
                    GEException ge = new GEException(BelroBex.ErrorInvalidZipFile, ex, ex.Message);
                    if (exceptions == null)
                        throw ge;
                    exceptions.Add(ge);
                }
                else
                {
                    if (exceptions == null)
                        throw;
                    exceptions.Add(ex);
                }

                if (exceptions == null) throw;
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Exception reading zip contents: " + ex);
                exceptions.Add(ex);
            }
            if ((exceptions == null) || (exceptions.Count == 0))
                return new Exception[] { };
            return (Exception[])exceptions.ToArray(typeof(Exception));
        }

        //-----------------------------------------------------------
        // ArchiveFolderContents()
        //-----------------------------------------------------------
        public static void ArchiveFolderContents(string archiveFilePath, IEnumerable<string> filesToAdd)
        {
            ArchiveFolderContents(archiveFilePath, filesToAdd, null);
        }

        //---------------------------------------------------------------------
        // ArchiveFolderContents()
        //
        // This function will aka "zip" up the contents of filesToAdd.
        // If a non-null zipEntryDirectoryPaths argument is passed, the filesToAdd are stored in the
        // zip file archive with the names specified in zipEntryDirectoryPaths.
        //---------------------------------------------------------------------
        public static void ArchiveFolderContents(string archiveFilePath, IEnumerable<string> filesToAdd,
            IEnumerable<string> zipEntryDirectoryPaths)
        {
            Ionic.Zlib.CompressionLevel ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level6;
            // An existing archive is removed first, read-only or not, so the archive is built from
            // scratch instead of added to.
            if (File.Exists(archiveFilePath))
                // make sure that we can delete the readonly target ZIP file
                DeleteReadonlyFile(archiveFilePath);
            // just create a zip file, if it exists, replace it
            try
            {
                using (ZipFile zipFile = new ZipFile(archiveFilePath))
                {
                    zipFile.CompressionLevel = ionicCompressionLevel;
                    zipFile.UseUnicodeAsNecessary = true; // We will have some non-ascii comments in some zipfiles 
                    if (zipEntryDirectoryPaths != null)
                    {
                        // parallel enumerator...makes C# so much better looking than C, eh? If you want to cry in your 
                        // beer, play around with the enumerators in C...
                        IEnumerator<string> pathEnumerator = zipEntryDirectoryPaths.GetEnumerator();
                        List<string> dirList = new List<string>();
                        foreach (string nameToAdd in filesToAdd)
                        {
                            pathEnumerator.MoveNext();
                            string pathToAdd = pathEnumerator.Current;
                            if (File.Exists(nameToAdd))
                            {
                                //There is a possibility of the
                                //filename already exisitng in the zipfile
                                //. to prevent iondic zip from throwing an exception
                                //it just checks for already  existing files.
                                if (zipFile.ContainsEntry(Path.GetFileName(nameToAdd)))
                                {
                                    JalmeDor.WriteLineIf(JalmeDor.TraceError,
                                        "Duplicate zip file entry requested to be added to archive " + archiveFilePath +
                                        ".  Duplicate entry: " + nameToAdd);
                                    continue;
                                }
                                zipFile.AddFile(nameToAdd, pathToAdd);
                            }
                            else if (Directory.Exists(nameToAdd))
                            {
                                if (!dirList.Contains(pathToAdd))
                                {
                                    // if the archive folder is not also a folder in the zip file
                                    // create it so that the manifest contains both the folders and files requested
                                    zipFile.AddDirectoryByName(pathToAdd);
                                    dirList.Add(pathToAdd);
                                }
                            }
                        }
                        zipFile.Save();
                    }
                    else
                    {
                        foreach (string nameToAdd in filesToAdd)
                        {
                            if (File.Exists(nameToAdd))
                            {
                                //There is a possibility of the
                                //filename already exisitng in the zipfile
                                //. to prevent iondic zip from throwing an exception
                                //it just checks for already  existing files.
                                if (zipFile.ContainsEntry(Path.GetFileName(nameToAdd)))
                                {
                                    JalmeDor.WriteLineIf(JalmeDor.TraceError,
                                        "Duplicate zip file entry requested to be added to archive " + archiveFilePath +
                                        ".  Duplicate entry: " + nameToAdd);
                                    continue;
                                }
                                // Since we are not using the zipEntryDirectoryPaths the
                                // directoryPathInArchive will not be used...
                                // So pass in the current directory so that it can be
                                // put there.
                                zipFile.AddFile(nameToAdd, ".");
                            }
                        }
                        zipFile.Save();
                    }
                }
            }
            catch (Ionic.Zip.ZipException ex)
            {
                throw new ZipException(ex.Message, ex);
            }
        }

        //---------------------------------------------------------------------
        // ArchiveFolderContents()
        //---------------------------------------------------------------------
        public static bool ArchiveFolderContents(string archiveFilePath, string folderPath,
            ArchiveFolderPath archivePath, bool recurse, FileUtils.CompressionLevel compressionOption)
        {
            Ionic.Zlib.CompressionLevel ionicCompressionLevel = ConvertCompressionLevelToIonicCompressionLevel(compressionOption);
            if (File.Exists(archiveFilePath))
                // make sure that we can delete the readonly target ZIP file
                DeleteReadonlyFile(archiveFilePath);
            // just create a zip file, if it exists, replace it
            try
            {
                using (ZipFile zipFile = new ZipFile(archiveFilePath))
                {
                    zipFile.CompressionLevel = ionicCompressionLevel;
                    zipFile.UseUnicodeAsNecessary = true; // Cartoons may have Chinese, Arabic or other languages in the name, note in zip 
                    // Absolute and Relative make the same call, and None passes "." as the folder
                    // in the archive. AddDirectory takes the whole tree, subfolders included.
                    if (archivePath == ArchiveFolderPath.Absolute) zipFile.AddDirectory(folderPath);
                    else if (archivePath == ArchiveFolderPath.None) zipFile.AddDirectory(folderPath, ".");
                    else zipFile.AddDirectory(folderPath);
                    zipFile.Save();
                }
                // When it returns, it always returns true; failures are thrown.
                return true; // for subsequent calls to be managed properly in managing zip log, etc.
            }
            catch (Ionic.Zip.ZipException ex)
            {
                throw new ZipException(ex.Message, ex);
            }
        }

        //-----------------------------------------------------------
        // CalcZipCRC()
        //-----------------------------------------------------------
        public static uint CalcZipCRC(string zipFilePath)
        {
            // This is the CRC-32 of the archive file's raw bytes as a whole, not of any entry. It
            // is read in blocks of 65535 bytes.
            CRC32 zipCRC32 = new CRC32();
            using (FileStream zipFileStream = File.OpenRead(zipFilePath))
            {
                int numBytesRead = 0;
                int BUFFER_SIZE = 65535;
                byte[] buffer = new byte[BUFFER_SIZE];
                int count = zipFileStream.Read(buffer, 0, BUFFER_SIZE);
                numBytesRead += count;
                while (count > 0)
                {
                    zipCRC32.SlurpBlock(buffer, 0, count);
                    count = zipFileStream.Read(buffer, 0, BUFFER_SIZE);
                    numBytesRead += count;
                }
                return (uint)zipCRC32.Crc32Result;
            }
        }

        //-----------------------------------------------------------
        // ConvertCompressionLevelToIonicCompressionLevel()
        //-----------------------------------------------------------
        static private Ionic.Zlib.CompressionLevel ConvertCompressionLevelToIonicCompressionLevel(FileUtils.CompressionLevel compressionOption)
        {
            Ionic.Zlib.CompressionLevel ionicCompressionLevel;
            // Level9 and BestCompression are one value, as are the other enum aliases, so each
            // level needs only one case. A value outside the enum falls to default and means no
            // compression.
            switch (compressionOption)
            {
                case FileUtils.CompressionLevel.BestCompression:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                    break;
                case FileUtils.CompressionLevel.Level1:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.BestSpeed;
                    break;
                case FileUtils.CompressionLevel.Level6:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Default;
                    break;
                case FileUtils.CompressionLevel.Level0:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.None;
                    break;
                case FileUtils.CompressionLevel.Level2:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level2;
                    break;
                case FileUtils.CompressionLevel.Level3:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level3;
                    break;
                case FileUtils.CompressionLevel.Level4:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level4;
                    break;
                case FileUtils.CompressionLevel.Level5:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level5;
                    break;
                case FileUtils.CompressionLevel.Level7:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level7;
                    break;
                case FileUtils.CompressionLevel.Level8:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.Level8;
                    break;

                default:
                    ionicCompressionLevel = Ionic.Zlib.CompressionLevel.None;
                    break;
            }
            return ionicCompressionLevel;
        }


        //---------------------------------------------------------------------
        // RestoreFolderContents()
        //
        // RestoreFolderContents() - This function will extract all files except
        // those whose names match, not including distinct paths, any of the entries
        // specified in the "filter" string passed to it.
        //---------------------------------------------------------------------
        public static Exception[] RestoreFolderContents(string srcFilePath, string destDirectory,
            bool ignoreExceptions, string filter, bool skipZeroSizeFiles)
        {
            const Ionic.Zip.ExtractExistingFileAction extractExistingFileAction =
                Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;

            List<Exception> exceptions = new List<Exception>();
            #region File Filtering
            /* The file filtering code block transforms the "filter" string into a series of
             * useful synonyms that can then be used to compare against the zip file's names.
             * We need to do this for efficiency and you should not call 
             * RestoreFolderContents()
             * more than once per zip file itself.
             */ 
            List<List<string>> resultFilterList = new List<List<string>>();
            // A null filter passes the empty-string test and throws on the first IndexOf. The
            // catch below swallows that, leaving no filters, so every entry is extracted. Lists
            // parsed before any failure stay in effect.
            try
            {
                // In filter syntax, '|' separates alternatives and '*' splits an alternative into
                // fragments that must occur in order. Matching is case-insensitive against the
                // whole entry name, folders included. Entries matching any alternative are
                // skipped, not extracted. Example: "*.log|temp*.txt" parses to [".log"] and
                // ["temp", ".txt"], so "Logs/Temp_a.txt" matches the second and is skipped.
                while (filter != "")
                {
                    List<string> outputSubFilter = new List<string>();
                    // Parse all the 'AND' statements first
                    int filterIndex = filter.IndexOf("|");
                    string subFilter;
                    if (filterIndex != -1)
                    {
                        subFilter = filter.Substring(0, filterIndex).Trim();
                        filter = filter.Substring(filterIndex + 1, filter.Length - (filterIndex + 1)).Trim();
                    }
                    else
                    {
                        subFilter = filter;
                        filter = "";
                    }

                    if (subFilter.Length != 0)
                    {
                        // prefix a wild card character if required.	
                        
                        if (subFilter[0] != '*')
                            subFilter = "*" + subFilter;
                        while (subFilter != "")
                        {
                            // advance the first character onto the next character
                            int firtsindex = subFilter.IndexOf("*");
                            int nextindex = subFilter.IndexOf("*", firtsindex + 1);
                            if (firtsindex != nextindex && firtsindex != -1 && nextindex != -1)
                            {
                                string output = subFilter.Substring(firtsindex + 1, nextindex - (firtsindex + 1));
                                if (output != "")
                                    outputSubFilter.Add(output.ToLower());
                                // The second '*' is kept so the next pass starts at it and finds
                                // the following fragment.
                                subFilter = subFilter.Substring(nextindex, subFilter.Length - nextindex);
                            }
                            else
                            {
                                string output = subFilter.Replace("*", "");
                                if (output != "")
                                    outputSubFilter.Add(output.ToLower());
                                subFilter = "";
                            }
                        }
                    }
                    // finish match...continue loop
                    if (outputSubFilter.Count != 0)
                        resultFilterList.Add(outputSubFilter);
                }
            }
            catch
            {
                // something didn't work, simply default to original function behavior
            }
            #endregion File Filtering
            // Failures on single entries, including the containment check, are collected and
            // returned. A failure creating the folder or opening the archive is thrown as a
            // GEException with ErrorReadingFromFile.
            try
            {
                // try to create the directory. If it already exists
                // don't worry about it...just proceed
                if (!Directory.Exists(destDirectory))
                    Directory.CreateDirectory(destDirectory);

                using (ZipFile zip = new ZipFile(srcFilePath))
                {
                    foreach (ZipEntry theEntry in zip)
                    {
                        try
                        {
                            // go to next file if technical or zero size files are to be ignored
                            if (skipZeroSizeFiles && theEntry.UncompressedSize == 0)
                                continue;
                            
                            string fileName= theEntry.FileName;
                            string compareFilename = fileName.ToLower();
                            // Skip the file if it matches the "filter" fileset
                            bool entryMatch = false;

                            for (int i = 0; i < resultFilterList.Count; i++)
                            {
                                for (int j = 0; j < resultFilterList[i].Count; j++)
                                {
                                    string nextfilter = resultFilterList[i][j];
                                    int nextmatch = compareFilename.IndexOf(nextfilter);
                                    if (nextmatch != -1)
                                    {
                                        // Each matched fragment is cut off together with
                                        // everything before it, so the next fragment is looked for
                                        // only after it. "temp" then ".txt" matches "temp_a.txt"
                                        // but not ".txt.temp".
                                        compareFilename = compareFilename.Substring(nextmatch + nextfilter.Length,
                                            compareFilename.Length - (nextmatch + nextfilter.Length));
                                        entryMatch = true;
                                    }
                                    else
                                    {
                                        entryMatch = false;
                                        break;
                                    }
                                }
                                // We found a match to at least one of our candidate fileFilters
                                // so we don't care about the rest of the fileFilter list.
                                if (entryMatch)
                                    break;
                            }
                            if (entryMatch)
                                continue;
                            // Path.Combine returns a rooted entry name unchanged, and GetFullPath
                            // resolves ".." parts. Both kinds of entry are therefore refused here
                            // before Extract writes anything. The exception lands in the per-entry
                            // catch, so extraction goes on with the next entry.
                            if (!IsPathUnderFolder(destDirectory, Path.Combine(destDirectory, theEntry.FileName)))
                                throw new IOException("Zip entry " + theEntry.FileName + " resolves outside of " + destDirectory);
                            theEntry.Extract(destDirectory, extractExistingFileAction);
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }
                    }
                }
                // return a list of exceptions to the user
                return exceptions.ToArray();
            }
            catch (Exception e)
            {
                GEException ge = new GEException(BelroBex.ErrorReadingFromFile, e, srcFilePath);
                throw ge;
            }
        }

        public static Exception[] RestoreFolderContents(string srcFilePath, string destDirectory, bool ignoreExceptions,
            RestoreFolderContentIncludeFileHandler fileIncludeHandler, bool skipZeroSizeFiles)
        {
            return RestoreFolderContents(srcFilePath, destDirectory, ignoreExceptions, fileIncludeHandler, null,
                skipZeroSizeFiles);
        }

        //---------------------------------------------------------------------
        //  Summary: 
        //      Restores contents of "srcFilePath" into "destDirectory"
        //
        // Arguments:
        //      [ignoreExceptions] True to collect exceptions instead of throwing them.
        //      
        // inclusionFilter - If specified, callback function to determine
        // if a file should be uncompressed (return 'false' to not
        // include this file on an entry by entry basis)
        //---------------------------------------------------------------------
        public static Exception[] RestoreFolderContents(string srcFilePath, string destDirectory, bool ignoreExceptions,
            RestoreFolderContentIncludeFileHandler fileIncludeHandler,
            FileUtils.RestoreFolderContentIncludeFileHandler postFileExtractHandler, bool skipZeroSizeFiles)
        {
             // Without an include handler the call falls back to the plain overload, and
             // postFileExtractHandler is never called.
             if (fileIncludeHandler == null)
                return RestoreFolderContents(srcFilePath, destDirectory, ignoreExceptions, skipZeroSizeFiles);

            Ionic.Zip.ExtractExistingFileAction extractExistingFileAction =
                Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;

            List<Exception> exceptions = new List<Exception>();

            // Opening the archive sits outside the try, so that failure is thrown even when
            // ignoreExceptions is true.
            using (ZipFile zip = new ZipFile(srcFilePath))
            {
                foreach (ZipEntry theEntry in zip)
                {
                    try
                    {
                        // go to next file if technical or zero size files are to be ignored
                        if (skipZeroSizeFiles && theEntry.UncompressedSize == 0)
                            continue;

                        // Each entry starts from a fresh copy of destDirectory. A folder chosen by
                        // the handler applies to that entry only, and the containment check uses
                        // the handler's folder.
                        string destDir = destDirectory;
                        if (fileIncludeHandler(theEntry.FileName, theEntry.UncompressedSize, ref destDir))
                        {
                            if (!IsPathUnderFolder(destDir, Path.Combine(destDir ?? string.Empty, theEntry.FileName)))
                                throw new IOException("Zip entry " + theEntry.FileName + " resolves outside of " + destDir);
                            theEntry.Extract(destDir, extractExistingFileAction);

                            // The post handler gets the original destDirectory, not the one the
                            // include handler chose. Any folder it sets and its return value are
                            // both discarded.
                            if (postFileExtractHandler != null)
                            {
                                destDir = destDirectory;
                                postFileExtractHandler(theEntry.FileName, theEntry.UncompressedSize, ref destDir);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ignoreExceptions)
                        {
                            exceptions.Add(ex);
                            JalmeDor.WriteLineIf(JalmeDor.TraceError, "Exception when extracting " + theEntry.FileName +
                                ". Exception message was: " + ex.Message);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            // if there is a list of exceptions, return that to the caller...
            Exception[] exceptionArray = exceptions.ToArray();

            return exceptionArray;
        }

        //-----------------------------------------------------------
        // RestoreFolderContents()
        //-----------------------------------------------------------
        public static Exception[] RestoreFolderContents(string srcFilePath, string destDirectory, bool ignoreExceptions,
            bool skipZeroSizeFiles)
        {
            const Ionic.Zip.ExtractExistingFileAction extractExistingFileAction =
                Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;

            List<Exception> exceptions = new List<Exception>();
            try
            {
                using (ZipFile zip = new ZipFile(srcFilePath))
                {
                    zip.UseUnicodeAsNecessary = true;
                    zip.ExtractExistingFile = extractExistingFileAction;
                    foreach (ZipEntry theEntry in zip)
                    {
                        try
                        {
                            // go to next file if technical or zero size files are to be ignored
                            if (skipZeroSizeFiles && theEntry.UncompressedSize == 0)
                                continue;
                            if (!IsPathUnderFolder(destDirectory, Path.Combine(destDirectory ?? string.Empty, theEntry.FileName)))
                                throw new IOException("Zip entry " + theEntry.FileName + " resolves outside of " + destDirectory);
                            theEntry.Extract(destDirectory, extractExistingFileAction);
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
				JalmeDor.WriteLineIf(JalmeDor.TraceError, "Restore Folder Contents exception " + ex.Message);
                if (!ignoreExceptions)
                    throw;
            }
            // if there is a list of exceptions, return that to the caller...
            Exception[] exceptionArray = exceptions.ToArray();
            return exceptionArray;
        }

        //-----------------------------------------------------------
        // RestoreFolderContents()
        //-----------------------------------------------------------
        public static Exception[] RestoreFolderContents(byte[] zippedContent, string destDirectory,
            bool ignoreExceptions, bool skipZeroSizeFiles)
        {
            const Ionic.Zip.ExtractExistingFileAction extractExistingFileAction =
				Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;

            List<Exception> exceptions = new List<Exception>();
            try
            {
                using (ZipFile zip = Ionic.Zip.ZipFile.Read(new MemoryStream(zippedContent)))
                {
                    zip.UseUnicodeAsNecessary = true;
                    zip.ExtractExistingFile = extractExistingFileAction;
                    foreach (ZipEntry theEntry in zip)
                    {
                        try
                        {
                            // go to next file if technical or zero size files are to be ignored
                            if (skipZeroSizeFiles && theEntry.UncompressedSize == 0)
                                continue;

                            if (!IsPathUnderFolder(destDirectory, Path.Combine(destDirectory ?? string.Empty, theEntry.FileName)))
                                throw new IOException("Zip entry " + theEntry.FileName + " resolves outside of " + destDirectory);
                            theEntry.Extract(destDirectory, extractExistingFileAction);
                        }
                        catch (Exception ex)
                        {
                            // In throw mode the first failing entry stops extraction, and entries
                            // already written stay on disk.
                            if (ignoreExceptions)
                            {
                                exceptions.Add(ex);
                                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Exception when extracting " + theEntry.FileName +
                                    ". Exception message was: " + ex.Message);
                                continue;
                            }
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Restore Folder Contents exception " + ex.Message);
                if (!ignoreExceptions)
                    throw;
            }
            // if there is a list of exceptions, return that to the caller...
            Exception[] exceptionArray = exceptions.ToArray();
            return exceptionArray;
        }

        //-----------------------------------------------------------
        // AddFileInZip()
        //-----------------------------------------------------------
        public static void AddFileInZip(string zipFilePath, string fileToAdd, string subDirInZip,
            FileUtils.CompressionLevel level)
        {
            using (ZipFile zip = new ZipFile(zipFilePath))
            {
                zip.CompressionLevel = ConvertCompressionLevelToIonicCompressionLevel(level);
                string name = Path.Combine(subDirInZip ?? "", Path.GetFileName(fileToAdd)).Replace('\\', '/');
                // An entry under the name the file is added as is removed first, since DotNetZip
                // refuses to add a second entry under an existing name.
                if (zip[name] != null)
                    zip.RemoveEntry(name);
                zip.AddFile(fileToAdd, subDirInZip);
                zip.Save();
            }
        }

        //-----------------------------------------------------------
        // CreateEmptyZipFile()
        //-----------------------------------------------------------
        public static void CreateEmptyZipFile(string tempZipFileName)
        {
            using (ZipFile zip = new ZipFile(tempZipFileName))
            {
                zip.Save();
            }
        }

        //-----------------------------------------------------------
        // RefreshFileInZip()
        //-----------------------------------------------------------
        public static bool RefreshFileInZip(string zipFilePath, string filetoadd, FileUtils.CompressionLevel level)
        {
            StringCollection filelist = new StringCollection();
            filelist.Add(filetoadd);
            return RefreshFileInZip(zipFilePath, filelist, level);
        }

        //-----------------------------------------------------------
        // RefreshFileInZip()
        //-----------------------------------------------------------
        public static bool RefreshFileInZip(string zipFilePath, StringCollection filesToAdd,
            FileUtils.CompressionLevel level)
        {
            // Returns false only for bad arguments or a missing archive; it never creates one.
            if (string.IsNullOrEmpty(zipFilePath) || (null == filesToAdd)) return false;
            if (!File.Exists(zipFilePath)) return false;
            using (ZipFile zip = new ZipFile(zipFilePath))
            {
                zip.CompressionLevel = ConvertCompressionLevelToIonicCompressionLevel(level);
                foreach (string filetoadd in filesToAdd)
                {
                    string name = Path.GetFileName(filetoadd);
                    if (zip.EntryFileNames.Contains(name))
                        zip.RemoveEntry(name);
                    // Each file is stored at the archive root and replaces a root entry of the
                    // same name.
                    zip.AddFile(filetoadd, ".");
                }
                zip.Save();
            }
            return true;
        }

        #region Legal Name API

        //-----------------------------------------------------------
        // IsLegalFileName()
        //-----------------------------------------------------------
        public static bool IsLegalFileName(string fileName, out string errorMessage)
        {
            string badChars;
            return IsLegalFileName(fileName, out errorMessage, out badChars);
        }

        //-----------------------------------------------------------
        // IsLegalPath()
        //-----------------------------------------------------------
        public static bool IsLegalPath(string pathName, out string errorMessage)
        {
            errorMessage = string.Empty;
            string badPathChars = string.Empty;

            // Only characters from GetInvalidPathChars are looked for. Each appears once in the
            // message, separated by spaces.
            foreach (char ch in Path.GetInvalidPathChars())
            {
                if (pathName.IndexOf(ch) > -1 && badPathChars.IndexOf(ch) == -1)
                    badPathChars = badPathChars + ch + " ";
            }

            if (badPathChars != string.Empty)
            {
                badPathChars = badPathChars.Trim();
                errorMessage = string.Format(TorbeRia.InvalidPathNameChars, badPathChars);
                return false;
            }
            else
            {
                return true;
            }
        }

        //-----------------------------------------------------------
        // IsLegalFileName()
        //-----------------------------------------------------------
        public static bool IsLegalFileName(string fileName, out string errorMessage, out string badChars)
        {
            errorMessage = string.Empty;
            badChars = string.Empty;

            // The trimmed name is what is tested and cached, so " a.txt " and "a.txt" share one
            // result.
            fileName = fileName.Trim();

            // If string is empty, it is not legal...
            if (fileName.Length == 0)                         // quick (and common)
            {
                errorMessage = TorbeRia.InvalidFileNameBlank;
                return false;
            }
            // If this file name has already been deem legal, don't go through the expense again...
            if (m_LegalNames.ContainsKey(fileName))
            {
                return true;
            }
            // If this file name has already been deem illegal, just return the results the user
            // previously got. No sense in processing this over and over again...
            if (m_IllegalNames.ContainsKey(fileName))
            {
                errorMessage = m_IllegalNames[fileName];
                if (m_BadChars.ContainsKey(fileName))
                {
                    badChars = m_BadChars[fileName];
                }
                return false;
            }

            // Process the file name. A file name cannot contain a directory separator.
            if (fileName.IndexOf(Path.AltDirectorySeparatorChar) > -1)
                badChars = badChars + Path.AltDirectorySeparatorChar;
            if (fileName.IndexOf(Path.DirectorySeparatorChar) > -1)
                badChars = badChars + Path.DirectorySeparatorChar;
            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                if (fileName.IndexOf(ch) > -1 && badChars.IndexOf(ch) == -1)
                    badChars = badChars + ch;
            }
            foreach (char ch in Path.GetInvalidPathChars())
            {
                if (fileName.IndexOf(ch) > -1 && badChars.IndexOf(ch) == -1)
                    badChars = badChars + ch;
            }
            if (fileName.IndexOf(Path.PathSeparator) > -1 && badChars.IndexOf(Path.PathSeparator) == -1)
                badChars = badChars + Path.PathSeparator;
            if (fileName.IndexOf(Path.VolumeSeparatorChar) > -1 && badChars.IndexOf(Path.VolumeSeparatorChar) == -1)
                badChars = badChars + Path.VolumeSeparatorChar;


            if (badChars != string.Empty)
            {
                errorMessage = string.Format(TorbeRia.InvalidFileNameChars, badChars);
                m_IllegalNames.Add(fileName, errorMessage);
                m_BadChars.Add(fileName, badChars);
                m_IllegalNamesCollection.Add(fileName);
                // Past 10000 cached names the oldest 1000 are evicted, leaving 9001. Their bad
                // characters go with them.
                if (m_IllegalNamesCollection.Count > 10000)
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        m_IllegalNames.Remove(m_IllegalNamesCollection[0]);
                        if (m_BadChars.ContainsKey(m_IllegalNamesCollection[0]))
                        {
                            m_BadChars.Remove(m_IllegalNamesCollection[0]);
                        }
                        m_IllegalNamesCollection.RemoveAt(0);
                    }
                }
                return false;
            }
            // Check for reserved device names
            string fileNameLower = fileName.ToLower();
            // Only bare device names are caught here, such as "nul", "COM1" or plain "com". A name
            // like "con.txt" passes on to the create test below.
            if (fileNameLower == "aux" || fileNameLower == "nul" || fileNameLower == "con" ||
                fileNameLower == "prn" || fileNameLower == "com" || fileNameLower == "lpt" ||
                (fileNameLower.Length == 4 &&
                    (fileNameLower.StartsWith("com") || fileNameLower.StartsWith("lpt")) &&
                    char.IsDigit(fileNameLower, 3)))
            {
                errorMessage = string.Format(TorbeRia.ReservedDeviceName, fileName);
                m_IllegalNames.Add(fileName, errorMessage);
                m_IllegalNamesCollection.Add(fileName);
                if (m_IllegalNamesCollection.Count > 10000)
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        m_IllegalNames.Remove(m_IllegalNamesCollection[0]);
                        if (m_BadChars.ContainsKey(m_IllegalNamesCollection[0]))
                        {
                            m_BadChars.Remove(m_IllegalNamesCollection[0]);
                        }
                        m_IllegalNamesCollection.RemoveAt(0);
                    }
                }
                return false;
            }


            // perform one final test to make sure the file name is world-safe
            // Action->  Create the file name in a new temporary directory.Method->  once the file has been created, erase the file and delete the temporary folder.
            // This will do two very important things, verify that the user has permission to put a file
            // in a directory and also verify that the file can be created by the system
            // (i.e. no access denied, no sharing violation, bad disk, etc...)

            bool result = true;
            // GetTempFileName creates an empty file with a unique name. It is deleted and a folder
            // is made under the same name, so the test file sits alone in a fresh folder.
            string tempDir = Path.GetTempFileName();
            FileStream file = null;
            try
            {
                File.Delete(tempDir);               // GetTempFileName() cannot return a directory path
                Directory.CreateDirectory(tempDir); // do not know if I can sanely do this without the 'try' block...
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                m_IllegalNames.Add(fileName, errorMessage);
                return false;
            }
            // The real create is the final judge. Anything the file system refuses makes the name
            // illegal and caches the system's message, including names the checks above let
            // through.
            string tempFile = Path.Combine(tempDir, fileName);
            try
            {
                // try to create the file name....
                file = File.Create(tempFile);
            }
            catch (Exception ex)
            {
                result = false;
                errorMessage = ex.Message;
            }
            finally
            {
                try
                {
                    if (file != null)
                        file.Close();
                    if (File.Exists(tempFile))
                        File.Delete(tempFile);
                    if (Directory.Exists(tempDir))
                        Directory.Delete(tempDir, true);
                }
                catch
                {
                    // cleanup failures are not fatal
                }
            }

            if (result)
            {
                // remember this file name as already been deemed legal
                // and only do it up to a limit of 10000 entries since
                // I don't want to have this thing grow without bounds
                m_LegalNames.Add(fileName, "");
                m_LegalNamesCollection.Add(fileName);
                if (m_LegalNamesCollection.Count > 10000)
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        m_LegalNames.Remove(m_LegalNamesCollection[0]);
                        m_LegalNamesCollection.RemoveAt(0);
                    }
                }
            }
            else
            {
                m_IllegalNames.Add(fileName, errorMessage);
                m_IllegalNamesCollection.Add(fileName);
                if (m_IllegalNamesCollection.Count > 10000)
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        m_IllegalNames.Remove(m_IllegalNamesCollection[0]);
                        if (m_BadChars.ContainsKey(m_IllegalNamesCollection[0]))
                        {
                            m_BadChars.Remove(m_IllegalNamesCollection[0]);
                        }
                        m_IllegalNamesCollection.RemoveAt(0);
                    }
                }
            }
            return result;
        }

        //-----------------------------------------------------------
        // MakeLegalFileName()
        //-----------------------------------------------------------
        public static string MakeLegalFileName(string origFileName)
        {
            GEException.CheckForNullOrEmptyArgument(origFileName, nameof(origFileName));
            // do a quick check to see if 
            string errMsg;
            // A name that already passes is returned unchanged, untrimmed.
            if (IsLegalFileName(origFileName, out errMsg))
                return origFileName;

            // Process the file name
            string lFileName = origFileName.Trim();
            // trim the leading and trailing spaces from the file name since Windows will
            // tend to auto-trim things like c:\foo.txt if it has a leading or trailing space...it
            // doesn't allow empty strings, Win95 didn't matter but these days it does.
            if (lFileName.Length == 0)
                return null;

            // Separators, characters from GetInvalidPathChars, ';' and ':' each become '_', so
            // "a/b:c" becomes "a_b_c". Characters found only in GetInvalidFileNameChars are left
            // as they are, and the result is not tested again.
            StringBuilder b = new StringBuilder(lFileName);
            b = b.Replace(Path.DirectorySeparatorChar, '_');
            b = b.Replace(Path.AltDirectorySeparatorChar, '_');
            foreach (char ch in Path.GetInvalidPathChars())
            {
                b = b.Replace(ch, '_');
            }
            b = b.Replace(Path.PathSeparator, '_');
            b = b.Replace(Path.VolumeSeparatorChar, '_');
            lFileName = b.ToString();

            // Check for reserved device names and rename it if needed
            string fileNameLower = lFileName.ToLower();
            if (fileNameLower == "aux" || fileNameLower == "nul" || fileNameLower == "con" ||
                fileNameLower == "prn" || fileNameLower == "com" || fileNameLower == "lpt" ||
                (fileNameLower.Length == 4 && (fileNameLower.StartsWith("com") || fileNameLower.StartsWith("lpt")) &&
                 char.IsDigit(fileNameLower, 3)))
            {
                // Device names get a leading underscore, e.g. "COM1" becomes "_COM1".
                lFileName = "_" + lFileName;
            }

            return lFileName;
        }

        #endregion Legal Name API

        //-----------------------------------------------------------
        // GetAllSubFiles()
        //-----------------------------------------------------------
        public static StringCollection GetAllSubFiles(string directory)
        {
            StringCollection allFiles = new StringCollection();
            string[] files = Directory.GetFiles(directory);
            foreach (string file in files)
            {
                allFiles.Add(file);
            }
            string[] subdirs = Directory.GetDirectories(directory);
            foreach (string subdir in subdirs)
            {
                StringCollection subFiles = GetAllSubFiles(subdir);
                foreach (string subFile in subFiles)
                {
                    allFiles.Add(subFile);
                }
            }
            return allFiles;
        }

        /// <summary>
        /// Gets the lowest folder name from a file path. Use this to get the name of a directory
        /// nested within another directory.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFolderName(string filePath)
        {
            // Returns the next-to-last part after splitting on '\': "C:\a\b\file.txt" gives "b".
            // "C:\a\b\" also gives "b", because the last part is empty. A path without '\' gives
            // "", and '/' is not a split point.
            string[] words = filePath.Split(new char[] { Path.DirectorySeparatorChar });
            if (words.Length < 2)
                return "";
            return words[words.Length - 2];
        }

        //-----------------------------------------------------------
        // ReadFileBinary()
        //-----------------------------------------------------------
        public static byte[] ReadFileBinary(FileInfo fileInfo)
        {
            FileStream inStream = null;
            long fileSize = 0;
            byte[] outData = null;
            try
            {
                inStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                // The buffer is sized from the length the FileInfo holds. If the file is now
                // shorter, the tail stays zero; if it grew, the extra is not read.
                fileSize = fileInfo.Length;
                outData = new byte[fileSize];
                int bytesRead = 0;
                while (bytesRead < fileSize)
                {
                    int bytes = inStream.Read(outData, bytesRead, (int)fileSize - bytesRead);
                    if (bytes > 0)
                        bytesRead += bytes;
                    else
                        break;
                }
            }
            finally
            {
                if (inStream != null)
                    inStream.Close();
                inStream = null;
            }
            return outData;
        }

        //-----------------------------------------------------------
        // GetTempPath()
        //-----------------------------------------------------------
        public static string GetTempPath()
        {
            // Each product gets one folder under the user temp folder. The static constructor
            // removes it when no other process with this name is running.
            string tempPath = Path.Combine(Path.GetTempPath(), MakeLegalFileName(Application.ProductName));

            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);
            return tempPath;
        }

        //-----------------------------------------------------------
        // GetTempFileName()
        //-----------------------------------------------------------
        private static object s_SyncObject = new object();

        public static string GetTempFileName()
        {
            return GetTempFileName(null);
        }

        public static string GetTempFileName(string prefix)
        {
            string tempFile;
            // The lock only orders callers in this process. Creating the empty file inside it
            // reserves the name against later callers here. Returns null when the file cannot be
            // created.
            lock (s_SyncObject)
            {
                string tempPath = GetTempPath();
                do
                {
                    string tempFileName = Path.GetRandomFileName();
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        // Here the prefix is made legal first. GetTempDirectory uses its prefix as
                        // given, so a prefix with separators there makes a nested path.
                        string legalPrefix = MakeLegalFileName(prefix);
                        tempFileName = legalPrefix + "-" + tempFileName;
                    }

                    tempFile = Path.Combine(tempPath, tempFileName);
                } while (File.Exists(tempFile) || Directory.Exists(tempFile));

                try
                {
                    if (!Directory.Exists(Path.GetDirectoryName(tempFile)))
                        Directory.CreateDirectory(Path.GetDirectoryName(tempFile));

                    File.Create(tempFile).Close();
                    return tempFile;
                }
                catch
                {
                    return null;
                }
            }
        }

        //-----------------------------------------------------------
        // GetTempDirectory()
        //-----------------------------------------------------------
        public static string GetTempDirectory()
        {
            return GetTempDirectory(null);
        }

        public static string GetTempDirectory(string prefix)
        {
            string tempDir;
            lock (s_SyncObject)
            {
                string tempPath = GetTempPath();
                do
                {
                    string tempFileName = Path.GetRandomFileName();
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        tempFileName = prefix + "-" + tempFileName;
                    }
                    tempDir = Path.Combine(tempPath, tempFileName);
                } while (File.Exists(tempDir) || Directory.Exists(tempDir));

                try
                {
                    Directory.CreateDirectory(tempDir);
                    return tempDir;
                }
                catch
                {
                    return null;
                }
            }
        }

        //-----------------------------------------------------------
        // GetUniqueSubDirectory()
        //-----------------------------------------------------------
        public static string GetUniqueSubDirectory(string folderPath)
        {
            // Null, empty or whitespace throws ArgumentNullException, and a missing folder throws
            // DirectoryNotFoundException. Failing to create the subfolder returns null.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                throw new ArgumentNullException();
            }
            if (!System.IO.Directory.Exists(folderPath))
            {
                throw new System.IO.DirectoryNotFoundException(folderPath);
            }
            lock (s_SyncObject)
            {
                string tempDirFullPath;
                string tempDir;
                do
                {
                    tempDir = System.IO.Path.GetRandomFileName();
                    tempDirFullPath = System.IO.Path.Combine(folderPath, tempDir);
                } while (System.IO.File.Exists(tempDirFullPath) || System.IO.Directory.Exists(tempDirFullPath));

                try
                {
                    System.IO.Directory.CreateDirectory(tempDirFullPath);
                    return tempDirFullPath;
                }
                catch
                {
                    return null;
                }
            }
        }

        //-----------------------------------------------------------
        // IsEmptyDirectory()
        //-----------------------------------------------------------
        public static bool IsEmptyDirectory(string path)
        {
            if (Directory.GetFiles(path, "*.*") == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        //-----------------------------------------------------------
        // SendFileToRecycleBin()
        //-----------------------------------------------------------
        public static void SendFileToRecycleBin(string filePath, bool showAllUI, bool throwExceptionOnCancel)
        {
            Computer myComputer = new Computer();

            // With DoNothing, a cancelled prompt returns normally, as if the file had been sent.
            myComputer.FileSystem.DeleteFile(filePath,
                (showAllUI) ? Microsoft.VisualBasic.FileIO.UIOption.AllDialogs : Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin,
                (throwExceptionOnCancel) ? Microsoft.VisualBasic.FileIO.UICancelOption.ThrowException : Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);

        }

        //-----------------------------------------------------------
        // SendFolderToRecycleBin()
        //-----------------------------------------------------------
        public static void SendFolderToRecycleBin(string folderPath, bool showAllUI, bool throwExceptionOnCancel)
        {
            Computer c = new Computer();
            c.FileSystem.DeleteDirectory(folderPath,
                (showAllUI) ? Microsoft.VisualBasic.FileIO.UIOption.AllDialogs : Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin,
                (throwExceptionOnCancel) ? Microsoft.VisualBasic.FileIO.UICancelOption.ThrowException : Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
        }

        #region Protected Utility methods

        //-----------------------------------------------------------
        // ApplicationDataPathForCurrentUser()
        //-----------------------------------------------------------
        public static string ApplicationDataPathForCurrentUser
        {
            get
            {
                // The override properties win over the application's product and company names.
                // The path is LocalApplicationData\company\product, and reading the property
                // creates it.
                return GetApplicationDataPath(LogFileUserExtent.currentUser, true,
                    ProductNameOverride ?? Application.ProductName, false, CompanyNameOverride ?? Application.CompanyName);
            }
        }

        //-----------------------------------------------------------
        // ApplicationDataPathForAllUsers()
        //-----------------------------------------------------------
        public static string ApplicationDataPathForAllUsers
        {
            get
            {
                return GetApplicationDataPath(LogFileUserExtent.allUsers, true,
                    ProductNameOverride ?? Application.ProductName, false, CompanyNameOverride ?? Application.CompanyName);
            }
        }

        //-----------------------------------------------------------
        // ApplicationDataPathForNoUserUnitTestEntry()
        //-----------------------------------------------------------
        public static string ApplicationDataPathForNoUserUnitTestEntry
        {
            get
            {
                // noUser reaches the default branch of GetApplicationDataPath, which throws
                // GEException.
                return GetApplicationDataPath(LogFileUserExtent.noUser, true,
                    ProductNameOverride ?? Application.ProductName, false, CompanyNameOverride ?? Application.CompanyName);
            }
        }

        //-----------------------------------------------------------
        // CommonDataPathForCurrentUser()
        //-----------------------------------------------------------
        public static string CommonDataPathForCurrentUser
        {
            get
            {
                // "Common" takes the place of the product name, so all products of one company
                // share this folder.
                return GetApplicationDataPath(LogFileUserExtent.currentUser, true, "Common", false,
                    CompanyNameOverride ?? Application.CompanyName);
            }
        }

        //-----------------------------------------------------------
        // CommonDataPathForAllUsers()
        //-----------------------------------------------------------
        public static string CommonDataPathForAllUsers
        {
            get
            {
                return GetApplicationDataPath(LogFileUserExtent.allUsers, true, "Common", false, CompanyNameOverride ?? Application.CompanyName);
            }
        }

        public static string ProductNameOverride { get; set; } = null;
        public static string CompanyNameOverride { get; set; } = null;

        //-----------------------------------------------------------
        // ThemeFilePathForAllUsers()
        //-----------------------------------------------------------
        public static string ThemeFilePathForAllUsers
        {
            get
            {
                return GetApplicationDataPath(LogFileUserExtent.allUsers, true, "ThemeFile", false, CompanyNameOverride ?? Application.CompanyName);
            }
        }

        //-----------------------------------------------------------
        // AllUsersPublicPath()
        //-----------------------------------------------------------
        public static string AllUsersPublicPath
        {
            get
            {
                string publicPath = "";
                // Stays empty when neither platform check holds.
                if (WMIuserInfo.IsVistaOrLater)
                {
                    publicPath = System.Environment.GetEnvironmentVariable("PUBLIC");
                }
                else if (WMIuserInfo.IsXp32)
                {
                    publicPath = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
                }
                return publicPath;
            }
        }

        //-----------------------------------------------------------
        // CrashReportFilesPath()
        //-----------------------------------------------------------
        public static string CrashReportFilesPath
        {
            get
            {
                // With createAlways false, the base folder is not created here. The
                // CreateDirectory calls below create every missing parent as well.
                string path = GetApplicationDataPath(LogFileUserExtent.allUsers, false, "Crash Reports", true, CompanyNameOverride ?? Application.CompanyName);
                path = Path.Combine(path, ProductNameOverride ?? Application.ProductName);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                path = Path.Combine(path, Application.ProductVersion);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

		//-----------------------------------------------------------
		// GetTraceFilePath()
		//-----------------------------------------------------------
		public static string GetTraceFilePath(TraceFileCategory traceCategory)
		{
			// The version variants add a ProductVersion subfolder. Every call creates the folder
			// if it is missing.
			switch (traceCategory)
			{
				case TraceFileCategory.AllUsersProductSpecific:
					return GetAllUsersApplicationDataPath(ProductNameOverride ?? Application.ProductName, false);
				case TraceFileCategory.AllUsersProductAndVersionSpecific:
					return GetAllUsersApplicationDataPath(ProductNameOverride ?? Application.ProductName, true);
				case TraceFileCategory.CurrentUserProductSpecific:
					return GetCurrentUserApplicationDataPath(ProductNameOverride ?? Application.ProductName, false);
				case TraceFileCategory.CurrentUserProductAndVersionSpecific:
					return GetCurrentUserApplicationDataPath(ProductNameOverride ?? Application.ProductName, true);
				default:
					throw new ArgumentException(traceCategory.ToString());
			}
		}

		private enum LogFileUserExtent
        {
            currentUser,
            allUsers,
            noUser = 99
        }

		//-----------------------------------------------------------
		// GetApplicationDataPath()
		//-----------------------------------------------------------
		private static string GetApplicationDataPath(LogFileUserExtent whichUsers, bool createAlways,
            string prodName, bool includeVersionSubFolder, string companyName)
        {
            string mainPath;

            switch (whichUsers)
            {
                case LogFileUserExtent.allUsers:
                    mainPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    break;
                case LogFileUserExtent.currentUser:
                    mainPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    break;
                default:	// No user.
                    throw new GEException(BelroBex.ArgumentInvalid, whichUsers,
                        "LogFileUserExtent");
            }
            // The layout is base\company\product, then version when asked. A null company or
            // product name makes Path.Combine throw ArgumentNullException.
            string path = Path.Combine(mainPath, Path.Combine(companyName, prodName));
            if (null != path)
            {
                if (createAlways && !Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            if (null != path)
            {
                if (includeVersionSubFolder)
                {
                    path = Path.Combine(path, Application.ProductVersion);
                    if (createAlways && !Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }
            }
            return path;
        }

        //-----------------------------------------------------------
        // SetSecurityAccessForBuiltInUsersGroup()
        //-----------------------------------------------------------
        public static void SetSecurityAccessForBuiltInUsersGroup(string filePath, FileSystemRights fileSystemRights)
        {
            // Gets the BUILTIN/User group security identifier. Using a security identifier the applicaiton can
            // bind to a user group on any platform regardless of the language settings of the OS.
            // The BUILTIN/Users group represents all users which are not logged as administrator.
            SecurityIdentifier builtInUsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            // Gets current file security properties.
            FileSecurity usersAttitude = File.GetAccessControl(filePath);

            // Find the security rule about BUILTIN/Users
            AuthorizationRuleCollection knownRules = usersAttitude.GetAccessRules(true, true, typeof(SecurityIdentifier));

            // Grants the requested rights on the file to the BUILTIN/Users group.
            usersAttitude.SetAccessRule(
                new FileSystemAccessRule(
                    builtInUsersSid,
                    fileSystemRights,
                    AccessControlType.Allow
                     )
                    );
            // Nothing changes on disk until the modified descriptor is written back here.
            File.SetAccessControl(filePath, usersAttitude);
        }

        //-----------------------------------------------------------
        // GetCurrentUserApplicationDataPath()
        //-----------------------------------------------------------
        public static string GetCurrentUserApplicationDataPath(string prodName)
        {
            return GetApplicationDataPath(LogFileUserExtent.currentUser, true, prodName, false, CompanyNameOverride ?? Application.CompanyName);
        }

        //-----------------------------------------------------------
        // GetCurrentUserApplicationDataPath()
        //-----------------------------------------------------------
        public static string GetCurrentUserApplicationDataPath(string prodName, bool includeVersionSubFolder)
        {
            return GetApplicationDataPath(LogFileUserExtent.currentUser, true, prodName, includeVersionSubFolder, CompanyNameOverride ?? Application.CompanyName);
        }

        //-----------------------------------------------------------
        // GetAllUsersApplicationDataPath()
        //-----------------------------------------------------------
        public static string GetAllUsersApplicationDataPath(string prodName)
        {
            return GetApplicationDataPath(LogFileUserExtent.allUsers, true, prodName, false, CompanyNameOverride ?? Application.CompanyName);
        }

        //-----------------------------------------------------------
        // GetAllUsersApplicationDataPath()
        //-----------------------------------------------------------
        public static string GetAllUsersApplicationDataPath(string prodName, bool includeVersionSubFolder)
        {
            return GetApplicationDataPath(LogFileUserExtent.allUsers, true, prodName, includeVersionSubFolder, CompanyNameOverride ??  Application.CompanyName);
        }

        //-----------------------------------------------------------
        // LoadAssemblyFrom()
        //
        // summary: This will call the Assembly.LoadFrom() method and ALSO verify that the loaded assembly
        // occurs in the same path as the file that was specified to be loaded.
        // This is important because for a long time our application has supported multiple assemblies
        // with the same exact file name but stored in different directories.  The Assembly.LoadFrom()
        // function does not check if the file already exists somewhere else and loads from that environment
        // instead of the one actually specified if the assembly that must be loaded has been loaded before.
        //
        // Without further ado, this function was designed expressly for the Assembly.LoadFrom() function, you should
        // prefer to use this function when you need to work around this issue, but if you don't meet the criteria for
        // using this function simply rely on the Assembly.LoadFrom() function -- this helper is most OBVIOUSLY designed
        // for cases where you are loading plugin style DLLs from the same exact file name but actually located in multiple
        // locations on your hard drive...
        //-----------------------------------------------------------
        public static Assembly LoadAssemblyFrom(string assemblyFile, string fileTypeForErrorMessage)
        {
            Assembly asm = Assembly.LoadFrom(assemblyFile);
            DirectoryInfo dirInfoAssemblyFile = new DirectoryInfo(Path.GetDirectoryName(assemblyFile));
            DirectoryInfo dirInfoLoadedAssembly = new DirectoryInfo(Path.GetDirectoryName(asm.Location));

            // LoadFrom returns an already loaded assembly of the same identity even from another
            // folder, which this test detects. The comparison is exact and case-sensitive.
            if (dirInfoAssemblyFile.FullName != dirInfoLoadedAssembly.FullName)
            {
                if (string.IsNullOrEmpty(fileTypeForErrorMessage))
                    fileTypeForErrorMessage = TorbeRia.Assembly;		// just use a generic descriptor
                string errorMessage =
                    string.Format(TorbeRia.AssemblyLoadWrongDirectory, fileTypeForErrorMessage,
                        Path.GetFileNameWithoutExtension(assemblyFile), assemblyFile, asm.Location);

                throw new GEException(errorMessage);
            }
            return asm;
        }

        //-----------------------------------------------------------
        // TestMethodForExecuteMethod()
        //-----------------------------------------------------------
        public static string TestMethodForExecuteMethod(string arg1, string arg2)
        {
            return "I was executed with " + arg1 + " " + arg2;
        }

        //-----------------------------------------------------------
        // QuoteArgument()
        //
        // Quotes a single command line argument so that it is passed
        // to the started process unchanged.
        //-----------------------------------------------------------
        private static string QuoteArgument(string arg)
        {
            // This follows the usual Windows rule for splitting a command line. Backslashes are
            // literal except before a quote, where 2n+1 of them escape a literal quote, and before
            // the closing quote, where they are doubled. Examples: a"b gives "a\"b", C:\dir\ gives
            // "C:\dir\\", and null or empty gives "".
            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in arg ?? string.Empty)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Backslashes held back are written now: doubled plus one before a quote, as they
                // were otherwise.
                quoted.Append('\\', (ch == '"') ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                quoted.Append(ch);
            }
            // Trailing backslashes are doubled so the closing quote is not escaped.
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        //-----------------------------------------------------------
        // ExecuteMethodWithElivatedPrivleges()
        //-----------------------------------------------------------
        public static bool ExecuteMethodWithElivatedPrivleges(string fullPathToAssembly, string fullNamespaceAndClassName, string methodName, params string[] methodArgs)
        {
            // Gets the install directory of the executable based on the path to the calling assembly
            string path = Path.Combine(Path.Combine(InstallInfo.RootInstallDirectory, "ExecuteMethod"), "ExecuteMethod.exe");

            // The search order is RootInstallDirectory\ExecuteMethod, then WorkStationST, then the
            // startup folder. The trace names only the last path tried.
            if (!File.Exists(path))
            {
                path = Path.Combine(InstallInfo.WorkStationST, "ExecuteMethod.exe");
                if (!File.Exists(path))
                {
                    path = Path.Combine(System.Windows.Forms.Application.StartupPath, "ExecuteMethod.exe");
                    if (!File.Exists(path))
                    {
                        JalmeDor.WriteLine("Failed to find the Execute Method application at: " + path);
                        return false;
                    }
                }
            }
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo(path);
                // The RunAs verb needs UseShellExecute true, and when the shell is used
                // CreateNoWindow has no effect.
                processInfo.Verb = "RunAs"; // Vista requires this
                processInfo.UseShellExecute = true;
                processInfo.CreateNoWindow = true; // Do not open it a window
                processInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                // params is an array so we can pass any number of strings to the method
                StringBuilder arguments = new StringBuilder();
                arguments.Append(QuoteArgument(fullPathToAssembly));
                arguments.Append(" ");
                arguments.Append(QuoteArgument(fullNamespaceAndClassName));
                arguments.Append(" ");
                arguments.Append(QuoteArgument(methodName));
                if (methodArgs != null)
                {
                    foreach (string arg in methodArgs)
                    {
                        arguments.Append(" ");
                        arguments.Append(QuoteArgument(arg));
                    }
                }
                processInfo.Arguments = arguments.ToString();

                // Run process
                process.StartInfo = processInfo;
                try
                {
                    process.Start();
                    // The caller is blocked until the child exits, with no timeout.
                    process.WaitForExit();
                    if (process.ExitCode != 0) //Not OK.
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // A start that fails, such as a declined elevation prompt, ends here.
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Error executing elevated privilege ExecuteMethod with args: " + arguments.ToString() + " exception: " + ex.Message);
                    // We will return true after this try block is complete
                }
            }
            return true; //Process has returned OK or exception was thrown.
        }
        #endregion

        #region Zip/unzip routine to save and restore RIS file in BsonT objects
        //---------------------------------------------------------------------
        // CompressString()
        //
        // This function will compress a string of any kind you supply to it.
        // It will create a very small output string that is basically a base64
        // encoded version of a compress stream.  You can then have this string
        // stored in a database, etc.  That is what we are doing with RIS
        // file sections in Version 2 files sections.
        //---------------------------------------------------------------------
        public static string CompressString(string stringToZip)
        {
            // convert the string into a byte array
            byte[] inputBytesi = System.Text.Encoding.UTF8.GetBytes(stringToZip);
        
            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen true keeps ms usable after the GZipStream is disposed. Disposing
                // writes the gzip trailer, so the bytes are read only after this block.
                using (System.IO.Compression.GZipStream zs = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
                {
                    zs.Write(inputBytesi, 0, inputBytesi.Length);
                }

                //The position is at the end of the stream after compressing,
                //so rewind it before reading the compressed bytes

                ms.Position = 0;
                byte[] gzBuffer2 = new byte[ms.Length];
                ms.Read(gzBuffer2, 0, gzBuffer2.Length);

                // The layout is a 4-byte length of the UTF-8 input in BitConverter byte order,
                // then the gzip data, all in base64. Example: "hello" is 5 UTF-8 bytes, so the
                // buffer starts 05 00 00 00.
                byte[] gzBuffer = new byte[gzBuffer2.Length + 4];
                System.Buffer.BlockCopy(gzBuffer2, 0, gzBuffer, 4, gzBuffer2.Length);
                System.Buffer.BlockCopy(BitConverter.GetBytes(inputBytesi.Length), 0, gzBuffer, 0, 4);

                // We will return as a base64 encoded string....
                return System.Convert.ToBase64String(gzBuffer);
            }
        }

        //---------------------------------------------------------------------
        // DecompressString()
        //
        // This function will take the output of the CompressString() function
        // and return it to its original state.  This is a completely reversible
        // process.
        //---------------------------------------------------------------------
        public static string DecompressString(string zippedString)
        {
            //convert the base64 string to bytes
            byte[] gzBuffer = System.Convert.FromBase64String(zippedString);

            using (MemoryStream ms = new MemoryStream())
            {
                // The first 4 bytes hold the original message length used during compression
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);
                byte[] buffer = new byte[msgLength];
                ms.Position = 0;
                using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    int totalRead = 0;
                    int bytesRead;
                    // Read may return fewer bytes than asked, hence the loop. If the data holds
                    // fewer bytes than the prefix says, the rest stays zero and decodes as '\0'
                    // characters.
                    while (totalRead < buffer.Length &&
                        (bytesRead = zip.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                    {
                        totalRead += bytesRead;
                    }
                }
                return System.Text.Encoding.UTF8.GetString(buffer);
            }
        }
        #endregion

        #region Ini File IO methods
        //-----------------------------------------------------------
        // ReadINIFile()
        //-----------------------------------------------------------
        public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> ReadINIFile(string filePath)
        {
            // A missing file gives null, while an existing empty file gives an empty dictionary.
            if (!File.Exists(filePath))
                return null;

            var result = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
            System.Collections.Generic.Dictionary<string, string> sectionDict = null;

            string[] lines = File.ReadAllLines(filePath);
            foreach (string line in lines)
            {
                // Tests run on the raw line, so only "//" in the first column marks a comment. A
                // header with leading or trailing spaces is not recognised.
                if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("//"))
                {
                    //section
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        string sectionName = line.Substring(1, line.Length - 2);
                        sectionDict = new System.Collections.Generic.Dictionary<string, string>();
                        // A repeated section header starts a new dictionary that replaces the
                        // earlier one, dropping its keys.
                        result[sectionName] = sectionDict;
                    }
                    //keyvalue
                    else if (line.IndexOf("=") > 0)
                    {
                        string key = line.Substring(0, line.IndexOf("=")).Trim();
                        string value = line.Substring(line.IndexOf("=") + 1).Trim();
                        // A repeated key keeps the last value. A key line before any section
                        // header throws NullReferenceException, since sectionDict is still null.
                        sectionDict[key] = value;
                    }
                }
            }

            return result;
        }

        //-----------------------------------------------------------
        // WriteINIFile()
        //-----------------------------------------------------------
        public static void WriteINIFile(string filePath, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> dict)
        {
            GEException.CheckForNullOrEmptyArgument(filePath, nameof(filePath));
            GEException.CheckForNullArgument(dict, nameof(dict));

            var lines = new System.Collections.Generic.List<string>();

            // Order follows the dictionaries' enumeration, and each section ends with a blank
            // line. Keys and values are written as given, and ReadINIFile trims them on the way
            // back.
            foreach (string sectionName in dict.Keys)
            {
                lines.Add(string.Format("[{0}]", sectionName));
                var sectionDict = dict[sectionName];

                foreach (var keyValue in sectionDict.Keys)
                {
                    lines.Add(string.Format("{0}={1}", keyValue, sectionDict[keyValue]));
                }

                lines.Add(string.Empty);
            }

            // An existing file is overwritten.
            File.WriteAllLines(filePath, lines);
        }
        #endregion

        #region Windows event log methods
        static EventLog GetEventLogObject(string eventlogname)
        {
            // Names match ignoring case; null when no log has that name.
            EventLog[] eventLogList = EventLog.GetEventLogs();
            foreach (EventLog log in eventLogList)
            {
                if (string.Compare(eventlogname, log.Log, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return log;
            }
            return null;
        }

        public static void GetWindowsEventLog(EventLog log, String tempfile, bool allcontent)
        {
            StringBuilder strline = new StringBuilder();
            using (StreamWriter writer = new StreamWriter(tempfile))
            {
                DateTime fromDate;
                if (allcontent)
                {
                    // new DateTime() is DateTime.MinValue, so allcontent exports every entry.
                    // Otherwise the entries from the last 30 days of local time are exported.
                    fromDate = new DateTime();
                }
                else
                {
                    fromDate = System.DateTime.Now.AddDays(-30);
                }

                // orderby reads every matching entry before the first row is written, newest
                // first.
                var query = from e in log.Entries.Cast<EventLogEntry>()
                            where e.TimeWritten >= fromDate
                            orderby e.TimeWritten descending
                            select e;

                // Comma plus tab separates the header fields, as in each row below.
                string headerLine = $"Type, \tTime, \tSource, \tIndex, \tTask Category, \tDescription"; // Fields separated by commas.
                writer.WriteLine(headerLine);

                foreach (EventLogEntry ev in query)
                {
                    // CR and LF are removed so each entry stays on one line.
                    string message = ev.Message.Replace("\n", "");
                    message = message.Replace("\r", "");

                    strline.Clear();
                    // EntryType 0 is printed as "None", and so is category 0.
                    strline.AppendFormat("{0},", ev.EntryType == 0 ? "None" : ev.EntryType.ToString());
                    strline.AppendFormat("\t{0},", ev.TimeWritten.ToShortDateString() + " " + ev.TimeWritten.ToShortTimeString());
                    strline.AppendFormat("\t{0},{1}, {2}", ev.Source, ev.Index.ToString(), ev.CategoryNumber == 0 ? "None" : ev.Category);
                    strline.AppendFormat("\t{0}", message);
                    writer.WriteLine(strline.ToString());
                }
                writer.Close();
            }
        }

        public static string GetLatest30DaysWindowsEventLog(string path, string eventlogname)
        {
            //Write the file for Windows event log.
            string tempfile = Path.Combine(path, eventlogname + "WindowsEventLog.csv");
            EventLog log = GetEventLogObject(eventlogname);
            if (log != null)
            {
                GetWindowsEventLog(log, tempfile, false);
                return tempfile;
            }
            JalmeDor.WriteLine(string.Format("The Windows event log was not created. The name {0} could not be found in the Windows Event log collection.", eventlogname));
            return null;
        }

        public static bool SaveWindowsEventLog(string eventLogName, string destinationFileName, out string errorMessage)
        {
            errorMessage = string.Empty;

            try
            {
                using (var session = new EventLogSession())
                {
                    // An existing file is removed first, read-only or not. The "*" query exports
                    // every event together with its message text.
                    if (File.Exists(destinationFileName))
                    {
                        FileUtils.DeleteReadonlyFile(destinationFileName);
                    }
                    session.ExportLogAndMessages(eventLogName, PathType.LogName, "*", destinationFileName);
                }

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
