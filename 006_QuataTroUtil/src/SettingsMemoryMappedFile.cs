/*
 * Keeps settings in a named 1 MiB memory-mapped block that every process opening the same path
 * shares, loading it from an XML file of Key and Field elements and writing it back. The block is
 * a header followed by append-only records: UTF-8 strings located by string nodes, a linked list
 * of key nodes, and a linked list of value nodes for each key. A named mutex guards the block.
 * Because new records are only appended, a block filled past a threshold is written to XML and
 * rebuilt from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using QuataTro.Automation;

namespace QuataTro.Util
{
	public class SettingsMemoryMappedFile
	{
		/// <summary>
		/// positionMax is about 90% of this capacity; a write that ends past it makes
		/// CheckFreeSpace compact the block.
		/// </summary>
		const long capacityOfMMF = 1048576; // 1M
		const long positionMax = 943718;
		MemoryMappedFile m_file;
		Mutex m_Mutex;
		string m_Path = "";

		/// <summary>
		/// Backslashes are replaced because a backslash in a kernel object name separates a
		/// namespace prefix. The out flag is true only when this call created the mutex; in that
		/// case this thread owns it and fills the block from XML before releasing it. Otherwise the
		/// thread does not own the mutex and uses the block as another process left it.
		/// </summary>
		public SettingsMemoryMappedFile(string path)
		{
			m_Path = path;

			string pathAsMMF = Path.ChangeExtension(path, "mmf");
			pathAsMMF = pathAsMMF.Replace('\\', '/');
			m_file = MemoryMappedFile.CreateOrOpen(pathAsMMF, capacityOfMMF);

			string pathAsMutex = Path.ChangeExtension(path, "Mutex");
			pathAsMutex = pathAsMutex.Replace('\\', '/');
			bool MMFCreated;
			m_Mutex = new Mutex(true, pathAsMutex, out MMFCreated);
			if (MMFCreated)
			{
				try
				{
					using (var accessor = m_file.CreateViewAccessor())
					{
						ReadFromXml(path, accessor);
					}
				}
				finally
				{
					m_Mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Resets the block to empty. The new header has zeroed counters and links, and its next
		/// free position equals the header's own size, so records start right after it.
		/// </summary>
		private static SettingsMMFHeader WriteInitialHeader(MemoryMappedViewAccessor accessor)
		{
			var header = new SettingsMMFHeader();
			header.nextFreePosition = Marshal.SizeOf(header);
			accessor.Write(0, ref header);
			return header;
		}

		/// <summary>
		/// A thread that gets AbandonedMutexException still owns the mutex, so the lock is held
		/// either way. If the previous owner died between raising countWriteAttemptStarted and
		/// copying it to countWriteAttemptFinished, it may have left half-linked nodes; the block
		/// is then emptied, not reloaded from XML.
		/// </summary>
		void AcquireLock(MemoryMappedViewAccessor accessor)
		{
			try
			{
				m_Mutex.WaitOne();
			}
			catch (AbandonedMutexException)
			{
				SettingsMMFHeader header;
				accessor.Read(0, out header);
				if (header.countWriteAttemptStarted != header.countWriteAttemptFinished)
				{
					// A write failed midway, the MMF is corrupted, restore initial state.
					WriteInitialHeader(accessor);
				}
			}
		}
		void ReleaseLock()
		{
			m_Mutex.ReleaseMutex();
		}

		
		/// <summary>
		/// Rebuilds the block from the XML file, appending each key and field as it is read. Any
		/// parse failure leaves an empty block rather than a partial one, marked so that it is not
		/// saved over the file it could not read.
		/// </summary>
		private static void ReadFromXml(string path, MemoryMappedViewAccessor accessor)
		{
			SettingsMMFHeader header = WriteInitialHeader(accessor);


				// An empty file, like a missing one, holds nothing to keep, so the first save writes it.
				if (!File.Exists(path) || new FileInfo(path).Length == 0)
					return;

				// Holds the slot that receives the next key's position: offset 0 of the header for
				// the first key, and after that each new key's NextKey slot.
				long lastValueNodeHeader = 0;
				long nextPosition = header.nextFreePosition;

			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(path);
				reader.XmlResolver = null;
				// Maps each key name to the slot that receives its next field's position: first
				// the key's firstValue, then the latest field's next-value slot. A repeated Key
				// name gets no new node, and its fields are appended to the first key's chain.
				Dictionary<string, long> keysToReferenceNodes = new Dictionary<string, long>();
				string currentPath = null;
				while (reader.Read())
				{
					if (reader.Depth == 1 && reader.Name == "Key" && reader.NodeType == XmlNodeType.Element)
					{
						currentPath = reader.GetAttribute("name");
						if (!keysToReferenceNodes.ContainsKey(currentPath))
						{
							// this is a workaround, it is actually possible to create
							// multiple identical key nodes, when a thread hasn't written
							// its value to disk, another one created that key node and
							// wrote it to disk, if the first one then tries to write the
							// same key, it won't be visible by read accessor, but can be
							// seen by the write accessor, so instead of checking by accessor
							// we track which keys we already encountered.
							SettingsMMFStringNode Key = WriteStringNodeToMMF(accessor, ref nextPosition, currentPath);
							accessor.Write(lastValueNodeHeader, nextPosition);

							accessor.Write(nextPosition, ref Key);
							nextPosition += Marshal.SizeOf(Key);

							accessor.Write(nextPosition, 0L); // NextKey
							lastValueNodeHeader = nextPosition;
							nextPosition += 8;

							accessor.Write(nextPosition, 0L); // firstValue
							keysToReferenceNodes.Add(currentPath, nextPosition);
							nextPosition += 8;
						}
					}
					else if (reader.Depth == 2 && reader.Name == "Field" && reader.NodeType == XmlNodeType.Element)
					{
						// A Field with no name attribute, or one outside any Key, throws here, and
						// the catch leaves the whole block empty.
						string valueName = reader.GetAttribute("name");
						SettingsMMFStringNode Key = WriteStringNodeToMMF(accessor, ref nextPosition, valueName);
						accessor.Write(keysToReferenceNodes[currentPath], nextPosition);
						accessor.Write(nextPosition, ref Key);
						nextPosition += Marshal.SizeOf(Key);


						// The text is only reached by the next Read, so a zero-length placeholder
						// keeps the node and its next-value slot together. The placeholder is
						// overwritten when there is text; an empty Field keeps it and reads back
						// as an empty string.
						SettingsMMFStringNode Value = new SettingsMMFStringNode(); // dummy write
						Value.length = 0;
						Value.position = 0;
						long ValueNodePosition = nextPosition;
						accessor.Write(nextPosition, ref Value);
						nextPosition += Marshal.SizeOf(Value);

						accessor.Write(nextPosition, 0L); // next value 0
						keysToReferenceNodes[currentPath] = nextPosition;
						nextPosition += 8;

						// now create the value node
						reader.Read();
						if (reader.NodeType == XmlNodeType.Text)
						{
							Value = WriteStringNodeToMMF(accessor, ref nextPosition, reader.Value);
							accessor.Write(ValueNodePosition, ref Value);
						}
					}
				}
				// The header is read back because writing the first key's link at offset 0 changed
				// it.
				accessor.Read(0, out header);
				header.nextFreePosition = (int)nextPosition;
				accessor.Write(0, ref header);
			}
			catch (Exception)
			{
				header = WriteInitialHeader(accessor);
				header.readFromXmlFailed = 1;
				accessor.Write(0, ref header);
			}
			if (reader != null)
			{
				reader.Close();
			}
		}

		/// <summary>
		/// Appends the bytes with no terminator and returns their position and length. For example,
		/// "abc" at 100 gives length 3 and position 100, and moves nextPosition to 103.
		/// </summary>
		static SettingsMMFStringNode WriteStringNodeToMMF(MemoryMappedViewAccessor accessor, ref long nextPosition,
			string stringToWrite)
		{
			byte[] bytes = new UTF8Encoding().GetBytes(stringToWrite);
			accessor.WriteArray(nextPosition, bytes, 0, bytes.Length);
			SettingsMMFStringNode stringNode = new SettingsMMFStringNode();
			stringNode.length = bytes.Length;
			stringNode.position = nextPosition;
			nextPosition += bytes.Length;
			return stringNode;
		}

		internal void WriteToXml()
		{
			var accessor = m_file.CreateViewAccessor();
			AcquireLock(accessor);
			try
			{
				WriteToXmlFromMMF(m_Path, accessor);
			}
			finally
			{
				ReleaseLock();
				accessor.Dispose();
			}
		}
		/// <summary>
		/// Follows nextKey links from the header's first-key link until a zero link. Nodes are read
		/// lazily, so the lock has to be held across the whole enumeration.
		/// </summary>
		static IEnumerable<SettingsMMFKeyNode> AllKeyNodes(MemoryMappedViewAccessor accessor)
		{
			SettingsMMFHeader header;
			accessor.Read(0, out header);
			var firstKeyNodePos = header.positionFirstKeyNode;
			SettingsMMFKeyNode node;
			while (firstKeyNodePos != 0)
			{
				accessor.Read(firstKeyNodePos, out node);
				yield return node;
				firstKeyNodePos = node.nextKey;
			}
		}
		static string ReadStringNode(MemoryMappedViewAccessor accessor, SettingsMMFStringNode settingsMMFStringNode)
		{
			byte[] buffer = new byte[settingsMMFStringNode.length];
			accessor.ReadArray(settingsMMFStringNode.position, buffer, 0, settingsMMFStringNode.length);			
			var decoder = Encoding.UTF8.GetDecoder();
			int charCount = decoder.GetCharCount(buffer, 0, settingsMMFStringNode.length);
			char[] chars = new char[charCount];
			decoder.GetChars(buffer, 0, settingsMMFStringNode.length, chars, 0);
			return new string(chars);
		}
		internal static IEnumerable<SettingsMMFValueNode> GetValueNodes(
			MemoryMappedViewAccessor accessor, SettingsMMFKeyNode keyNode)
		{
			var posFirstValuePos = keyNode.firstValue;
			SettingsMMFValueNode node;
			while (posFirstValuePos != 0)
			{
				accessor.Read(posFirstValuePos, out node);
				yield return node;
				posFirstValuePos = node.nextValue;
			}
		}
		/// <summary>
		/// Returns false without touching the file when its directory is missing or the block came
		/// from a failed read. Otherwise it overwrites the file with every key and field in list
		/// order.
		/// </summary>
		private static bool WriteToXmlFromMMF(string path, 
			MemoryMappedViewAccessor accessor)
		{
			if (!Directory.Exists(Path.GetDirectoryName(path)))
				return false;
			SettingsMMFHeader header;
			accessor.Read(0, out header);
			if (header.readFromXmlFailed != 0)
				return false;
			XmlTextWriter xmlWriter = null;
			try
			{
				xmlWriter = new XmlTextWriter(path, null);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("ApplicationSettings");
				foreach (var keyNode in AllKeyNodes(accessor))
				{
					xmlWriter.WriteStartElement("Key");
					xmlWriter.WriteAttributeString("name", ReadStringNode(accessor, keyNode.keyName));					
					foreach (var valueNode in GetValueNodes(accessor, keyNode))
					{
						xmlWriter.WriteStartElement("Field");
						xmlWriter.WriteAttributeString("name", ReadStringNode(accessor, valueNode.ValueName));
						xmlWriter.WriteString(ReadStringNode(accessor, valueNode.ValueValue));
						xmlWriter.WriteEndElement();
					}
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndDocument();
			}
			catch (Exception e)
			{
				// A read-only file is reported and treated as not written, which also stops
				// CheckFreeSpace from rebuilding; any other error propagates.
				if (e is UnauthorizedAccessException)
				{
					MessageBox.Show(string.Format(GlobalResources.ReadOnlyFile, path));
					return false;
				}
				else
				{
					throw;
				}

			}
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Flush();
					xmlWriter.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// A returned PathContext keeps the mutex until it is disposed, so it must be disposed on
		/// the same thread, since only the owning thread can release a mutex. The null return
		/// releases the mutex here.
		/// </summary>
		private PathContext GetOrCreatePathContext(string path, PathContext.CreateOption createOption)
		{
			var accessor = m_file.CreateViewAccessor();
			AcquireLock(accessor);
			try
			{
				long positionLast;
				SettingsMMFKeyNode keyNode = FindKeyNode(path, accessor, out positionLast);

				if (keyNode.keyName.length != 0)
				{
					return new PathContext(positionLast, this);
				}

				if (createOption == PathContext.CreateOption.ReturnNullIfNotFound)
				{
					ReleaseLock();
					return null;
				}

				// FindKeyNode zeroed the name length of the node it returned, so the node is
				// re-read before its nextKey is set; writing back the zeroed copy would blank that
				// key's name.
				accessor.Read(positionLast, out keyNode);

				SettingsMMFHeader header;
				accessor.Read(0, out header);
				// The started count is raised before any record is written and copied to the
				// finished count afterward, so AcquireLock can detect a crash in between.
				header.countWriteAttemptStarted++;
				accessor.Write(0, ref header);

				long newFreeSpace = header.nextFreePosition;
				var keyName = WriteStringNodeToMMF(accessor, ref newFreeSpace, path);

				SettingsMMFKeyNode newNode = new SettingsMMFKeyNode();
				newNode.keyName = keyName;
				newNode.nextKey = 0;
				newNode.firstValue = 0;

				long position = newFreeSpace; 

				accessor.Write(position, ref newNode);
				newFreeSpace += Marshal.SizeOf(newNode);

				if (positionLast == 0)
				{
					header.positionFirstKeyNode = (int)position;
				}
				else
				{
					keyNode.nextKey = (int)position;
					accessor.Write(positionLast, ref keyNode);
				}
				header.nextFreePosition = (int)newFreeSpace;
				header.countWriteAttemptFinished = header.countWriteAttemptStarted;
				accessor.Write(0, ref header);

				bool reBuilt;
				CheckFreeSpace(accessor, newFreeSpace, out reBuilt);
				// A rebuild relocates every record, so the new key's position is looked up again.
				if (reBuilt)
				{
					FindKeyNode(path, accessor, out positionLast);
					position = positionLast;
				}

				return new PathContext(position, this);
			}
			finally
			{
				accessor.Dispose();
			}
		}
		/// <summary>
		/// Compares names exactly, with case counting. On a match, positionLastKeyNode is that
		/// node's position; on a miss it is the last node visited, or 0 for an empty list, which is
		/// where a new key gets linked.
		/// </summary>
		SettingsMMFKeyNode FindKeyNode(string path, MemoryMappedViewAccessor accessor, out long positionLastKeyNode)
		{
			SettingsMMFHeader header;
			accessor.Read(0, out header);
			var pos = header.positionFirstKeyNode;
			positionLastKeyNode = 0;
			SettingsMMFKeyNode keyNode = new SettingsMMFKeyNode();
			keyNode.keyName.length = 0; // start with a dummy value
			keyNode.keyName.position = 0;
			keyNode.nextKey = 0;
			keyNode.firstValue = 0;

			while (pos != 0)
			{
				positionLastKeyNode = pos;
				accessor.Read(pos, out keyNode);
				if (path == ReadStringNode(accessor, keyNode.keyName))
				{
					return keyNode;
				}
				else
				{
					pos = keyNode.nextKey;
				}
			}
			keyNode.keyName.length = 0; // dummy
			return keyNode;
		}
		internal PathContext CreatePathContext(string path)
		{
			return GetOrCreatePathContext(path, PathContext.CreateOption.CreateIfNotFound);
		}

		public bool TryGetValue(string path, string name, out string value)
		{
			value = null;
			PathContext pathContext = GetOrCreatePathContext(path, PathContext.CreateOption.ReturnNullIfNotFound);
			if (pathContext == null) return false;
			using (pathContext)
			{
				return pathContext.TryGetValue(name, out value);
			}
		}
		
		/// <summary>
		/// Compaction is a round trip: writing XML drops superseded value strings, and ReadFromXml
		/// lays out only the live records.
		/// </summary>
		internal void CheckFreeSpace(MemoryMappedViewAccessor accessor, long nextFreePosition,
			out bool reBuilt)
		{
			reBuilt = false;
			// The block is only reloaded when the XML file took the current settings.
			if (nextFreePosition > positionMax && WriteToXmlFromMMF(m_Path, accessor))
			{
				ReadFromXml(m_Path, accessor);
				reBuilt = true;
			}

			SettingsMMFHeader header;
			accessor.Read(0, out header);

			// should never happen
			if (reBuilt && header.nextFreePosition > positionMax)
			{
				WriteInitialHeader(accessor);
				WriteToXmlFromMMF(m_Path, accessor);
			}
		}
		
		/// <summary>
		/// Reads and writes one key's fields while holding the mutex taken by
		/// GetOrCreatePathContext. m_PositionKeyNode is the key node's offset, refreshed after a
		/// rebuild.
		/// </summary>
		public class PathContext : IDisposable
		{
			SettingsMemoryMappedFile m_Parent;
			MemoryMappedViewAccessor m_Accessor;
			long m_PositionKeyNode;
			
			internal PathContext(long positionKeyNode, SettingsMemoryMappedFile parent)
			{
				m_PositionKeyNode = positionKeyNode;
				m_Parent = parent;
				m_Accessor = m_Parent.m_file.CreateViewAccessor();
			}

			public bool TryGetValue(string valueName, out string value)
			{
				value = null;
				SettingsMMFKeyNode keyNode;
				m_Accessor.Read(m_PositionKeyNode, out keyNode);

				SettingsMMFValueNode valueNode;
				var valueNodePos = keyNode.firstValue;
				while (valueNodePos != 0)
				{
					m_Accessor.Read(valueNodePos, out valueNode);
					if (valueName == ReadStringNode(m_Accessor, valueNode.ValueName))
					{
						value = ReadStringNode(m_Accessor, valueNode.ValueValue);
						return true;
					}
					valueNodePos = valueNode.nextValue;
				}
				return false;
			}

			/// <summary>
			/// Works like FindKeyNode: returns the match and its position, or on a miss the last
			/// node's position (0 when the key has no fields) with a zero name length.
			/// </summary>
			SettingsMMFValueNode FindValueNode(string field, long firstValue, out long positionLastValueNode)
			{
				SettingsMMFValueNode valueNode = new SettingsMMFValueNode();
				var pos = firstValue;
				positionLastValueNode = 0;
				while (pos != 0)
				{
					positionLastValueNode = pos;
					m_Accessor.Read(pos, out valueNode);
					if (field == ReadStringNode(m_Accessor, valueNode.ValueName))
					{
						return valueNode;
					}
					else
					{
						pos = valueNode.nextValue;
					}
				}
				valueNode.ValueName.length = 0; // dummy
				return valueNode;
			}

			/// <summary>
			/// Setting a field to its current value writes nothing. Otherwise the new value string
			/// is appended: an existing node is rewritten in place to point at it, leaving the old
			/// string as dead space. A missing field gets its name and a new node appended, linked
			/// from the key or from the last value.
			/// </summary>
			public void SetValue(string valueName, string value)
			{
				SettingsMMFKeyNode keyNode;
				m_Accessor.Read(m_PositionKeyNode, out keyNode);

				long positionLast;
				SettingsMMFValueNode valueNode = FindValueNode(valueName, keyNode.firstValue, out positionLast);
				bool nodeFound = valueNode.ValueName.length > 0;

				string existingValue = null;
				if (nodeFound)
				{
					existingValue = ReadStringNode(m_Accessor, valueNode.ValueValue);
					if (existingValue == value) return;
				}
				
				SettingsMMFHeader header;
				m_Accessor.Read(0, out header);
				header.countWriteAttemptStarted++;
				m_Accessor.Write(0, ref header);

				long newFreeSpace = header.nextFreePosition;
				var valueNodeValue = WriteStringNodeToMMF(m_Accessor, ref newFreeSpace, value);
				if (!nodeFound)
				{
					var valueNodeName = WriteStringNodeToMMF(m_Accessor, ref newFreeSpace, valueName);
					valueNode.ValueName = valueNodeName;
					valueNode.nextValue = 0;
					valueNode.ValueValue = valueNodeValue;
					m_Accessor.Write(newFreeSpace, ref valueNode);
					if (positionLast == 0)
					{
						keyNode.firstValue = (int)newFreeSpace;
						m_Accessor.Write(m_PositionKeyNode, ref keyNode);
					}
					else
					{
						SettingsMMFValueNode valueNodeLast;
						m_Accessor.Read(positionLast, out valueNodeLast);
						valueNodeLast.nextValue = (int) newFreeSpace;
						m_Accessor.Write(positionLast, ref valueNodeLast);
					}
					newFreeSpace += Marshal.SizeOf(valueNode);
				}
				else
				{
					valueNode.ValueValue = valueNodeValue;
					m_Accessor.Write(positionLast, ref valueNode);
				}
				header.nextFreePosition = (int)newFreeSpace;
				header.countWriteAttemptFinished = header.countWriteAttemptStarted;
				m_Accessor.Write(0, ref header);

				bool reBuilt;
				// The key name is read before CheckFreeSpace because a rebuild overwrites the
				// bytes that keyNode points at.
				string keyName = ReadStringNode(m_Accessor, keyNode.keyName);
				m_Parent.CheckFreeSpace(m_Accessor, newFreeSpace, out reBuilt);
				// A rebuild moves every node, so the key's position is looked up again.
				if (reBuilt)
				{
					m_Parent.FindKeyNode(keyName, m_Accessor, out m_PositionKeyNode);
				}
			}

			public void Dispose()
			{
				m_Parent.ReleaseLock();
				m_Accessor.Dispose();
			}
			internal enum CreateOption{CreateIfNotFound, ReturnNullIfNotFound}
		}
	}
}
