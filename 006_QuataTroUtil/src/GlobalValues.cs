using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using QuataTro.Automation;
using System.Xml;

namespace QuataTro.Util
{
    /// <summary>
    /// Wraps the collections used to hold Global.Values objects
    /// </summary>
    public class GlobalValuesCollection : IGlobalValuesCollection
    {
        /// <summary>
        /// Class used to enable the feature of locking the GlobalValuesCollection with lexical scoping using 'using'
        /// </summary>
        public class GlobalValuesCollectionLock : IDisposable
        {
            private GlobalValuesCollection m_Parent;

            /// <summary>
            /// Constructor locks
            /// </summary>
            /// <param name="parent"></param>
            public GlobalValuesCollectionLock(GlobalValuesCollection parent)
            {
                m_Parent = parent;
                // The dictionary itself is the monitor, so this lock only serializes threads
                // within one process and is re-entrant on the same thread.
                System.Threading.Monitor.Enter(m_Parent.m_Dictionary);
            }

            /// <summary>
            /// Destructor unlocks
            /// </summary>
            public void Dispose()
            {
                // Must run on the thread that entered, so the lock has to be disposed in the same
                // scope that took it.
                System.Threading.Monitor.Exit(m_Parent.m_Dictionary);
            }

        } //end class GlobalValuesCollectionLock

        /// <summary>
        /// Flag to remember whether any values have been updated
        /// </summary>
        private bool m_Modified;

        /// <summary>
        /// Gets or sets the modified flag
        /// </summary>
        public bool Modified
        {
            get { return m_Modified; }
            set { m_Modified = value; }
        }

        /// <summary>
        /// The underlying dictionary used to hold the global values
        /// </summary>
        private SortedDictionary<string, object> m_Dictionary = new SortedDictionary<string, object>();

        /// <summary>
        /// Indexing into the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            set
            {
                // Unlike the multi-process collection this setter never sets Modified; callers set
                // it themselves, as SetValue and Remove do.
                m_Dictionary[key] = value;
            }
        }

        /// <summary>
        /// Returns the key value, if it exists in the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(string key, out object value)
        {
            return m_Dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Indicates if the specified key exists in the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return m_Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Removes the specified key from the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Remove(string key)
        {
            return m_Dictionary.Remove(key);
        }

        /// <summary>
        /// Clears all entries in the dictionary
        /// </summary>
        public void Clear()
        {
            m_Dictionary.Clear();
        }

        /// <summary>
        /// Gets the dictionary enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        /// <summary>
        /// Gets the dictionary enumerator
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        /// <summary>
        /// IDisposable wrapper around locking the Global.Values.Collection object - enables locking with lexical scoping using 'using'
        /// </summary>
        /// <remarks>
        /// There is a subtle, but crucial, difference between the GlobalValuesCollectionLock
        /// here and the MultiProcessGlobalValuesCollectionLock below, in how they acquire their
        /// mutex object.  In the single-proc. version, the mutex object is the dictionary object,
        /// m_Dictionary, itself; this allows us to access the dictionary reference in the Lock object.
        /// In the multi-proc. version, the mutex object is a shared, named mutex; this allows
        /// it to lock across processes.
        /// </remarks>
        public IDisposable Lock
        {
            // Every read of this property takes the lock, so it must only be used in a 'using'
            // statement or the monitor is never released.
            get { return new GlobalValuesCollectionLock(this); }
        }

        /// <summary>
        /// Gets the dictionary, for those processes (like MultiProcessGlobalValuesCollection)
        /// that must manipulate it directly
        /// </summary>
        internal SortedDictionary<string, object> Dictionary
        {
            get { return m_Dictionary; }
        }

    } //end class GlobalValuesCollection

    /// <summary>
    /// Wraps the shared memory section used to share the persisted Global.Values collection across processes
    /// </summary>
    /// <remarks>
    /// The persisted values are kept in an on-disk XML file and, when shared, in a memory-mapped view stream.
    /// The view stream holds the count of writes followed by the serialized dictionary; each process
    /// keeps a cached copy of the dictionary and only deserializes it again when the count has changed.
    /// Access is serialized through a named mutex.  See GlobalValues.UseSharedSection().
    /// </remarks>
    public class MultiProcessGlobalValuesCollection : IGlobalValuesCollection
    {
        /// <summary>
        /// Class used to enable the feature of locking the GlobalValuesCollection with lexical scoping using 'using'
        /// </summary>
        public class MultiProcessGlobalValuesCollectionLock : IDisposable
        {
            private MultiProcessGlobalValuesCollection m_Parent;

