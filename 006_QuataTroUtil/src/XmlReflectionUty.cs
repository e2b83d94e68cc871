using System;
using System.Collections;
using System.Reflection;

namespace QuataTro.Util
{
    /// <summary>
    /// Member lookup shared by XmlReadUty and XmlWriteUty, and the registry that maps XML root
    /// element names to the classes built for them.
    /// </summary>
    public class XmlReflectionUty
    {
        public const BindingFlags DefaultBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Hashtable s_TypesByName = new Hashtable();
        private static readonly Hashtable s_NamesByType = new Hashtable();

        protected BindingFlags m_BindingFlags = DefaultBindingFlags;
        protected bool m_DoFields = true;
        protected bool m_DoProperties;

        /// <summary>
        /// A later registration of the same name replaces the type; a type keeps the first name
        /// registered for it, which is the name it is written under.
        /// </summary>
        public static void RegisterXmlRootElementType(Type type, string elementName)
        {
            lock (s_TypesByName)
            {
                s_TypesByName[elementName] = type;
                if (!s_NamesByType.ContainsKey(type))
                    s_NamesByType[type] = elementName;
            }
        }

        /// <summary>
        /// The registered type, else a loaded type whose full name is the element name, else null.
        /// </summary>
        public static Type GetXmlRootElementType(string elementName)
        {
            Type type;
            lock (s_TypesByName)
                type = (Type)s_TypesByName[elementName];
            if (type != null)
                return type;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = asm.GetType(elementName);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// The registered root element name of the type, else its full name, which the readers
        /// resolve back to the type.
        /// </summary>
        public static string GetElementName(Type type)
        {
            lock (s_TypesByName)
            {
                string name = (string)s_NamesByType[type];
                return name ?? type.FullName;
            }
        }

        /// <summary>
        /// Null for strings and for anything that is not enumerable.
        /// </summary>
        public static IEnumerator GetIterator(object obj)
        {
            if (obj is string || !(obj is IEnumerable))
                return null;
            return ((IEnumerable)obj).GetEnumerator();
        }

        /// <summary>
        /// The fields and/or read-write properties to persist. Delegates are left out, and the
        /// hidden field of a settable auto-property stands for the property.
        /// </summary>
        public MemberInfo[] GetMembers(Type type, object obj)
        {
            ArrayList members = new ArrayList();
            if (m_DoFields)
            {
                foreach (FieldInfo fi in type.GetFields(m_BindingFlags))
                {
                    if (typeof(Delegate).IsAssignableFrom(fi.FieldType))
                        continue;
                    int end = fi.Name.IndexOf('>');
                    if (end > 0)
                    {
                        PropertyInfo pi = type.GetProperty(fi.Name.Substring(1, end - 1), m_BindingFlags);
                        if (pi != null && pi.CanWrite && !m_DoProperties)
                            members.Add(pi);
                        continue;
                    }
                    members.Add(fi);
                }
            }
            if (m_DoProperties)
            {
                foreach (PropertyInfo pi in type.GetProperties(m_BindingFlags))
                {
                    if (pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
                        members.Add(pi);
                }
            }
            return (MemberInfo[])members.ToArray(typeof(MemberInfo));
        }
    }

    /// <summary>
    /// The class of a collection's element, and optionally the method that adds it.
    /// </summary>
    public class XmlArrayElementInfo
    {
        private Type m_ClassType;
        private MethodInfo m_AddMethod;

        public XmlArrayElementInfo(Type classType)
        {
            m_ClassType = classType;
        }

        public Type ClassType
        {
            get { return m_ClassType; }
        }

        /// <summary>
        /// Null lets the reader add through IList or a public Add method.
        /// </summary>
        public MethodInfo AddMethod
        {
            get { return m_AddMethod; }
        }
    }
}
