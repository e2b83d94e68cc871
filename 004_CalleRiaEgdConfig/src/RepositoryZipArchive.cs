/*
 * Packs a directory tree into a zip archive held in memory and hands it back as a byte array.
 * Callers set BaseDirectory and may narrow the result with the producer ID and document type
 * filters, then call Archive. Archive opens the zip stream, walks the tree through RecurseFolders
 * and leaves the bytes in Contents and FileSize. Files are picked by name against the document
 * type filter. Subfolders are entered only when their name matches a producer ID. A null filter
 * admits everything at that step.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using QuataTro.Util;
using static QuataTro.Util.FileUtils;
using QuataTro.Automation;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	public class RepositoryZipArchive
	{
		/// <summary>
		/// After Archive this holds the memory stream's whole internal buffer, which can be longer
		/// than the archive; only the first fileSize bytes are zip data.
		/// </summary>
		byte[] contents;
		string fileName;
		string baseDirectory;
		long fileSize;
		uint[] producerIds;
		EgdConfigDocType[] documentTypes;
		public byte[] Contents
		{
			get { return contents; }
			set { contents = value; }
		}
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}
		public string BaseDirectory
		{
			get { return baseDirectory; }
			set { baseDirectory = value; }
		}
		public long FileSize
		{
			get { return fileSize; }
			set { fileSize = value; }
		}
		public uint[] ProducerIds
		{
			set { producerIds = value; }
		}
		public EgdConfigDocType[] DocumentTypes
		{
			set { documentTypes = value; }
		}
		private MemoryStream memStream;
		private ZipOutputStream zipStream;

		public RepositoryZipArchive()
		{
			producerIds = null;
			documentTypes = null;
			memStream = null;
			zipStream = null;
		}

		/// <summary>
		/// Parses a semicolon-separated list such as "100;200" into producerIds. A null string
		/// keeps the current filter, and an empty or non-numeric entry, as in "100;", makes
		/// Convert.ToUInt32 throw.
		/// </summary>
		public void FilterProducerIds(string producerIdsString)
		{
			string[] ids;
			int index = 0;
			if (producerIdsString != null)
			{
				ids = producerIdsString.Split(';');
				index = 0;
				producerIds = new uint[ids.Length];
				foreach (string s in ids)
				{
					producerIds[index++] = System.Convert.ToUInt32(s);
				}
			}
		}
		/// <summary>
		/// Names are matched to EgdConfigDocType ignoring case, so "guidevice" is accepted; an
		/// unknown name makes Enum.Parse throw. A null string keeps the current filter.
		/// </summary>
		public void FilterDocumentTypes(string documentTypesString)
		{
			string[] types;
			int index = 0;
			if (documentTypesString != null)
			{
				types = documentTypesString.Split(';');
				index = 0;
				documentTypes = new EgdConfigDocType[types.Length];
				foreach (string s in types)
				{
					documentTypes[index++] = (EgdConfigDocType) Enum.Parse(
						typeof(EgdConfigDocType),
						s, true);
				}
			}
		}

		//---> method Archive
		public void Archive(ArchiveFolderPath archivePath)
		{
			// Reset first, so a failure before the zip stream exists leaves no result from an
			// earlier call.
			contents = null;
			fileSize = 0;

			GEException.CheckForNullArgument(this.baseDirectory, "BaseDirectory");
			try
			{
				this.memStream = new MemoryStream();
				this.zipStream = new ZipOutputStream(memStream);
				this.zipStream.SetLevel(9);

				RecurseFolders(this.baseDirectory, archivePath);
			}
			finally
			{
				if (this.zipStream != null)
				{
					// Finish writes the zip directory, so it must run before Length and the buffer
					// are read; otherwise the captured bytes would not be a complete archive.
					this.zipStream.Finish();
					this.zipStream.Flush();
					this.memStream.Flush();

					this.fileSize = this.memStream.Length;
					this.contents = this.memStream.GetBuffer();

					this.zipStream.Close();
					this.memStream.Close();
				}
			}
		}

		private void RecurseFolders(string thisFolder, ArchiveFolderPath archivePath)
		{
			GEException.CheckForNullArgument(this.zipStream, "zipStream");
			GEException.CheckForNullArgument(thisFolder, "thisFolder");
			GEException.CheckForNullArgument(this.baseDirectory, "baseDirectory");
			DirectoryInfo baseDir = new DirectoryInfo(this.baseDirectory);
			DirectoryInfo thisDir = new DirectoryInfo(thisFolder);
			FileInfo[] files = thisDir.GetFiles();
			foreach (FileInfo fi in files)
			{
				// A false flag means the file is written. That happens when there is no type
				// filter, when the name is "<TypeName>.xml" for a listed type, or when it is
				// "Summary.xml" and ConfigurationSummary is listed.
				bool addThisFile = true;
				if (documentTypes != null)
				{
					foreach (EgdConfigDocType type in documentTypes)
					{
						if (fi.Name == Enum.GetName(typeof(EgdConfigDocType), type) + ".xml" ||
							(type == EgdConfigDocType.ConfigurationSummary && fi.Name == "Summary.xml"))
						{
							addThisFile = false;
						}
					}
				}
				else
				{
					addThisFile = false;
				}
				if (!addThisFile)
				{
					FileStream fs = null;

					try
					{
						fs = File.OpenRead(fi.FullName);
						string archName = null;
						switch (archivePath)
						{
							case ArchiveFolderPath.None:
								archName = fi.Name;
								break;
							case ArchiveFolderPath.Absolute:
								archName = fi.FullName;
								break;
							case ArchiveFolderPath.Relative:
								// Drops the base path and one separator. For example, base
								// "C:\Repo" (7 characters) and file "C:\Repo\100\GuiDevice.xml"
								// give a start index of 8 and the entry "100\GuiDevice.xml".
								int index = baseDir.FullName.Length + 1;
								int leng = fi.FullName.Length - baseDir.FullName.Length - 1;
								archName = fi.FullName.Substring(index, leng);
								break;
						}
						ZipEntry ze = new ZipEntry(archName);
						ze.DateTime = fi.LastWriteTime;
						this.zipStream.PutNextEntry(ze);
						byte[] buffer = new byte[65536];
						int byteCount = fs.Read(buffer, 0, buffer.Length);
						while (byteCount > 0)
						{
							this.zipStream.Write(buffer, 0, byteCount);
							byteCount = fs.Read(buffer, 0, buffer.Length);
						}
					}
					finally
					{
						if (fs != null)
						{
							fs.Close();
						}
					}
				}
			}
			DirectoryInfo[] dirs = thisDir.GetDirectories();
			foreach (DirectoryInfo directory in dirs)
			{
				// The producer filter applies at every depth, so a nested folder is entered only
				// if its own name is also a listed ID.
				if (producerIds == null)
				{
					RecurseFolders(directory.FullName, archivePath);
				}
				else
				{
					foreach (uint producerId in producerIds)
					{
						if (directory.Name.Equals(producerId.ToString()))
						{
							RecurseFolders(directory.FullName, archivePath);
							break;
						}
					}
				}
			}
		}
	}
}
