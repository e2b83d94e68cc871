/*
 * Converts object fields and properties to and from XML by reflection, with one class for reading
 * and one for writing, both built on a shared reflection base. Writing puts each member whose
 * value has a short text form (primitives, strings, enums, IPAddress and arrays of primitives)
 * into an attribute. All other members follow as child elements, and collections become an element
 * holding one child per item. Reading mirrors this: attributes are parsed back by ParseString, and
 * child elements are matched to members by name. Collection items are resolved to a type by
 * element info, by an XmlArrayItem attribute or by type name. The array text form written by
 * ConvertToAttrString ("Arr" plus count, then comma-separated items) is the one ParseString
 * expects. Each static entry point builds a temporary instance, sets the reader or writer on it,
 * does the work and clears it again.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using QuataTro.Automation;

using Activator = System.Activator;
using Array = System.Array;
using DateTime = System.DateTime;
using GEColl = System.Collections;
using MethodInfo = System.Reflection.MethodInfo;
using ObjectType = System.Object;
using SpecializedCollections = System.Collections.Specialized;
using Type = System.Type;
using TypeCode = System.TypeCode;
using ValueType = System.ValueType;

namespace QuataTro.Util
{
    /// <summary>
    /// Reads object members from XML using reflection.
    /// </summary>
    public class XmlReadUty : XmlReflectionUty
    {
        /// <summary>
        /// Maps an element name to the XmlArrayElementInfo used for collection items; it is
        /// consulted first by GetArrayElementInfo and may be null.
        /// </summary>
        IDictionary m_ElementInfos;
        /// <summary>
        /// Reader positioned on the element being read; it is set by the static ReadMembers for one
        /// call and then cleared.
        /// </summary>
        IXmlTextReaderEx m_Reader;
        /// <summary>
		/// Convert from string to a specified type.  Has special handling for enums, arrays
		/// and DataType.
		/// </summary>
        public static object ParseString(Type destType, string strValue)
        {
            object outObj = null;

            // Enum.Parse takes the member name, as written by ConvertToAttrString, and is
            // case-sensitive; an unknown name throws.
            if (destType.IsEnum)
            {
                outObj = Enum.Parse(destType, strValue);
                return outObj;
            }
            if (destType.IsArray)
            {
                // Example: "Arr3,4,7,9" splits into ["Arr3","4","7","9"], Substring(3) on the
                // first token gives the count 3, and the items 4, 7 and 9 fill an array of length
                // 3. "Arr0" yields an empty array.
                string[] inVals = strValue.Split(',');
                int cnt = XmlConvert.ToInt32(inVals[0].Substring(3));
                Type elemType = destType.GetElementType();
                Array outArr = Array.CreateInstance(elemType, cnt);
                for (int j = 0; j < cnt; j++)
                {
                    // Each item is parsed recursively with the array's element type, so the
                    // element type gets the same rules as a single value.
                    outObj = ParseString(elemType, inVals[j+1]);
                    outArr.SetValue(outObj, j);
                }
                return outArr;
            }
			if (destType==typeof(DataType))
			{
				outObj =  DataType.Parse(strValue);
				return outObj;
			}

            // Primitive types go through XmlConvert, which ignores the current culture and so
            // matches the writer's XmlConvert.ToString output.
            switch(Type.GetTypeCode(destType))
            {
                case TypeCode.String:
                    // TypeCode.String returns the text unchanged.
                    outObj = strValue;
                    break;
                case TypeCode.Boolean:
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", so lowering
                    // first also lets forms such as "True" parse.
                    outObj = XmlConvert.ToBoolean(strValue.ToLower());
                    break;
                case TypeCode.Byte:
                    outObj = XmlConvert.ToByte(strValue);
                    break;
                case TypeCode.Char:
                    outObj = XmlConvert.ToChar(strValue);
                    break;
                case TypeCode.DateTime:
                    // UTC mode is the same mode ConvertToAttrString writes with, so a DateTime
                    // round-trips as UTC.
                    outObj = XmlConvert.ToDateTime(strValue, XmlDateTimeSerializationMode.Utc);
                    break;
                case TypeCode.Decimal:
                    outObj = XmlConvert.ToDecimal(strValue);
                    break;
                case TypeCode.Double:
                    outObj = XmlConvert.ToDouble(strValue);
                    break;
                case TypeCode.Int16:
                    outObj = XmlConvert.ToInt16(strValue);
                    break;
                case TypeCode.Int32:
                    outObj = XmlConvert.ToInt32(strValue);
                    break;
                case TypeCode.Int64:
                    outObj = XmlConvert.ToInt64(strValue);
                    break;
                case TypeCode.SByte:
                    outObj = XmlConvert.ToSByte(strValue);
                    break;
                case TypeCode.Single:
                    outObj = XmlConvert.ToSingle(strValue);
                    break;
                case TypeCode.UInt16:
                    outObj = XmlConvert.ToUInt16(strValue);
                    break;
                case TypeCode.UInt32:
                    outObj = XmlConvert.ToUInt32(strValue);
                    break;
                case TypeCode.UInt64:
                    outObj = XmlConvert.ToUInt64(strValue);
                    break;
                default:
                    // Anything without a handled type code, such as TypeCode.Object or DBNull, is
                    // handed to ObjectCopier.ConvertValue.
                    outObj = ObjectCopier.ConvertValue(destType, strValue);
                    break;
            }
            return outObj;
        }

        /// <summary>
        ///   Read the member variables supplied as attributes of the current xml element
        /// </summary>
        public static int ReadMembersFromAttributes(object obj,
            IXmlTextReaderEx reader)
        {
            // Counts only attributes that matched a member; attributes naming no field or property
            // are skipped and do not raise an error.
            int cnt = 0;
            if (reader.HasAttributes)
            {
                for (int n = 0; n < reader.AttributeCount; n++)
                {
                    reader.MoveToAttribute(n);

                    // A value that fails to parse throws out of this loop and leaves the remaining
                    // attributes unread.
                    if (SetMemberValue(obj, reader.Name, reader.Value))
                        cnt++;
                }
                // Moves back from the last attribute to the element itself, so the following
                // FirstChild call in ReadMembers starts from the element.
                reader.MoveToElement();
            }
            return cnt;
        }

        /// <summary>
        ///   Sets a field or property objects member value.
        /// </summary>
        /// <param name="obj">The object who's member value to set</param>
        /// <param name="memberName">The name of the member to set</param>
        /// <param name="memberVal">The value in its string representation. You don't have to convert it.</param>
        /// <returns>True if sucessful.</returns>
        internal static bool SetMemberValue(object obj, string memberName, string memberVal)
        {
            Type t = obj.GetType();
            object destValue;

            // The field is looked up before the property, so a field wins when both have the same
            // name. This uses DefaultBindingFlags, unlike the instance's m_BindingFlags used for
            // child elements.
            FieldInfo fi = t.GetField(memberName, DefaultBindingFlags);
            if (fi != null)
            {
                destValue = ParseString(fi.FieldType, memberVal);
                fi.SetValue(obj, destValue);
                return true;
            }

            PropertyInfo pi = t.GetProperty(memberName, DefaultBindingFlags);
            if (pi != null)
            {
                object val = ParseString(pi.PropertyType, memberVal);
                pi.SetValue(obj, val, null);
                return true;
            }

            // Returns false when the type has no field or property of that name.
            return false;
        }

        public static void ReadMembers(object obj,
            IDictionary elementInfos,
            IXmlTextReaderEx reader)
        {
            // A throwaway instance carries the reader and element infos through the recursive
            // instance methods.
            XmlReadUty xru = new XmlReadUty();
            xru.m_Reader = reader;
            xru.m_ElementInfos = elementInfos;
            xru.ReadMembers(obj);
            // Only the reader is cleared; the instance is dropped anyway.
            xru.m_Reader = null;
        }

        /// <remarks>
        /// The passed object is a default instance that WAS
        /// constructed via the parameterless constructor.
        /// </remarks>
        /// <param name="obj"></param>
        public void ReadMembers(object obj)
        {
            // A null target reads nothing, and the reader is not moved.
            if (obj == null)
                return;

            // Members may also be supplied as XML attributes
            ReadMembersFromAttributes(obj, m_Reader);

            // FirstChild and NextChild return the child's name, or null once no child is left,
            // which ends the loop.
            string elemName = m_Reader.FirstChild();
            while (elemName != null)
            {
                // The member is matched on the reader's current name using m_BindingFlags, fields
                // first. A child element with no matching member is ignored.
                MemberInfo mi = obj.GetType().GetField(m_Reader.Name, m_BindingFlags);
                if (mi == null)
                    mi = obj.GetType().GetProperty(m_Reader.Name, m_BindingFlags);
                if (mi != null)
                {
                    ReadElement(obj, mi);
                }
                elemName = m_Reader.NextChild();
            }
        }

        /// <summary>
        /// Builds a fresh value for the member, fills it from the current element and assigns it,
        /// replacing whatever the parent's constructor put there. Returns false when nothing was
        /// assigned.
        /// </summary>
        private bool ReadElement(object parentObj, MemberInfo mi)
        {
            string memberName = mi.Name;

            object val = null;
            // Activator.CreateInstance needs a public parameterless constructor and throws
            // MissingMethodException otherwise; value types always get their default.
            if (mi.MemberType == MemberTypes.Field)
            {
                FieldInfo fi = (FieldInfo) mi;
                // An array has no parameterless constructor: its items are read into a list
                // and copied into an array of the member's type when it is set.
                val = fi.FieldType.IsArray ? new ArrayList() : Activator.CreateInstance(fi.FieldType);
            }
            else if (mi.MemberType == MemberTypes.Property)
            {
                PropertyInfo pi = (PropertyInfo) mi;
                val = pi.PropertyType.IsArray ? new ArrayList() : Activator.CreateInstance(pi.PropertyType);
            }

            // Stays null only when the member is neither a field nor a property.
            if (val == null)
                return false;

            object memberVal = null;
            if (val is IXmlAble)
            {
                // The value returned by Import is what gets assigned, which need not be the
                // instance created above.
                memberVal = m_Reader.Import((IXmlAble) val);
            }
			else if (val is IXmlSerialize)
			{
				// IXmlSerialize fills the created instance in place, so that instance is assigned.
				m_Reader.Import((IXmlSerialize)val);
				memberVal = val;
			}
            else
            {
                // A non-null iterator from GetIterator marks the value as a collection whose child
                // elements are its items.
                IEnumerator iter = GetIterator(val);
                if (iter != null)
                {
                    memberVal = ReadElementAsCollection(parentObj, val, iter);
                }

                if (iter == null)
                {
                    // A plain object is read recursively from this element, so nesting depth
                    // follows the XML.
                    ReadMembers(val);
                    memberVal = val;
                }
            }

            // A null result leaves the member untouched.
            if (memberVal == null)
                return false;

            if (mi.MemberType == MemberTypes.Field)
            {
                FieldInfo fi = (FieldInfo) mi;
                if (fi.FieldType.IsArray)
                    memberVal = ((ArrayList) memberVal).ToArray(fi.FieldType.GetElementType());
                fi.SetValue(parentObj, memberVal);
            }
            else if (mi.MemberType == MemberTypes.Property)
            {
                PropertyInfo pi = (PropertyInfo) mi;
                if (pi.PropertyType.IsArray)
                    memberVal = ((ArrayList) memberVal).ToArray(pi.PropertyType.GetElementType());
                pi.SetValue(parentObj, memberVal, null);
            }

            return true;
        }

        /// <summary>
        /// Finds the type information for an element of a collection.
        /// </summary>
        /// <remarks>
        /// The known element infos are consulted first, then the XmlArrayItem attributes
        /// on the members of the parent object, and finally the element name is looked up
        /// as a type name in the loaded assemblies.
        /// </remarks>
        private XmlArrayElementInfo GetArrayElementInfo(string elementName, 
                                                        object parentObj)
        {
            XmlArrayElementInfo info = null;
            // The lookup key is the reader's current element name.
            if (m_ElementInfos != null)
                info = (XmlArrayElementInfo) m_ElementInfos[m_Reader.Name];

            if (info != null)
                return info;


            // Look for attributes on the members
            MemberInfo[] members = GetMembers(parentObj.GetType(), parentObj);
            // The first member whose XmlArrayItem ElementName equals the element name and that
            // gives a Type decides the item type; a matching attribute without a Type is passed
            // over.
            foreach (MemberInfo mi in members)
            {
                Attribute attr = Attribute.GetCustomAttribute(mi, typeof (XmlArrayItemAttribute));
                if (attr != null
                    && ((XmlArrayItemAttribute) attr).ElementName == m_Reader.Name)
                {
                    Type typ = ((XmlArrayItemAttribute) attr).Type;
                    if (typ != null)
                    {
                        info = new XmlArrayElementInfo(typ);
                        if (m_ElementInfos == null)
                            m_ElementInfos = new SpecializedCollections.HybridDictionary();
                        return info;
                    }
                }
            }

            // Then look at the type name itself - is it real?
            Type type = Type.GetType(elementName);
            if (type == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = asm.GetType(elementName);
                    if (type != null)
                        break;
                }
            }
            if (type != null)
            {
                info = new XmlArrayElementInfo(type);
                if (m_ElementInfos == null)
                    m_ElementInfos = new SpecializedCollections.HybridDictionary();
                return info;
            }

            // Null makes ReadElementAsCollection throw for this element.
            return null;
        }

        /// <summary>
        /// It doesn't start with a generic type, we already have a non-Null coll and type.
        /// </summary>
        /// <remarks>
        /// Each child element is created from the type found for its element name,
        /// read and added to the collection.
        /// </remarks>
        private object ReadElementAsCollection(object parentObj,
                                               object memberVal,
                                               IEnumerator iter)
        {
            // The collection's own attributes are read onto the collection object first, matching
            // the attributes WriteElementAsCollection puts on the collection element.
            ReadMembersFromAttributes(memberVal, m_Reader);

            object answer = null;
            string elemName = m_Reader.FirstChild();
            while (elemName != null)
            {
                // The type is resolved per child, so one collection may hold items of different
                // types.
                XmlArrayElementInfo aei = GetArrayElementInfo(elemName, parentObj);
                if (aei == null)
                {
					string excptStr = BelroBex.XmlUnknownArrayElementType;
					// An item whose type cannot be found stops the whole read with an exception.
					throw new TalbeDex(excptStr, elemName);
                }

                // The item type needs a parameterless constructor.
                answer = Activator.CreateInstance(aei.ClassType);
                if (answer != null)
                {
                    // The item's attributes and child elements are read into it, mirroring
                    // WriteMembers on the writing side.
                    ReadMembers(answer);
                    AddValueToCollection(memberVal, answer, aei);
                }

                elemName = m_Reader.NextChild();
            }
            // Returns the filled collection, not the last item created.
            return memberVal;
        }

        private void AddValueToCollection(object coll,
                                          object itemObj,
                                          XmlArrayElementInfo info)
        {
            // An explicit AddMethod from the element info is preferred; otherwise an IList, which
            // includes the ArrayList used for arrays, takes IList.Add, and only then is an Add
            // method searched by reflection.
            if (info != null && info.AddMethod != null)
            {
                object[] objArr = new object[1];
                objArr[0] = itemObj;
                info.AddMethod.Invoke(coll, objArr);
            }
            else if (coll is GEColl.IList)
            {
                ((GEColl.IList)coll).Add(itemObj);
            }
			else
			{
                // First looks for an Add method that accepts the item's runtime type, then falls
                // back to Add(object).
                Type[] typeArr = new Type[1];
                typeArr[0] = itemObj.GetType();
                MethodInfo method = coll.GetType().GetMethod("Add", typeArr);
                if (method == null)
                {
                    typeArr[0] = typeof (object);
                    method = coll.GetType().GetMethod("Add", typeArr);
                }

                if (method != null)
                {
                    object[] objArr = new object[1];
                    objArr[0] = itemObj;
                    method.Invoke(coll, objArr);
                }
                else
                {
                    // A collection offering no usable Add method stops the read.
                    throw new ApplicationException("Can not figure out how to add object to collection.");
                }
            }
        }
    }

    /// <summary>
    /// Writes object members to XML using reflection.
    /// </summary>
    public class XmlWriteUty : XmlReflectionUty
    {
        /// <summary>
        /// Attribute type marking members not to write; null means no member is skipped.
        /// </summary>
        Type m_SkipAttr;
        /// <summary>
        /// Writer for the current call; it is set by the static WriteMembers and cleared
        /// afterwards.
        /// </summary>
        IXmlTextWriterEx m_Writer;
        /// <summary>
        ///   Writes the object as an attribute with the supplied name.
        /// </summary>
        public static void WriteAttr(IXmlTextWriterEx writer, object obj, string attrName)
        {
            // A null value writes no attribute, so a reader leaves that member at its default.
            if (obj == null)
                return;
            writer.WriteAttributeString(attrName, ConvertToAttrString(obj));
        }

        /// <summary>
        ///   Convert most ordinary objects to a string.  This member is used to write attributes into XML
        ///   and so avoid writing an additional element. This speeds up things considerably and
        ///   enhance file size (significantly).
        ///   <p>
        ///   Currently, this can handle any ordinary stuff via its ToString method.
        ///   </p>
        /// </summary>
        public static string ConvertToAttrString(object obj)
        {
            // Null yields null rather than an empty string.
            if (obj == null)
                return null;

            // Enums are written by name, which ParseString reads back with Enum.Parse.
            if (obj is Enum)
                return obj.ToString();

            if (obj.GetType().IsArray)
            {
                Array objArr = (Array)obj;
                // Arrays of strings, enums or objects cannot use the comma format and throw here.
                if (MustBeElement(objArr))
                {
                    throw new InvalidCastException("Array cannot be converted to an XML attribute string.");
                }

                // Example: double[] {1.5, 2} gives "Arr2,1.5,2" and an empty array gives "Arr0",
                // which is the form ParseString splits on commas.
                StringBuilder sb = new StringBuilder("Arr" + XmlConvert.ToString(objArr.Length));
                for (int j = 0; j < objArr.Length; j++)
                {
                    // Items are converted recursively, so each uses the same primitive rules.
                    sb.Append("," + ConvertToAttrString(objArr.GetValue(j)));
                }
                return sb.ToString();
            }

            string answer = null;
            // XmlConvert writes culture-independent text; for example, 1.5 is always "1.5" and a
            // Boolean becomes "true" or "false".
            switch(Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                    answer = XmlConvert.ToString((Boolean)obj);
                    break;
                case TypeCode.Byte:
                    answer = XmlConvert.ToString((Byte)obj);
                    break;
                case TypeCode.Char:
                    answer = XmlConvert.ToString((Char)obj);
                    break;
                case TypeCode.DateTime:
                    // Written in UTC mode, which is the mode ParseString reads with.
                    answer = XmlConvert.ToString((DateTime)obj, XmlDateTimeSerializationMode.Utc);
                    break;
                case TypeCode.Decimal:
                    answer = XmlConvert.ToString((Decimal)obj);
                    break;
                case TypeCode.Double:
                    answer = XmlConvert.ToString((Double)obj);
                    break;
                case TypeCode.Int16:
                    answer = XmlConvert.ToString((Int16)obj);
                    break;
                case TypeCode.Int32:
                    answer = XmlConvert.ToString((Int32)obj);
                    break;
                case TypeCode.Int64:
                    answer = XmlConvert.ToString((Int64)obj);
                    break;
                case TypeCode.SByte:
                    answer = XmlConvert.ToString((SByte)obj);
                    break;
                case TypeCode.Single:
                    answer = XmlConvert.ToString((Single)obj);
                    break;
                case TypeCode.UInt16:
                    answer = XmlConvert.ToString((UInt16)obj);
                    break;
                case TypeCode.UInt32:
                    answer = XmlConvert.ToString((UInt32)obj);
                    break;
                case TypeCode.UInt64:
                    answer = XmlConvert.ToString((UInt64)obj);
                    break;
                default:
                    // Strings come back unchanged; Type, StringBuilder, IPAddress and other
                    // objects use their ToString text.
                    answer = obj.ToString();
                    break;
            }
            return answer;
        }

        /// <summary>
        /// Write attributes for objects with the specified binding flags
        /// </summary>
        /// <param name="typ">The type associated with the object</param>
        /// <param name="obj">The object to write</param>
        /// <param name="writer">The XmlWriter</param>
        /// <param name="bindingFlags">BindingFlags for member lookup</param>
        /// <returns>MemberInfo[]</returns>
        public static MemberInfo[] WriteAttributeMembers(Type typ,
                                                         object obj,
                                                         IXmlTextWriterEx writer,
                                                         BindingFlags bindingFlags)
        {
            // Passes no skip attribute and no member list, so members are taken from the type.
            return WriteAttributeMembers(typ, obj, writer, null, null, bindingFlags);
        }

        /// <summary>
        /// Write attributes for objects with specified binding flags
        /// </summary>
        /// <param name="typ">The type associated with the object</param>
        /// <param name="obj">The object to write</param>
        /// <param name="writer">The XmlWriter</param>
        /// <param name="skipAttr">An attribute indicating member objects that shouldn't be processed</param>
        /// <param name="members">The members to process</param>
        /// <param name="bindingFlags">BindingFlags for method processing</param>
        /// <returns>MemberInfo[]</returns>
        public static MemberInfo[] WriteAttributeMembers(Type typ,
                                                         object obj,
                                                         IXmlTextWriterEx writer,
                                                         Type skipAttr,
                                                         MemberInfo[] members,
                                                         BindingFlags bindingFlags)
        {
            // A null object writes nothing and returns null.
            if (obj == null)
                return null;

            ArrayList list = null;
            object memberVal = null;
            if (members == null)
            {
                // BindingFlags.Default (zero) would match no members, so it is replaced by
                // DefaultBindingFlags.
                var bf = bindingFlags == BindingFlags.Default
                    ? DefaultBindingFlags : bindingFlags;
                // Interfaces declare no fields, so their properties are used; for classes only
                // fields are taken.
                if (typ.IsInterface)
                    members = ObjectCopier.GetProperties(typ, bf);
                else
                    members = typ.GetFields(bf);
            }

            for (int n = 0; n < members.Length; n++)
            {
                MemberInfo mi = members[n];
                if (HasSkipAttribute(mi, skipAttr))
                    continue;
                if (mi.MemberType == MemberTypes.Field)
                    memberVal = ((FieldInfo)mi).GetValue(obj);
                else if (mi.MemberType == MemberTypes.Property)
                    memberVal = ((PropertyInfo)mi).GetValue(obj, null);

                // Null and NaN values are left out entirely, so on reading the member keeps its
                // constructor value.
                if (ShouldSkipWriting(memberVal))
                    continue;

                // Members needing an element are collected and returned, so the caller writes them
                // after all attributes.
                if (MustBeElement(memberVal))
                {
					if (list == null)
						list = new ArrayList();
                    list.Add(mi);
                }
                else
                {
                    // Each member name becomes the attribute name, which SetMemberValue matches
                    // back to the member.
                    writer.WriteAttr(mi.Name, ConvertToAttrString(memberVal));
                }
            }
            // Returns null when every written member fit into an attribute.
            if (list == null)
                return null;
            return (MemberInfo[]) list.ToArray(typeof (MemberInfo));
        }

        /// <summary>
        /// Whether the array must be written as an XML element rather than an attribute.
        /// </summary>
        /// <param name="memberVal"></param>
        /// <returns>True if the array's elements cannot be stored in an attribute</returns>
        protected static bool MustBeElement(Array memberVal)
        {
            // Null or empty arrays count as attribute values; for example, an empty string[] is
            // written as "Arr0" and read back as an empty array.
            if (memberVal == null || memberVal.Length == 0)
                return false;
            Type typ = memberVal.GetType().GetElementType();
            TypeCode typeCode = Type.GetTypeCode(typ);
            // Only primitive, Decimal and DateTime element types can be written; strings, enums
            // and objects fall to the default branch.
            switch (typeCode)
            {
                // The following can be stored as XML attributes
                case TypeCode.Boolean:
                case TypeCode.Char:
				case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
				case TypeCode.UInt16:
                case TypeCode.Int32:
				case TypeCode.UInt32:
                case TypeCode.Int64:
				case TypeCode.UInt64:
                case TypeCode.Single:
				case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                    return false;
                // Everything not described above must be XML elements
                default: 
                    return true;
            }
        }

        protected static bool MustBeElement(object memberVal)
        {
            // memberVal must not be null; WriteAttributeMembers filters nulls through
            // ShouldSkipWriting first.
            Type typ = memberVal.GetType();
            TypeCode typeCode = Type.GetTypeCode(typ);
            // Anything that isn't a plain object can be stored as an XML attribute
            if (typeCode != TypeCode.Object)
                return false;

            if (typ.IsEnum)
                return false;
            // Type, StringBuilder and IPAddress are written as attributes through their ToString
            // text.
            if (memberVal is Type)
                return false;
            if (memberVal is System.Text.StringBuilder)
                return false;
            if (memberVal is System.Net.IPAddress)
                return false;
            // An array is decided by its element type and length.
            if (typ.IsArray)
                return MustBeElement((Array)memberVal);
            // Any other object becomes a child element.
            return true;
        }

        protected static bool HasSkipAttribute(MemberInfo mi, Type skipAttr)
        {
            if (skipAttr == null)
                return false;
            // NonSerializedAttribute is checked through FieldInfo.IsNotSerialized, which exists
            // only for fields, so properties are never skipped for it.
            if (skipAttr == typeof(System.NonSerializedAttribute))
            {
                if (mi.MemberType == MemberTypes.Field
                    && ((FieldInfo) mi).IsNotSerialized)
                    return true;
            }
            else
            {
                // Any other skip attribute is checked on fields and properties alike.
                Attribute attr = Attribute.GetCustomAttribute(mi, skipAttr);
                if (attr != null)
                    return true;
            }
            return false;
        }

        protected static bool ShouldSkipWriting(object memberVal)
        {
            // Null has nothing to write; NaN for Double or Single is dropped as well.
            if (memberVal == null)
                return true;

            if (memberVal is Double
                && Double.IsNaN((Double)memberVal))
                return true;

            if (memberVal is Single
                && Single.IsNaN((Single)memberVal))
                return true;

            return false;
        }

        /// <summary>
        /// Write all of the members represented by members.
        /// </summary>
        /// <param name="typ"></param>
        /// <param name="obj"></param>
        /// <param name="writer"></param>
        /// <param name="skipAttr"></param>
        /// <param name="members"></param>
        public static void WriteMembers(Type typ,
                                        object obj,
                                        IXmlTextWriterEx writer,
                                        Type skipAttr,
                                        MemberInfo[] members)
        {
            // A throwaway instance carries the writer and skip attribute through the recursive
            // instance methods.
            XmlWriteUty xru = new XmlWriteUty();
            xru.m_DoFields = true;
            xru.m_DoProperties = true;
            xru.m_Writer = writer;
            xru.m_SkipAttr = skipAttr;

            // Without a member list, interfaces expose properties only and classes fields only,
            // and the flags are set before GetMembers builds the list. A caller-supplied list
            // keeps both flags on.
            if (members == null)
            {
                if (typ.IsInterface)
                {
                    xru.m_DoProperties = true;
                    xru.m_DoFields = false;
                }
                else
                {
                    xru.m_DoProperties = false;
                    xru.m_DoFields = true;
                }
                members = xru.GetMembers(typ, obj);
            }

            xru.WriteMembers(typ, obj, members);
            // Clears the writer once the whole object graph is written.
            xru.m_Writer = null;
        }

        /// <summary>
        /// Writes one member as an element named after the member; null values produce nothing.
        /// </summary>
        private void WriteElement(MemberInfo mi, object memberVal)
        {
            if (memberVal == null)
                return;
            string memberName = mi.Name;
            if (memberVal is IXmlAble)
            {
                m_Writer.Export((IXmlAble) memberVal, memberName);
            }
            else if (memberVal is IXmlSerialize)
            {
                m_Writer.Export((IXmlSerialize)memberVal, memberName);
            }
            else
            {
                IEnumerator iter = GetIterator(memberVal);
                if (iter != null)
                {
                    string itemName = null;
                    // An XmlArrayItem ElementName on the member names each item element; reading
                    // matches the same attribute by ElementName to find the item type.
                    XmlArrayItemAttribute attr = (XmlArrayItemAttribute)
                                                 Attribute.GetCustomAttribute(mi, typeof (XmlArrayItemAttribute));
                    if (attr != null)
                        itemName = attr.ElementName;
                    // Members needing an element are written as collections or as nested objects.
                    WriteElementAsCollection(memberVal, memberName, iter, itemName);
                }
                else
                {
                    // Create an Element for the object
		            MemberInfo[] attrMembers =  GetMembers(memberVal.GetType(), memberVal);
                    // The element is named after the member and gets the nested object's members,
                    // attributes first and then child elements.
                    m_Writer.WriteStartElement(memberName);
                    WriteMembers(memberVal.GetType(), memberVal, attrMembers);
                    m_Writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Write the members in the supplied array
        /// </summary>
        /// <param name="typ"></param>
        /// <param name="obj"></param>
        /// <param name="members"></param>
        public void WriteMembers(Type typ,
                                 object obj,
                                 MemberInfo[] members)
        {
            // Nothing is written for a missing type, object or member list.
            if (typ == null || obj == null || members == null || members.Length == 0)
                return;

            object memberVal = null;
            // Attributes must all be written before any child content, because an XML writer
            // accepts attributes only directly after the start tag; the returned members are then
            // written as elements.
            IEnumerable attrMembers = WriteAttributeMembers(typ, obj, m_Writer, m_SkipAttr, members, m_BindingFlags);
            if (attrMembers != null)
            {
                foreach (MemberInfo mi in attrMembers)
                {
                    if (mi.MemberType == MemberTypes.Field)
                    {
                        // The value is read again from the object for each member kept for element
                        // writing.
                        memberVal = ((FieldInfo)mi).GetValue(obj);
                        WriteElement(mi, memberVal);
                    }
                    else if (mi.MemberType == MemberTypes.Property)
                    {
                        memberVal = ((PropertyInfo)mi).GetValue(obj, null);
                        WriteElement(mi, memberVal);
                    }
                }
            }
        }

        /// <summary>
        /// Note: Any contained object will be a defined type, no generics!!!
        /// </summary>
        private bool WriteElementAsCollection(
            object coll,
            string collectionName,
            IEnumerator iter,
            string itemName)
        {
            MemberInfo[] members = GetMembers(coll.GetType(), coll);
            // The first MoveNext is spent checking for items, so the loop is do-while and starts
            // with Current, keeping the first item.
            if (iter.MoveNext())
            {
                // The collection element is named after the owning member.
                m_Writer.WriteStartElement(collectionName);

                // The ArrayList bookkeeping members _size and _version are not written
                if (members != null && members.Length > 0)
                {
                    ArrayList mems = new ArrayList();
                    for (int n = 0; n < members.Length; n++)
                    {
                        MemberInfo mi = members[n];
                        if (String.Compare(mi.Name, "_size", false,
                                            CultureInfo.InvariantCulture) != 0
                            && String.Compare(mi.Name, "_version", false,
                                                CultureInfo.InvariantCulture) != 0)
                            mems.Add(mi);
                    }
                    MemberInfo[] collMembers = (MemberInfo[]) mems.ToArray(typeof (MemberInfo));
                    // The collection's own fields are written as attributes of the collection
                    // element, which ReadElementAsCollection reads back onto the collection.
                    WriteAttributeMembers(coll.GetType(), coll, m_Writer, m_SkipAttr, collMembers, m_BindingFlags);
                }

                do
                {
                    // Null items are skipped, so reading gives back a shorter collection.
                    object obj = iter.Current;
                    if (obj != null)
                    {
                        // Example: with no XmlArrayItem name, an item is written under the element
                        // name derived from its type, which GetArrayElementInfo later looks up as
                        // a type name.
                        m_Writer.WriteStartElement(itemName ?? GetElementName(obj.GetType()));
                        MemberInfo[] objMembers =  GetMembers(obj.GetType(), obj);
                        // Each item is written like a nested object, matching ReadMembers on each
                        // item when reading.
                        WriteMembers(obj.GetType(), obj, objMembers);
                        m_Writer.WriteEndElement();
                    }
                } while (iter.MoveNext());

                m_Writer.WriteEndElement();
            }
            // If nothing is there, just output the attributes
            else if (members != null && members.Length > 0)
            {
                // With no items, no collection element is started; the attributes go onto the
                // element that is open, and reading finds no child, so the member keeps its
                // default.
                WriteAttributeMembers(coll.GetType(), coll, m_Writer, m_SkipAttr, members, m_BindingFlags);
            }

            // Always returns true.
            return true;
        }
    }
}