            /// <summary>
            /// Constructor locks
            /// </summary>
            /// <param name="parent"></param>
            public MultiProcessGlobalValuesCollectionLock(MultiProcessGlobalValuesCollection parent)
            {
                m_Parent = parent;
                try
                {
                    // Blocks until no other process holds the named mutex; while held, the cached
                    // dictionary is the only copy this process changes.
                    m_Parent.m_Mutex.WaitOne();
                    m_Parent.m_ModifiedDuringCurrentLock = false;

                    //the cached copy is only refreshed when another process has written since it was read
                    m_Parent.m_Stream.Position = 0;
                    // The first 32 bits of the section are the count of writes; the
                    // serialized dictionary follows straight after.
                    int currentCount = m_Parent.m_Reader.ReadInt32();
                    if (currentCount != m_Parent.m_tickCountOfCache)
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        // The binder limits what the shared bytes can materialize to the
                        // dictionary and the stored value types.
                        bf.Binder = new SharedSectionSerializationBinder();
                        // Only reads when the count differs, so a process that wrote last keeps
                        // its own cache without deserializing.
                        m_Parent.m_Dictionary = (SortedDictionary<string, object>)bf.Deserialize(m_Parent.m_Stream);
                        m_Parent.m_tickCountOfCache = currentCount;
                    }
                }
                catch (AbandonedMutexException)
                {
                    // The mutex is still owned after an abandoned wait, but the cache is not
                    // refreshed, so it may be stale for this lock.
                    m_Parent.m_ModifiedDuringCurrentLock = false;
                }
                catch (Exception)
                {
                    // Any other failure while the mutex is held releases it before passing on.
                    m_Parent.m_Mutex.ReleaseMutex();
                    throw;
                }
            }

            /// <summary>
            /// Destructor unlocks
            /// </summary>
            public void Dispose()
            {
                //we only serialize if we modified; always release mutex though
                try
                {
                    if (m_Parent.m_ModifiedDuringCurrentLock)
                    {
                        // Writing must happen before releasing the mutex so no other process reads a
                        // half-written section.
                        m_Parent.SerializeToMMF(); //re-serialize the dictionary to the MMF
                    }
                }
                finally
                {
                    m_Parent.m_Mutex.ReleaseMutex();
                }
            }


        } //end class MultiProcessGlobalValuesCollectionLock

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemViewProcessGuid"></param>
        /// <param name="stream"></param>
        /// <param name="previousCollection"></param>
        public MultiProcessGlobalValuesCollection(string systemViewProcessGuid, MemoryMappedViewStream stream, IGlobalValuesCollection previousCollection)
        {
            m_Stream = stream;
            m_Reader = new BinaryReader(m_Stream);
            m_Writer = new BinaryWriter(m_Stream);
            string mutexName = systemViewProcessGuid + "-GVMutex";
            bool createdNew;
            // Asking for initial ownership means the creating process holds the mutex while it
            // fills the section, so others block instead of reading an empty stream.
            m_Mutex = new Mutex(true, mutexName, out createdNew); //give it initial ownership      
            if (createdNew)
            {
                //We created the mutex, so this is the first instance and the shared section is initialized from the previous collection
                m_Dictionary = ((GlobalValuesCollection)previousCollection).Dictionary;
                try
                {
                    SerializeToMMF(); //serialize the shared dictionary to the MMF
                }
                finally
                {
                    // Only the creator owns the mutex at this point, so only it releases; a
                    // non-creator did not acquire it and must not release.
                    m_Mutex.ReleaseMutex(); //release it so other instances can use it
                }
            }
            else
            {
                //placeholder dictionary until the first lock reads the shared section
                m_Dictionary = new SortedDictionary<string, object>();
            }
        }

        /// <summary>
        /// Serialize back to the shared, memory-mapped file
        /// </summary>
        private void SerializeToMMF() //serialize the dictionary to the MMF
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream buffer = new MemoryStream();
            bf.Serialize(buffer, m_Dictionary);
            // The section must be large enough for the whole serialized dictionary; the stream
            // cannot grow past the mapped view, and a write too large fails before copying anything.
            m_Stream.Position = sizeof(int);
            buffer.WriteTo(m_Stream);
            //the write count written first tells other processes that their cached copy is out of date;
            //one more than the section's own, so it differs from every copy another process holds
            m_Stream.Position = 0;
            m_tickCountOfCache = m_Reader.ReadInt32() + 1;
            m_Stream.Position = 0;
            m_Writer.Write(m_tickCountOfCache); //first 32 bits
        }

        /// <summary>
        /// Only valid while the lock is held; reads and writes outside a lock see or change a copy
        /// other processes may overwrite.
        /// </summary>
        private SortedDictionary<string, object> m_Dictionary; //cached copy of the shared dictionary

        /// <summary>
        /// Indexing into the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            set
            {
                m_Dictionary[key] = value;
                // Marks the lock so that Dispose writes the dictionary back to the shared section.
                m_ModifiedDuringCurrentLock = true;
            }
        }

        /// <summary>
        /// Returns the key value, if it exists in the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(string key, out object value)
        {
            return m_Dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Indicates if the specified key exists in the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return m_Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Removes the specified key from the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Remove(string key)
        {
            if (m_Dictionary.Remove(key))
            {
                // Only an actual removal dirties the section, so removing a missing key does not
                // force a re-serialize.
                m_ModifiedDuringCurrentLock = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears all entries in the dictionary
        /// </summary>
        public void Clear()
        {
            m_Dictionary.Clear();
            m_ModifiedDuringCurrentLock = true;
        }

        /// <summary>
        /// Gets the dictionary enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        /// <summary>
        /// Gets the dictionary enumerator
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        /// <summary>
        /// Flag to remember whether any values have been updated
        /// </summary>
        private bool m_Modified;
        /// <summary>
        /// Gets or sets the modified flag
        /// </summary>
        public bool Modified
        {
            get { return m_Modified; }
            set { m_Modified = value; }
        }
        /// <summary>
        /// IDisposable wrapper around locking the Global.Values.Collection object - enables locking with lexical scoping using 'using'
        /// </summary>
        /// <remarks>
        /// There is a subtle, but crucial, difference between the GlobalValuesCollectionLock
        /// in GlobalValuesCollection above and here (i.e. MultiProcessGlobalValuesCollectionLock),
        /// in how they acquire their mutex object.  In the single-proc. version, the mutex object
        /// is the dictionary object, m_Dictionary, itself; this allows us to access the dictionary
        /// reference in the Lock object.
        /// In the multi-proc. version, the mutex object is a shared, named mutex; this
        /// allows it to lock across processes.
        /// </remarks>
        public System.IDisposable Lock
        {
            get { return new MultiProcessGlobalValuesCollectionLock(this); }
        }
        /// <summary>
        /// Cached memory-mapped view stream
        /// </summary>
        private MemoryMappedViewStream m_Stream;

        /// <summary>
        /// Count of writes that the cached dictionary reflects
        /// </summary>
        private int m_tickCountOfCache;
        /// <summary>
        /// MMF streams
        /// </summary>
        private BinaryReader m_Reader;

        private BinaryWriter m_Writer;

        /// <summary>
        /// Mutex for serializing access to the shared section
        /// </summary>
        private Mutex m_Mutex;

        /// <summary>
        /// Whether the dictionary was modified while the current lock was held
        /// </summary>
        private bool m_ModifiedDuringCurrentLock;

        /// <summary>
        /// Restricts deserialization of the shared section to the dictionary and the value types that can be persisted
        /// </summary>
        private sealed class SharedSectionSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// The stored types cover the value types FormatObject can write, plus object and
            /// string used by the dictionary itself.
            /// </summary>
            private static readonly Type[] s_StoredTypes =
            {
                typeof(object), typeof(string), typeof(Point), typeof(Size), typeof(RectangleF), typeof(Rectangle),
                typeof(Color), typeof(Tristate), typeof(Font), typeof(FontStyle), typeof(GraphicsUnit), typeof(ControllerBackupOptions)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The assembly name from the stream is compared by simple name only, so version
                // and key in the stream do not decide the match.
                string simpleName = new AssemblyName(assemblyName).Name;
                bool knownAssembly = simpleName == typeof(SortedDictionary<,>).Assembly.GetName().Name
                    || Array.Exists(s_StoredTypes, t => t.Assembly.GetName().Name == simpleName);
                // Types from any other assembly are rejected without being loaded.
                Type type = knownAssembly ? Type.GetType(typeName + ", " + assemblyName, false) : null;
                if (type == null || !IsStoredType(type))
                {
                    throw new SerializationException("Unexpected type in shared section: " + typeName);
                }
                return type;
            }

            private static bool IsStoredType(Type type)
            {
                if (type.IsArray)
                {
                    // Arrays are allowed only when their element type is itself allowed, checked
                    // recursively for nested arrays.
                    return IsStoredType(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    // Generic types must be the BCL collections, from the core library or the one
                    // holding SortedDictionary, and every type argument must pass too.
                    if (type.Namespace != "System.Collections.Generic"
                        || (type.Assembly != typeof(object).Assembly && type.Assembly != typeof(SortedDictionary<,>).Assembly))
                    {
                        return false;
                    }
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsStoredType(arg))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // Any primitive is accepted in addition to the explicit list.
                return type.IsPrimitive || Array.IndexOf(s_StoredTypes, type) >= 0;
            }
        }

    } //end class MultiProcessGlobalValuesCollection

    /// <summary>
    /// Container class which is essentially a string -&gt; object dictionary. This class handles loading
    /// and persisting its string/object data in XML files, and loads legacy values from the registry.
    /// </summary>
    public class GlobalValues
    {
        /// <summary>
        /// Flag to remember whether the call to Load would call Save before overwriting any values, or whether it just overwrites existing values
        /// </summary>
        private bool m_SkipSaveWhenCallingLoad;

        /// <summary>
        /// Persisted state variables
        /// </summary>
        private IGlobalValuesCollection m_PersistedValues = new GlobalValuesCollection();

        /// <summary>
        /// Non-persisted state variables
        /// </summary>
        private IGlobalValuesCollection m_NonPersistedValues = new GlobalValuesCollection();

        /// <summary>
        /// Internal constructor, allowing the globals collection wrapper to be constructed in Global.Values only
        /// </summary>
        internal GlobalValues()
        {
        }

        /// <summary>
        /// Indexes the underlying dictionary of globals
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object this[string name]
        {
            get
            {
                return this.GetValue(name);
            }
            set
            {
                this.SetValue(name, value);
            }
        }

        /// <summary>
        /// Selects the collection based on the delimiter (i.e. persisted values are under 'category\name')
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        private IGlobalValuesCollection GetCollection(string keyName)
        {
            // A key with no backslash is never persisted; 'Category\Name' keys go to the persisted
            // collection and are saved to XML.
            if (keyName.IndexOf('\\') == -1) //i.e. no delimiter
            {
                return m_NonPersistedValues;
            }
            return m_PersistedValues;
        }

        /// <summary>
        /// Get the value for the specified global name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object GetValue(string name)
        {
            object o = null;
            IGlobalValuesCollection coll = GetCollection(name);
            using (coll.Lock)
            {
                if (!coll.TryGetValue(name, out o))
                {
                    // A default, once used, is copied into the collection, so later changes to
                    // DefaultValues do not affect this key.
                    o = Global.DefaultValues[name];
                    if (o != null)
                    {
                        // Copying the default does not set Modified, so it alone does not make
                        // Save write the file.
                        coll[name] = o;
                    }
                }
            }
            if (o == null)
            {
                // Thrown outside the lock, so the collection lock is released before the exception
                // propagates.
                throw new GEException(BelroBex.NoDefaultForGlobalValue, name);
            }
            return o;
        }

        /// <summary>
        /// Set the value for the specified global name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        public void SetValue(string name, object val)
        {
            IGlobalValuesCollection coll = GetCollection(name);
            using (coll.Lock)
            {
                object o;
                // Reference equality on objects: a boxed value equal to the stored one still
                // counts as a change and is written.
                if (coll.TryGetValue(name, out o) && val == o)
                {
                    return;
                }
                coll[name] = val;
                coll.Modified = true;
            }
        }

        /// <summary>
        /// Get the value of the specified global name as an enumeration value - the global must
        /// be stored as a string enumeration name.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public System.Enum GetEnum(string name, System.Type type)
        {
            // Only direct System.Enum subclasses pass; any other type, including one whose
            // BaseType is null, does not get here as an enum.
            if (!type.BaseType.Equals(typeof(System.Enum))) //i.e. if this method was called for a non-enum type
            {
                throw new GEException(BelroBex.UnsupportedSettingsType);
            }
            else
            {
                string val = GetValue(name).ToString();
                // GetValue throws rather than returning null, so this branch is reached only if
                // ToString returns null.
                if (val == null)
                {
                    throw new TalbeDex("Attempt to access a Global.Value for which no default has been set");
                }
                else
                {
                    return (System.Enum)System.Enum.Parse(type, val);
                }
            }
        }

        /// <summary>
        /// Set the string value name to the enumeration name.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="en"></param>
        public void SetEnum(string name, System.Enum en)
        {
            // Stored as the enum name so GetEnum can parse it back with Enum.Parse.
            this.SetValue(name, en.ToString());
        }

        /// <summary>
        /// Determine whether the specified global name is in the collection
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            IGlobalValuesCollection coll = GetCollection(name);
            using (coll.Lock)
            {
                return coll.ContainsKey(name);
            }
        }

        /// <summary>
        /// Remove the specified global name from the collection
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Remove(string name)
        {
            IGlobalValuesCollection coll = GetCollection(name);
            using (coll.Lock)
            {
                if (coll.Remove(name))
                {
                    coll.Modified = true;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clear the values collection (none remaining afterwards)
        /// </summary>
        public void RemoveAll()
        {
            // The two collections are locked one after the other, never together, so a reader can
            // see one cleared and the other not.
            using (m_PersistedValues.Lock)
            {
                // Clear does not set Modified on the single-process collection, so Save skips
                // writing after RemoveAll unless something else set it.
                m_PersistedValues.Clear();
            }
            using (m_NonPersistedValues.Lock)
            {
                m_NonPersistedValues.Clear();
            }
        }

        /// <summary>
        /// Load globals from the registry
        /// </summary>
        /// <param name="rk"></param>
        /// <param name="category"></param>
        private void Load(Microsoft.Win32.RegistryKey rk, string category)
        {
            foreach (string name in rk.GetValueNames())
            {
                // Subkeys become nested path segments, e.g. value 'W' under subkey 'S' in category
                // 'CurrentUser' becomes 'CurrentUser\S\W'.
                string newName = category + @"\" + name;
                string typeval = rk.GetValue(name) as string;
                if (typeval != null)
                {
                    object o = null;
                    try
                    {
                        o = this.ParseObject(typeval);
                    }
                    catch (Exception ex)
                    {
                        JalmeDor.WriteLine(ex.Message);
                        // A value that fails to parse, or has an unknown type prefix, is skipped
                        // so the rest of the key can still load.
                        continue;
                    }

                    if (o != null)
                    {
                        // Written without the collection lock; callers must hold it, as
                        // LoadFromXml does.
                        m_PersistedValues[newName] = o;
                    }
                }
            }

            foreach (string name in rk.GetSubKeyNames())
            {
                string newName = category + @"\" + name;
                RegistryKey rksub = null;
                try
                {
                    rksub = rk.OpenSubKey(name);
                    this.Load(rksub, newName);
                }
                finally
                {
                    if (rksub != null)
                    {
                        rksub.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Load (all globals) from XML
        /// </summary>
        /// <param name="settingsCat"></param>
        private void LoadFromXml(SettingsCategory settingsCat)
        {
            using (m_PersistedValues.Lock)
            {
                string path = "";
                string category = "";

                switch (settingsCat)
                {
                    case SettingsCategory.LocalMachine:
                    case SettingsCategory.Application:
                        // LocalMachine and Application share the same file and prefix, so both
                        // load into 'Application\' keys.
                        category = "Application";
                        path = FileUtils.ApplicationDataPathForAllUsers;
                        break;
                    case SettingsCategory.CurrentUser:
                        category = "CurrentUser";
                        path = FileUtils.ApplicationDataPathForCurrentUser;
                        break;
                    default:
                        return;
                }

                path = Path.Combine(path, "GlobalValues.xml");

                FileInfo fi = new FileInfo(path);
                // An empty or missing file falls back to the registry import instead of the XML
                // reader.
                if (fi.Exists && fi.Length > 0)
                {
                    XmlTextReader xmlReader = null;
                    try
                    {
                        xmlReader = new XmlTextReader(path);
                        // A null resolver stops the reader from fetching external entities or DTDs
                        // named in the file.
                        xmlReader.XmlResolver = null;
                        string name = "";
                        while (xmlReader.Read())
                        {
                            // Only 'Key' elements directly under the root are read; the name
                            // attribute becomes the part after the category.
                            if (xmlReader.Depth == 1 && xmlReader.Name == "Key")
                            {
                                name = xmlReader.GetAttribute("name");

                                // Moves onto the element's text; an empty Key element has no text
                                // node and is skipped.
                                xmlReader.Read();
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    string newName = string.Format(@"{0}\{1}", category, name);
                                    string val = xmlReader.Value;

                                    // As on the registry path, a value that fails to parse is
                                    // skipped so the rest of the file can still load.
                                    object o = null;
                                    try
                                    {
                                        o = ParseObject(val);
                                    }
                                    catch (Exception ex)
                                    {
                                        JalmeDor.WriteLine(ex.Message);
                                    }
                                    if (o != null)
                                    {
                                        m_PersistedValues[newName] = o;
                                    }
                                }
                            }
                        }
                    }
                    catch (XmlParseException ex)
                    {
                        // The keys read before the error are kept, and the other file still loads.
                        JalmeDor.WriteLine(ex.Message);
                    }
                    finally
                    {
                        if (xmlReader != null)
                        {
                            xmlReader.Close();
                        }
                    }
                }
                else if (settingsCat == SettingsCategory.CurrentUser)
                {
                    //support legacy (but don't save if updated)
                    RegSettings rk = new RegSettingsCU("GlobalValues", false);
                    if (rk.Key != null)
                    {
                        Load(rk.Key, "CurrentUser");
                    }
                }
                else if (settingsCat == SettingsCategory.Application || settingsCat == SettingsCategory.LocalMachine)
                {
                    //support legacy (but don't save if updated) - machine-wide
                    RegSettings rk = new RegSettingsLM("GlobalValues", false);
                    if (rk.Key != null)
                    {
                        // The legacy machine-wide import uses the 'LocalMachine' prefix, which
                        // SaveToXml never writes back, so those values stay in memory only.
                        Load(rk.Key, "LocalMachine");
                    }
                }
            }
        }

        /// <summary>
        /// Load all globals
        /// </summary>
        public void Load()
        {
            // Pending changes are saved first so that loading, which overwrites keys, does not
            // lose them.
            if (!m_SkipSaveWhenCallingLoad && m_PersistedValues.Modified)
            {
                try
                {
                    this.Save();
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                catch (System.IO.IOException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
            try
            {
                LoadFromXml(SettingsCategory.CurrentUser);
                // Loaded after the current-user file, so keys are separated by prefix rather than
                // one overriding the other.
                LoadFromXml(SettingsCategory.Application); //machine-wide, not per-user
            }
            catch (Exception ex)
            {
                //failures while loading are ignored
            }
            finally
            {
                // Values just loaded match the files, so the collection is marked clean even when
                // loading failed part way.
                m_PersistedValues.Modified = false;
            }
        }

        /// <summary>
        /// Interprets the registry string, and parses it out to be whatever format type it is
        /// </summary>
        /// <param name="typeval"></param>
        /// <returns></returns>
        private object ParseObject(string typeval)
        {
            int i = typeval.IndexOf('=');

            // Also rejects strings with no type prefix, e.g. '=5', which have '=' at index 0.
            if (i < 1)
            {
                return null;
            }

            string type = typeval.Substring(0, i);
            string val = typeval.Substring(i + 1);

            object o = null;

            switch (type)
            {
                case "String":
                    o = val;
                    break;
                case "Boolean":
                    // The numeric parses use the current culture, matching FormatObject's
                    // ToString, so files move between cultures only if separators agree.
                    o = bool.Parse(val);
                    break;
                case "Int32":
                    o = int.Parse(val);
                    break;
                case "UInt32":
                    o = uint.Parse(val);
                    break;
                case "Int16":
                    o = short.Parse(val);
                    break;
                case "UInt16":
                    o = ushort.Parse(val);
                    break;
                case "Double":
                    o = double.Parse(val);
                    break;
                // The lowercase tag matches what FormatObject writes for float.
                case "float":
                    o = float.Parse(val);
                    break;
                case "Point":
                    o = ParsePoint(val);
                    break;
                case "Size":
                    o = ParseSize(val);
                    break;
                case "RectangleF":
                    o = ParseRectangleF(val);
                    break;
                case "Rectangle":
                    o = ParseRectangle(val);
                    break;
                // The tag is 'TriState' while the type is Tristate; both directions use this
                // spelling.
                case "TriState":
                    o = System.Enum.Parse(typeof(Tristate), val);
                    break;
                case "Color":
                    try
                    {
                        Color c = Color.FromName(val);
                        if (!c.IsKnownColor)
                        {
                            // Names that are not known colors are read as hex ARGB, e.g.
                            // 'ff0000ff' gives opaque blue; anything unparsable becomes
                            // Color.Empty.
                            c = Color.FromArgb(int.Parse(val, NumberStyles.HexNumber));
                        }
                        o = c;
                    }
                    catch
                    {
                        o = Color.Empty;
                    }

                    break;
                case "Array":
                    {
                        string[] parts = val.Split('|');
                        // The element type name is everything before the first '[' of the array
                        // type, e.g. 'System.Int32[]' gives 'System.Int32'. The drawing types and
                        // Tristate are looked up in their own assemblies.
                        string typename = parts[0].Substring(0, val.IndexOf('['));
                        Type type2 = Type.GetType(typename) ?? typeof(Point).Assembly.GetType(typename) ?? typeof(Tristate).Assembly.GetType(typename);

                        int rank = int.Parse(parts[1]);
                        int[] lengths = new int[rank];
                        int[] index = new int[rank];
                        for (int j = 0; j < rank; j++)
                        {
                            lengths[j] = int.Parse(parts[j + 2]);
                            index[j] = 0;
                        }

                        // All lower bounds are zero, matching the lengths written by FormatObject.
                        Array arr = System.Array.CreateInstance(type2, lengths, index);

                        // Starting the last index at -1 makes the first increment land on element
                        // zero.
                        index[rank - 1] = -1;
                        for (int j = rank + 2; j < parts.GetLength(0); j++)
                        {
                            object o2 = ParseObject(parts[j]);
                            // Indices advance like an odometer, last dimension fastest, matching
                            // the order foreach yields elements of a multi-dimensional array.
                            for (int k = rank - 1; k >= 0; k--)
                            {
                                index[k]++;
                                if (index[k] != lengths[k])
                                {
                                    break;
                                }
                                index[k] = 0;
                            }
                            arr.SetValue(o2, index);
                        }
                        o = arr;
                    }
                    break;
                case "Font":
                    {
                        byte[] barray = Convert.FromBase64String(val);
                        MemoryStream ms = new MemoryStream(barray);
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new FontSerializationBinder();

                        o = bf.Deserialize(ms);
                        ms.Close();
                    }
                    break;

                case "ControllerBackupOptions":
                    // Returns null, so these entries are dropped on load even though FormatObject
                    // writes them.
                    break;

                default:
                    throw new GEException(BelroBex.UnsupportedSettingsType);
            }

            return o;
        }

        /// <summary>
        /// Converts object variable into its string representation, which includes type information
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private string FormatObject(object o)
        {
            string val;
            if (o is string)
            {
                val = string.Format("String={0}", o.ToString());
            }
            else if (o is bool)
            {
                val = string.Format("Boolean={0}", o.ToString());
            }
            else if (o is int)
            {
                val = string.Format("Int32={0}", o.ToString());
            }
            else if (o is uint)
            {
                val = string.Format("UInt32={0}", o.ToString());
            }
            else if (o is short)
            {
                val = string.Format("Int16={0}", o.ToString());
            }
            else if (o is ushort)
            {
                val = string.Format("UInt16={0}", o.ToString());
            }
            else if (o is double)
            {
                val = string.Format("Double={0}", o.ToString());
            }
            else if (o is float)
            {
                val = string.Format("float={0}", o.ToString());
            }
            else if (o is Point)
            {
                val = string.Format("Point={0}", o.ToString());
            }
            else if (o is Size)
            {
                val = string.Format("Size={0}", o.ToString());
            }
            else if (o is RectangleF)
            {
                val = string.Format("RectangleF={0}", o.ToString());
            }
            else if (o is System.Drawing.Rectangle)
            {
                val = string.Format("Rectangle={0}", o.ToString());
            }
            else if (o is Color)
            {
                // Known colors are written by name; others by their Name, which is hex ARGB, so
                // ParseObject can read either back.
                val = string.Format("Color={0}", ((Color)o).Name);
            }
            else if (o is Tristate)
            {
                val = string.Format("TriState={0}", o.ToString());
            }
            else if (o is Array)
            {
                Array arr = o as Array;
                val = "Array=";
                // The array type name, e.g. 'System.Int32[]', lets ParseObject recover the element
                // type.
                val += arr.GetType().ToString();
                val += "|";
                val += arr.Rank.ToString();

                for (int j = 0; j < arr.Rank; j++)
                {
                    val += "|" + arr.GetLength(j);
                }

                foreach (object o2 in arr)
                {
                    val += "|";
                    // Elements carry their own type prefix, so each is parsed back individually.
                    val += this.FormatObject(o2);
                }
            }
            else if (o is Font)
            {
                Font f = o as Font;

                MemoryStream ms = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, f);
                ms.Close();
                // GetBuffer still works after Close but may include unused trailing bytes beyond
                // the serialized length.
                byte[] bytes = ms.GetBuffer();

                StringBuilder builder = new StringBuilder(5 + 2 * bytes.Length);
                builder.Append("Font=");
                builder.Append(Convert.ToBase64String(bytes));

                val = builder.ToString();
            }
            else if (o is ControllerBackupOptions)
            {
                ControllerBackupOptions cbo = (ControllerBackupOptions)o;
                val = "ControllerBackupOptions=" + cbo.ToString();
            }
            else
            {
                throw new GEException(BelroBex.UnsupportedSettingsType);
            }

            return val;
        }

        /// <summary>
        /// Save globals to XML
        /// </summary>
        /// <param name="settingsCat"></param>
        private void SaveToXml(SettingsCategory settingsCat)
        {
            using (m_PersistedValues.Lock)
            {
                string path = "";
                string category = "";

                switch (settingsCat)
                {
                    case SettingsCategory.LocalMachine:
                    case SettingsCategory.Application:
                        // The trailing backslash stops a key like 'ApplicationX\...' matching the
                        // 'Application' prefix.
                        category = "Application\\";
                        path = FileUtils.ApplicationDataPathForAllUsers;
                        break;
                    case SettingsCategory.CurrentUser:
                        category = "CurrentUser\\";
                        path = FileUtils.ApplicationDataPathForCurrentUser;
                        break;
                    default:
                        return;
                }

                path = Path.Combine(path, "GlobalValues.xml");

                // The file is overwritten in full each save, so every key with this prefix must be
                // in the collection when this runs.
                using (XmlTextWriter xmlWriter = new XmlTextWriter(path, null))
                {
                    xmlWriter.Formatting = System.Xml.Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("GlobalValues");

                    foreach (KeyValuePair<string, object> p in m_PersistedValues)
                    {
                        if (p.Key.StartsWith(category))
                        {
                            // Only the first segment is stripped, so nested names such as
                            // 'Application\A\B' are stored as 'A\B'.
                            int ii = p.Key.IndexOf('\\');

                            xmlWriter.WriteStartElement("Key");
                            xmlWriter.WriteAttributeString("name", p.Key.Substring(ii + 1));
                            string val = FormatObject(p.Value);
                            xmlWriter.WriteString(val);
                            xmlWriter.WriteEndElement();
                        }
                    }

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Save all globals
        /// </summary>
        public void Save()
        {
            // Defaults missing from the collection are written in before saving so they reach the
            // file.
            foreach (string key in Global.DefaultValues.Keys)
            {
                if (!Global.Values.Contains(key))
                {
                    // Goes through Global.Values rather than this instance, which matters only if
                    // they differ.
                    Global.Values[key] = Global.DefaultValues[key];
                }
            }
            if (!m_PersistedValues.Modified)
            {
                return; //don't save what doesn't need to be saved
            }
            try
            {
                this.SaveToXml(SettingsCategory.CurrentUser);
                this.SaveToXml(SettingsCategory.Application); //machine-wide, not per-user
            }
            catch (IOException)
            {
            }

            m_PersistedValues.Modified = false;
        }

        /// <summary>
        /// Parses point text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static Point ParsePoint(string text)
        {
            // The checked format is Point.ToString output, e.g. '{X=3,Y=-4}'.
            if (!Regex.IsMatch(text, @"^{X=\-?\d+,Y=\-?\d+}$"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.Point" });
            }
            Match m = Regex.Match(text, @"^{X=(?<xval>\-?\d+),Y=(?<yval>\-?\d+)}$");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.Point" });
            }
            string x = m.Groups["xval"].Value;
            string y = m.Groups["yval"].Value;

            Point p = new Point(int.Parse(x), int.Parse(y));

            return p;
        }

        /// <summary>
        /// Parses size text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static Size ParseSize(string text)
        {
            // The format is Size.ToString output, e.g. '{Width=10, Height=20}', with a space after
            // the comma.
            if (!Regex.IsMatch(text, @"^{Width=\-?\d+, Height=\-?\d+}$"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.Point" });
            }
            Match m = Regex.Match(text, @"^{Width=(?<xval>\-?\d+), Height=(?<yval>\-?\d+)}$");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.Point" });
            }
            string x = m.Groups["xval"].Value;
            string y = m.Groups["yval"].Value;

            Size s = new Size(int.Parse(x), int.Parse(y));

            return s;
        }

        /// <summary>
        /// Parses rectangle text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static RectangleF ParseRectangleF(string text)
        {
            // Unanchored at the end, so text after the closing brace is ignored.
            if (!Regex.IsMatch(text, @"^{X=\-?[0-9\.]+,Y=\-?[0-9\.]+,Width=\-?[0-9\.]+,Height=\-?[0-9\.]+}"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.RectangleF" });
            }

            Match m = Regex.Match(text, @"^{X=(?<xval>\-?[0-9\.]+),Y=(?<yval>\-?[0-9\.]+),Width=(?<wval>\-?[0-9\.]+),Height=(?<hval>\-?[0-9\.]+)}");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.RectangleF" });
            }
            string x = m.Groups["xval"].Value;
            string y = m.Groups["yval"].Value;
            string w = m.Groups["wval"].Value;
            string h = m.Groups["hval"].Value;

            return new RectangleF(float.Parse(x), float.Parse(y), float.Parse(w), float.Parse(h));
        }

        /// <summary>
        /// Parses rectangle text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static Rectangle ParseRectangle(string text)
        {
            if (!Regex.IsMatch(text, @"^{X=\-?[0-9]+,Y=\-?[0-9]+,Width=\-?[0-9]+,Height=\-?[0-9]+}"))
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.Rectangle" });
            }

            Match m = Regex.Match(text, @"^{X=(?<xval>\-?[0-9]+),Y=(?<yval>\-?[0-9]+),Width=(?<wval>\-?[0-9]+),Height=(?<hval>\-?[0-9]+)}");
            if (!m.Success)
            {
                throw new GEException(BelroBex.InvalidFormat, null, new object[] { "System.Drawing.Rectangle" });
            }
            string x = m.Groups["xval"].Value;
            string y = m.Groups["yval"].Value;
            string w = m.Groups["wval"].Value;
            string h = m.Groups["hval"].Value;

            return new Rectangle(int.Parse(x), int.Parse(y), int.Parse(w), int.Parse(h));
        }

        /// <summary>
        /// Use the shared (cross-process) section to share the persisted values between processes
        /// </summary>
        /// <param name="systemViewProcessGuid"></param>
        /// <param name="stream"></param>
        public void UseSharedSection(string systemViewProcessGuid, MemoryMappedViewStream stream)
        {
            // Once shared, the collection is never swapped back to a single-process one.
            if (this.m_PersistedValues is MultiProcessGlobalValuesCollection)
            {
                return; //already shared; redundant calls are ignored
            }
            // Values already loaded become the initial shared contents only when this process
            // creates the mutex; otherwise they are replaced by the shared section on the first
            // lock.
            m_PersistedValues = new MultiProcessGlobalValuesCollection(systemViewProcessGuid, stream, m_PersistedValues);
        }

        /// <summary>
        /// Restricts deserialization of stored fonts to the font types
        /// </summary>
        private sealed class FontSerializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the font and its enum members are allowed; any other type in the stored
                // bytes stops deserialization.
                if (typeName == typeof(Font).FullName || typeName == typeof(FontStyle).FullName || typeName == typeof(GraphicsUnit).FullName)
                {
                    return typeof(Font).Assembly.GetType(typeName);
                }
                throw new SerializationException("Unexpected type in stored font: " + typeName);
            }
        }

    } //end class GlobalValues

}
