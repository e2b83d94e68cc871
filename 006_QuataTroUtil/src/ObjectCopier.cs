using System.Reflection;
using System;
using System.Web;
using System.Web.Configuration;
using System.Management;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using ICSharpCode.SharpZipLib.Zip;
using QuataTro.Automation;
using System.Windows.Forms;
using Ionic.Zip;
using System.ServiceProcess;

namespace QuataTro.Util
{
	/// <summary>
	/// Generic utility methods for copying objects, etc.
	/// </summary>
	public abstract class ObjectCopier
	{
		/// <summary>
		/// Recursively walk the inheritance chain of an interface adding methods to a list.
		/// </summary>
		/// <param name="type">The interface to walk.</param>
		/// <param name="list">The array list to store methods in.</param>
		public static void CollectInterfaces(System.Type type, System.Collections.IList list)
		{
			Type[] types = type.GetInterfaces();

			if (types == null) return;

			foreach (Type t in types)
			{
				// Interfaces reached along several paths are added once. This also keeps the
				// recursion from revisiting shared base interfaces.
				if (list.Contains(t)) continue;

				list.Add(t);
				CollectInterfaces(t, list);
			}
		}

		/// <summary>
		/// Gets all properties, including those on derived interfaces, if the passed type is an interface
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static PropertyInfo[] GetAllProperties(Type type)
		{
			// A class or struct already reports inherited public properties. Interfaces do not, so
			// their bases are walked by hand.
			if (!type.IsInterface)
				return type.GetProperties();

			Hashtable ht = new Hashtable();

			//recursively deep dive the interface hierarchy
			//so we can grab the PropertyInfo[] for each one
			AddNonDuplicatePropsToHashTable(ref ht, type.GetProperties());

			foreach (Type t in type.GetInterfaces())
			{
				PropertyInfo[] infos = GetAllProperties(t);
				AddNonDuplicatePropsToHashTable(ref ht, infos);
			}

			PropertyInfo[] allInfos = new PropertyInfo[ht.Count];
			int i = 0;
			foreach (PropertyInfo info in ht.Values)
			{
				allInfos[i] = info;
				i++;
			}
			return allInfos;
		}

		/// <summary>
		/// Returns PropertyInfo if the named property is found on the Type or implemented interfaces
		/// </summary>
		/// <param name="type"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static PropertyInfo GetProperty(Type type, string name)
		{
			if (!type.IsInterface)
				return type.GetProperty(name);

			PropertyInfo ret = type.GetProperty(name);
			if (ret != null)
				return ret;

			foreach (Type t in type.GetInterfaces())
			{
				// The search goes depth first through the base interfaces and returns the first
				// match found.
				ret = GetProperty(t, name);
				if (ret != null) 
					return ret;
			}

			return null;
		}

		/// <summary>
		/// Helper function to add derived interface members only once
		/// </summary>
		/// <param name="ht"></param>
		/// <param name="props"></param>
		private static void AddNonDuplicatePropsToHashTable(
			ref Hashtable ht, PropertyInfo[] props)
		{
			for (int i = 0; i < props.Length; i++)
			{
				// The first property with a name wins. Members declared on the requested interface
				// are added before those of its bases, so they take precedence.
				if (!ht.Contains(props[i].Name))
					ht.Add(props[i].Name, props[i]);
			}
		}

		/// <summary>
		/// Attempts to return the properties from an interface or object type
		/// </summary>
		/// <param name="type">Type to evaluate returning PropertyInfo array</param>
		/// <param name="flags">Set of BindingFlags constraining the property array</param>
		/// <returns></returns>
		public static PropertyInfo[] GetProperties(
			System.Type type, System.Reflection.BindingFlags flags)
		{
			PropertyInfo[] props = type.GetProperties(flags);
			if (!type.IsInterface) return props;
			// With DeclaredOnly, base interfaces are not added, matching what the flag asks for.
			if ((flags & BindingFlags.DeclaredOnly) == BindingFlags.DeclaredOnly)
				return props;

			ArrayList coll = new ArrayList();

			CollectInterfaces(type, coll);

			ArrayList moreInfos = new ArrayList();
			moreInfos.AddRange(props);

			// Iterate and collect additional interface members
			foreach (Type t in coll)
			{
				props = t.GetProperties(flags);
				// Unlike GetAllProperties, same-named properties from different interfaces are all
				// kept here, so the result can hold duplicates by name.
				moreInfos.AddRange(props);
			}

			props = (PropertyInfo[])moreInfos.ToArray(typeof(PropertyInfo));
			return props;
		}

		public static MethodInfo[] GetMethods(
			Type type, BindingFlags flags)
		{
			MethodInfo[] methods = type.GetMethods(flags);
			if (!type.IsInterface) return methods;
			if ((flags & BindingFlags.DeclaredOnly) == BindingFlags.DeclaredOnly)
				return methods;

			ArrayList coll = new ArrayList();

			CollectInterfaces(type, coll);

			ArrayList moreInfos = new ArrayList();
			moreInfos.AddRange(methods);

			// Iterate and collect additional interface members
			foreach (Type t in coll)
			{
				methods = t.GetMethods(flags);
				moreInfos.AddRange(methods);
			}

			methods = (MethodInfo[])moreInfos.ToArray(typeof(MethodInfo));
			return methods;
		}


		/// <summary>
		/// Code to allow for a Shallow Copy with conversions for basic types 
		/// between object instances
		/// </summary>
		/// <param name="Src"></param>
		/// <param name="Dest"></param>
		/// <returns></returns>
		public static void ShallowCopy(Type ClassType, Object Src, Object Dest)
		{
			ShallowCopy(ClassType, Src, Dest, false);
		}

		public static void ShallowCopy(Type ClassType, Object Src, Object Dest,
			bool cloneArrays)
		{
			BindingFlags flags = BindingFlags.Public |
				BindingFlags.NonPublic | BindingFlags.Instance;
			
			// Fields are taken from ClassType, so Src and Dest must both be that type or derive
			// from it, or GetValue and SetValue throw.
			FieldInfo[] Fields = ClassType.GetFields(flags);

			for (int i = 0; i < Fields.Length; i++)
			{
				// Only instance state is copied. Static fields are shared and left alone.
				if (Fields[i].IsStatic)
					continue;
				Object OrigValue = Fields[i].GetValue(Src);

				// Only the array itself is cloned. Elements that are references stay shared
				// between Src and Dest.
				if (cloneArrays && OrigValue != null && OrigValue.GetType().IsArray)
				{
					Array arr = (Array)OrigValue ;
					Fields[i].SetValue(Dest,arr.Clone());
					continue;
				}

				Fields[i].SetValue(Dest, OrigValue);
			}
		}

		public static void ShallowCopy(Object Src, Object Dest, bool ConvertTypes)
		{
			Hashtable SrcHash = new Hashtable();
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
				BindingFlags.NonPublic;
			
			FieldInfo[] SrcFields = Src.GetType().GetFields(flags);
			int i;

			for (i = 0; i < SrcFields.Length; i++)
			{
				if (SrcFields[i].IsStatic)
					continue;

				// Hashtable.Add throws if two fields report the same name.
				SrcHash.Add(SrcFields[i].Name, SrcFields[i]);
			}

			FieldInfo[] DestFields = Dest.GetType().GetFields(flags);
			for (i = 0; i < DestFields.Length; i++)
			{
				string name = DestFields[i].Name;
				
				if (DestFields[i].IsStatic)
					continue;


				// find the instance member
				FieldInfo SrcField = (FieldInfo)SrcHash[DestFields[i].Name];
				// Fields are matched by name only. Names missing on Src leave the Dest field
				// unchanged.
				if (SrcField == null)
					continue;

				object Value = SrcField.GetValue(Src);
				
				// Without conversion, the source value must already be assignable to the Dest
				// field type, or SetValue throws.
				if (ConvertTypes)
					Value = ConvertValue( DestFields[i].FieldType, Value);
				DestFields[i].SetValue(Dest,Value);
 
			}
		}
		
		public static void ShallowCopyProperties(Type ClassType, 
			Object Src, Object Dest, bool IncludeNonPublics)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			if (IncludeNonPublics)
				flags |= BindingFlags.NonPublic;				

			PropertyInfo[] Infos = GetProperties(ClassType, flags);

			for (int i = 0; i < Infos.Length; i++)
			{
				PropertyInfo Info = Infos[i];
				string name = Info.Name;

				// Read-only and write-only properties are skipped, since both a get and a set are
				// needed.
				if (!Info.CanRead || !Info.CanWrite)
					continue;

				object Value = Infos[i].GetValue(Src,null);
				Infos[i].SetValue(Dest,Value,null);
			}
		}

		/// <summary>
		/// Converts a value that is passed in to a new value type. Currently supports
		/// strings, numeric values</seealso>, enums,  and arrays (array to array copies only).
		/// 1) If strings are assigned to non-strings a de-serialization is performed
		///    using  the type
		/// 2) If an array is assigned from array to array it will try to convert each
		///    element from the source type to the target type.
		/// 
		/// Note for arrays the expression string[5] to int[] will return an array of
		/// the same size (5) with array items 0-4 filled with the converted values and
		/// the rest of the array items set to 0.
		/// 
		/// </summary>
		/// <param name="destType">Type to convert the value to</param>
		/// <param name="srcValue">Value to convert. Can also be null.</param>
		/// <returns>object. Caller must cast to the target type</returns>		
		public static object ConvertValue(Type destType, object srcValue)
		{
			if (srcValue == null) 
			{
				return null;
			}

			// nothing to do here - both types are the same
			if (srcValue.GetType() == destType)
			{
				return srcValue;
			}

			if (destType.IsEnum)
			{
				// Enum names are matched ignoring case. Numeric text is also accepted by
				// Enum.Parse.
				object oReturn = Enum.Parse(destType,srcValue.ToString(),true);
				return oReturn;
			}
			else if (destType == typeof(DataType) )
			{
				DataType dt = DataType.Parse( srcValue.ToString() );
				return dt;
			}
			else if (destType == typeof(Type))
			{
				Type tPE;
				// Type.GetType with a single string returns null when the name cannot be resolved,
				// so this branch can return null.
				tPE = System.Type.GetType("" + srcValue );
				return tPE;
			}
			else if (destType == typeof(System.Text.StringBuilder))
			{
				System.Text.StringBuilder tPE;
				tPE = new System.Text.StringBuilder(srcValue.ToString());
				return tPE;
			}
			else if (destType == typeof(System.Net.IPAddress))
			{
				System.Net.IPAddress tPE;
				tPE = System.Net.IPAddress.Parse("" + srcValue);
				return tPE;
			}
            else if (destType == typeof(IPAddressEx))
            {
                IPAddressEx tPE;
                tPE = IPAddressEx.Parse("" + srcValue);
                return tPE;
            }
            else if (destType == typeof(System.Drawing.Color))
			{
				return System.Drawing.Color.FromName("" + srcValue);
			}


            object oResult = null;

			// Run through CTS default converter
			try 
			{
				// srcValue is not null at this point, so only an empty string takes this branch.
				// It yields the default instance of destType, for example 0 for int.
				if (srcValue == null || srcValue as string == string.Empty)
					oResult = Activator.CreateInstance(destType);
				else
					oResult = Convert.ChangeType(srcValue, destType);

				return oResult;
			}
			catch(Exception  )
			{
				try 
				{
					// try to find a custom type converter
					oResult = destType.InvokeMember("Parse",BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.Public,null,null,  new object[1] { srcValue.ToString() }  );
					return oResult;
				}
				catch 
				{			
					throw;
				}
			}
		}


		/// <summary>
		/// Gets the number of bytes a given native type takes to represent in
		/// binary format. Supported types are numeric booleans, DateTime, and TimeSpan
		/// and arrays of all these. All types except for boolean provide reversible results.
		/// Boolean: True/False: 1
		/// Byte: 1 byte
		/// Char: 2 bytes
		/// DateTime: 8 bytes (ticks)
		/// Double: 8 bytes
		/// Int16: 2 bytes
		/// Int32: 4 bytes
		/// Int64: 8 bytes (also for TimeSpan)
		/// Single: 4 bytes
		/// UInt16: 2 bytes
		/// UInt32: 4 bytes
		/// UInt64: 8 bytes
		/// 
		/// Other types return -1.
		/// 
		/// If you pass an array the representation is: Element * Array.Length
		/// </summary>
		/// <param name="SrcType"></param>
		/// <returns></returns>
		public static int NumBytes(Type SrcType)
		{
			if (SrcType == null)
				return -1;

			switch (System.Type.GetTypeCode(SrcType)) 
			{
				case TypeCode.Boolean:
					return 1;
				case TypeCode.Byte:
					return 1;
				case TypeCode.Char:
					return 2;
				case TypeCode.DateTime:
					return 8;
				case TypeCode.Double:
					return 8;
				case TypeCode.Int16:
					return 2;
				case TypeCode.Int32:
					return 4;
				case TypeCode.Int64:
					return 8;
				case TypeCode.Single:
					return 4;
				case TypeCode.UInt16:
					return 2;
				case TypeCode.UInt32:
					return 4;
				case TypeCode.UInt64:
					return 8;

				default: 
					return -1;
			}
		}

		/// <summary>
		/// Returns the number of bytes for a given value type. Not an array!
		/// Only implemented by the following types:
		/// Types: bool (1), int (4), short (2), long(4), ushort (2), uint(4), ulong(8)
		///		byte (1), char (2), float (4), double(8)
		///		DateTime (8), TimeSpan(8)
		/// 
		/// Arrays always return -1 - use other methods be used to copy them.
		/// </summary>
		/// <param name="SrcType"></param>
		/// <param name="srcValue"></param>
		/// <returns></returns>
		public static int NumBytes(object srcValue)
		{
			if (srcValue == null)
				return -1;

			Type SrcType = srcValue.GetType();

			if (SrcType.IsArray)
			{
				// do the single item
				int itemSize = NumBytes( SrcType.GetElementType() );

				// do the array length
				int totalItems = ((Array) srcValue).Length;

				// An unsupported element type gives -1 per item, so the product is negative. An
				// empty array gives 0.
				return  itemSize * totalItems;
			}
			if (SrcType.Name == "TimeSpan")
			{
				// A TimeSpan is sized as its Int64 tick count, which is 8 bytes.
				return NumBytes( ((TimeSpan) srcValue).Ticks);
			}
			
			int bytes = NumBytes ( SrcType );
			
			if (bytes > 0)
				return bytes;

			// Strings are sized as UTF-8 bytes. For example, "ab" gives 2, with no terminator
			// counted.
			if ( System.Type.GetTypeCode(SrcType) == TypeCode.String)
			{
				// calc # of bytes in a UTC string
				return System.Text.Encoding.UTF8.GetByteCount( (string) srcValue );
			}
				
			
			// keeps PocketPC happy
			return -1;
		}



		/// <summary>
		/// Converts a supported Native Value to a Byte array.
		/// 
		/// Types: bool, int, short, long, ushort, uint, ulong,
		///				byte, char, float, double
		///				DateTime, TimeSpan
		/// 
		/// Also supports 
		/// </summary>
		/// <param name="srcValue"></param>
		/// <returns></returns>
		public static byte[] ConvertNativeTypeToBytes(object srcValue)
		{
			if (srcValue == null)
				return null;

			Type SrcType = srcValue.GetType();

			if (SrcType.IsArray)
			{
				int itemCount = ((Array) srcValue).Length; // totalLength, not byte count
				Type elemType = SrcType.GetElementType();

				//since the srcValue contains strings specifying the value without knowing the target type, the itemCount is the length of the srcValue and does not acount for if each element takes more bytes
				//e.g. srcValue is string[] so it only has itemCounts, but when each string is converted to char, the number of bytes per element will be doubled for Unicode
				//use this to get the correct item size (=bits per element) for intended conversion
				DataType elemTypeDT = new DataType( DataType.INT );
				elemTypeDT.ConvertFromSystemType(elemType);

				// For non-BOOL types with a known DataType, the byte count comes from the
				// controller bit length, not from the .NET element size. For example, a string[]
				// meant as chars is sized by the DataType rather than by the string count.
				if (elemTypeDT.TypeEnum != DataType.BOOL & elemTypeDT.TypeEnum != DataType.UNDEFINED)
					itemCount = DataType.BitLength(elemTypeDT, ((Array)srcValue).Length) / 8; //supports up to 8 arrays of 1bit



				else if (elemType.FullName == "System.Char")
					itemCount *= 2;  // charsets pack 2 bytes per character

				byte[] Buff = new byte[ itemCount ];
				// An empty array yields an empty buffer, not null.
				if (Buff.Length == 0)
					return Buff;

				System.Collections.IEnumerator en = ((Array) srcValue).GetEnumerator();

				int index = 0;
				while (en.MoveNext()) 
				{
					// Each element is encoded on its own and placed right after the previous one.
					// Buff must therefore be at least the sum of the element sizes, or CopyTo
					// throws.
					byte[] tBuff = ConvertNativeTypeToBytes( en.Current );
					tBuff.CopyTo(Buff, index);
					index += tBuff.Length;
				}
				
				return Buff;
			}
			
			// do TimeSpan
			if (SrcType.Name == "TimeSpan")
			{
				// A TimeSpan is stored as its 8-byte tick count in machine byte order.
				return BitConverter.GetBytes( ((TimeSpan) srcValue).Ticks  );
			}

			TypeCode code = System.Type.GetTypeCode(SrcType);

			switch (code) 
			{
				case TypeCode.Boolean:
					// A bool is encoded as a single byte, 1 or 0.
					return BitConverter.GetBytes( (bool) srcValue );
				case TypeCode.Byte:
					// must pack into array to avoid abiguity
					return new byte[]{ ((byte) srcValue) };
				case TypeCode.Char:
					return BitConverter.GetBytes ((char) srcValue);
				case TypeCode.DateTime:
					return BitConverter.GetBytes ( ((DateTime) srcValue).Ticks );
				case TypeCode.Double:
					return BitConverter.GetBytes ( (double) srcValue);
				case TypeCode.Int16:
					return BitConverter.GetBytes ( (Int16) srcValue);
				case TypeCode.Int32:
					return BitConverter.GetBytes ( (Int32) srcValue);
				case TypeCode.Int64:
					return BitConverter.GetBytes ( (Int64) srcValue);
				case TypeCode.Single:
					return BitConverter.GetBytes ( (float) srcValue);
				case TypeCode.UInt16:
					return BitConverter.GetBytes ( (UInt16) srcValue);
				case TypeCode.UInt32:
					return BitConverter.GetBytes ( (UInt32) srcValue);
				case TypeCode.UInt64:
					return BitConverter.GetBytes ( (UInt64) srcValue);
				case TypeCode.String:
					// The string is UTF-8 without a length prefix or terminator. The caller must
					// track the length separately.
					return System.Text.Encoding.UTF8.GetBytes( (string) srcValue);
				// Array serialization / base/64 encoding No way!
				// Arrays are not supported - accessing an array in bytes using NumBytes() and
				// writing the bytes is the only way to reliably copy them.
				default:
					// Unsupported types give null. The indexed overload below would then fail on
					// Buffer.CopyTo.
					return null;
			}
		}


		/// <summary>
		/// Writes a supported Native value as bytes into the passed in array and position
		/// Sequentially IE. whe writing structures. You create the array and pass it with
		/// the position index to write to and get the bytes written out as a result.
		/// 
		/// Note that .NET Framework treats chars as unicode so writing character
		/// arrays will take 2x the number of bytes. Use Encoding class unstead if
		/// you need more control over the encoding used for the char array.
		/// </summary>
		/// <param name="Dest">byte array being written</param>
		/// <param name="srcValue">value to be copied to the byte array</param>
		/// <param name="Index">index into the byte array to which to write to</param>
		/// <returns>int - # of bytes written</returns>		
		public static int ConvertNativeTypeToBytes(byte[] Dest, int Index, object srcValue)
		{
			// convert the value first then write at index
			byte[] Buffer = ConvertNativeTypeToBytes(srcValue);
			
			// Dest must have room from Index for the whole encoded value, or CopyTo throws.
			Buffer.CopyTo(Dest,Index);
			return Buffer.Length;
		}
       
        public static string StringZValue(int maxLen, byte[] buffer, int offset)
        {
            if (maxLen <= 0)
                return string.Empty;

            // maxLen is positive here, so this holds only when maxLen + offset overflows int. In
            // that case the read is limited to the rest of the buffer.
            if (maxLen + offset <= offset)  // lastindex below first index
                maxLen = buffer.Length - offset;

            try
            {
                //find zero terminter for UTF8
                string result = System.Text.Encoding.UTF8.GetString(buffer, offset, maxLen);
                int zeroIdx = result.IndexOf('\0');
                if (zeroIdx >= 0)
                    result = result.Substring(0, zeroIdx);

                return result;
            }
            catch (Exception e)
            {
                // Decoding errors, including a range past the buffer end, are logged and give an
                // empty string instead of throwing.
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Byte to String decoding failed, error = " + e.Message);
                return string.Empty;
            }
        }

        public static string StringZValueUseBufferFirst2BytesForLength(byte[] buffer, int offset, out int maxLen)
        {
            // maxLen is set to 2 before any check so that a caller advancing by maxLen still skips
            // the length prefix when the buffer is too short.
            maxLen = 2; //set in case of failed parsings that we have at least consumed 2 bytes for the length

            if (buffer.Length < offset + 2)
                return string.Empty;

            // The 2-byte prefix is read in machine byte order, unsigned, so the length is
            // 0..65535.
            maxLen = BitConverter.ToUInt16(buffer, offset);

            string result = StringZValue(maxLen, buffer, offset + 2);

            // The returned count covers the prefix plus the declared length. For example, a prefix
            // of 5 gives 7 consumed bytes, whatever the string holds.
            maxLen = maxLen + 2; //accounted also for leading 2 bytes
            return result;
        }

        public static string StringUnicodeValue(int maxLen, byte[] buffer, int offset)
        {
            if (maxLen <= 0)
                return string.Empty;

            // This clamps reads past the end. UTF-16 needs an even byte count, and a failing
            // decode returns an empty string.
            if (maxLen + offset > buffer.Length)  // last index beyond buffer end
                maxLen = buffer.Length - offset;


            try
            {
                return System.Text.Encoding.Unicode.GetString(buffer, offset, maxLen);
            }
            catch
            {
                return string.Empty;
            }
        }

		
		/// <summary>
		/// Supported function to exctract a binary native type from a byte array at
		/// the given location. 
		/// Supported types: Boolean, Byte, Char, DateTime, Double, Int16, Int32, Int64,
		///		Single, UInt16, UInt32, UInt64.
		/// 
		/// Does not support Arrays, TimeSpan and Strings.</summary>
		/// <param name="Src">Source array of bytes</param>
		/// <param name="Index">Position in the Src array to extract from</param>
		/// <param name="SrcType">Type to extract to</param>
		/// <returns>Object - must be cast to type extracted to</returns>
		public static object ConvertBytesToNativeType(byte[] Src, ref int Index, Type SrcType) 
		{
			object RetVal = null;

			switch( System.Type.GetTypeCode(SrcType)) 
			{
				case TypeCode.Boolean:
					RetVal = BitConverter.ToBoolean( Src, Index);
					// Index moves past the bytes consumed, so successive calls read consecutive
					// fields.
					Index = Index + NumBytes( typeof(bool) );
					break;
				case TypeCode.Byte:
					RetVal = Src[Index];
					Index = Index + 1;
					break;
				case TypeCode.Char:
					RetVal = BitConverter.ToChar(Src, Index);
					Index = Index + NumBytes( typeof(char) );
					break;
				case TypeCode.DateTime:
					long ticks = BitConverter.ToInt64(Src, Index);
					// Ticks are taken as a DateTime with an unspecified Kind.
					RetVal = new DateTime(ticks);
					Index = Index + NumBytes( typeof(long) );
					break;
				case TypeCode.Double:
					RetVal = BitConverter.ToDouble(Src, Index);
					Index = Index + NumBytes( typeof(double) );
					break;
				case TypeCode.Int16:
					RetVal = BitConverter.ToInt16(Src, Index);
					Index = Index + NumBytes( typeof(short) );
					break;
				case TypeCode.Int32:
					RetVal = BitConverter.ToInt32(Src, Index);
					Index = Index + NumBytes( typeof(Int32) );
					break;
				case TypeCode.Int64:
					RetVal = BitConverter.ToInt64(Src, Index);
					Index = Index + NumBytes( typeof(Int64) );
					break;
				case TypeCode.Single:
					RetVal = BitConverter.ToSingle(Src, Index);
					Index = Index + NumBytes( typeof(float) );
					break;
				case TypeCode.UInt16:
					RetVal = BitConverter.ToUInt16(Src, Index);
					Index = Index + NumBytes( typeof(UInt16) );
					break;
				case TypeCode.UInt32:
					RetVal = BitConverter.ToUInt32(Src, Index);
					Index = Index + NumBytes( typeof(UInt32) );
					break;
				case TypeCode.UInt64:
					RetVal = BitConverter.ToUInt64(Src, Index);
					Index = Index + NumBytes( typeof(UInt64) );
					break;

				case TypeCode.String:
					// For a string, Index does not move and null is returned. Types with no case
					// also return null without moving Index.
					Index = Index; // Strings not supported;
                    break;
			}
			
			return RetVal;
		}


		/// <summary>
		/// Converts a byte array into a bool value.
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>bool value</returns>		
		public static bool ToBoolean( byte[] Src, ref int Index) 
		{
			bool RetVal = BitConverter.ToBoolean( Src, Index);
			Index = Index + NumBytes( typeof(bool) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Byte value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>byte value</returns>	
		public static byte ToByte( byte[] Src, ref int Index) 
		{
			byte RetVal = Src[Index];
			Index = Index + 1;
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Char value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>char value</returns>	
		public static char ToChar( byte[] Src, ref int Index) 
		{
			char RetVal = BitConverter.ToChar(Src, Index);
			Index = Index + NumBytes( typeof(char) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a DateTime value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>DateTime value</returns>		
		public static DateTime ToDateTime( byte[] Src, ref int Index) 
		{
			long ticks = BitConverter.ToInt64(Src, Index);
			DateTime RetVal = new DateTime(ticks);
			Index = Index + NumBytes( typeof(long) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a TimeSpan value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>TimeSpan value</returns>	
		public static TimeSpan ToTimeSpan( byte[] Src, ref int Index) 
		{
			long ticks = BitConverter.ToInt64(Src, Index);
			TimeSpan RetVal = new TimeSpan(ticks);
			Index = Index + NumBytes( typeof(long) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Double value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>Double value</returns>	
		public static double ToDouble( byte[] Src, ref int Index) 
		{
			double RetVal = (double) BitConverter.ToDouble(Src, Index);
			Index = Index + NumBytes( typeof(double) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Int16 value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>Int16 value</returns>	
		public static Int16 ToInt16( byte[] Src, ref int Index) 
		{
			Int16 RetVal = BitConverter.ToInt16(Src, Index);
			Index = Index + NumBytes( typeof(short) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Int32 value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>Int32 value</returns>	
		public static Int32 ToInt32( byte[] Src, ref int Index) 
		{
			Int32 RetVal = BitConverter.ToInt32(Src, Index);
			Index = Index + NumBytes( typeof(Int32) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Int64 value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>Int64 value</returns>	
		public static Int64 ToInt64( byte[] Src, ref int Index) 
		{
			Int64 RetVal = BitConverter.ToInt64(Src, Index);
			Index = Index + NumBytes( typeof(Int64) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a Single (float) value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>float value</returns>	
		public static float ToSingle( byte[] Src, ref int Index) 
		{
			float RetVal = (float) BitConverter.ToSingle(Src, Index);
			Index = Index + NumBytes( typeof(float) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a UInt16 value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>UInt16 value</returns>	
		public static UInt16 ToUInt16(byte[] Src, ref int Index) 
		{
			UInt16 RetVal = BitConverter.ToUInt16(Src, Index);
			Index = Index + NumBytes( typeof(UInt16) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a UInt32 value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>UInt32 value</returns>	
		public static UInt32 ToUInt32( byte[] Src, ref int Index) 
		{
			UInt32 RetVal = BitConverter.ToUInt32(Src, Index);
			Index = Index + NumBytes( typeof(UInt32) );
			return RetVal;
		}

		/// <summary>
		/// Converts a byte array into a UInt64 value
		/// </summary>
		/// <param name="Src">Src array to extract the value from</param>
		/// <param name="Index">Index into the array incremented to the # of bytes consumed</param>
		/// <returns>UInt64 value</returns>	
		public static UInt64 ToUInt64( byte[] Src, ref int Index) 
		{
			UInt64 RetVal = BitConverter.ToUInt64(Src, Index);
			Index = Index + NumBytes( typeof(UInt64) );
			return RetVal;
		}

        public static double ToDouble(string val)
        {
            if (val == null)
                return double.NaN;
            // Parsing follows the current culture and throws on malformed text. Only null maps to
            // NaN.
            return double.Parse(val);
        }

		public static object GetVarValue(string initialValue, DataType dataType, int arrayLength)
		{
			// Abstract or undefined types have no concrete system type, so null is returned.
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			Type TargetValueType = dataType.ConvertToSystemType();

			if (initialValue == null)
			{
				try
				{
					// With no initial value, an array gets a boxed default per element as
					// object[], not a typed array.
					if (arrayLength > 1)
					{
						object[] items = new object[arrayLength];
						for (int i = 0; i < arrayLength; i++)
							items[i] = Activator.CreateInstance(TargetValueType);

						return items;
					}
					else
						return Activator.CreateInstance(TargetValueType);
				}
				catch
				{
					return null;
				}
			}
			else if (dataType == DataType.STRING)//there is no array
				return initialValue;
			else //arrays and scalar
			{
				// Values are split on commas only, with no trimming or quoting. For example, "1,
				// 2" yields "1" and " 2".
				string[] initialValues = initialValue.Split(',');
				string[] inps = new string[arrayLength];
				int x = initialValues.Length;
				// Missing entries are padded with "", which ConvertValue turns into the default
				// value of the target type.
				for (int i = 0; i < arrayLength; i++) // as the arrayLength enforces fill array e.g. when creating an array of bytes of size 500 but there are onlz few specified in the attribute Value in the file, the decoder step would fail in parsing
					if (i < x)
						inps[i] = initialValues[i];
					else
						inps[i] = "";
				return ConvertStringsToObj(inps, dataType);
			}
		}

		static object ConvertStringsToObj(string[] vals, DataType dataType)
		{
			Type TargetValueType = dataType.ConvertToSystemType();
			// A single value comes back as a scalar object, and two or more as an object[] of
			// boxed values.
			if (vals.Length > 1)
			{
				object[] items = new object[vals.Length];
				for (int i = 0; i < vals.Length; i++)
					items[i] = QuataTro.Util.ObjectCopier.ConvertValue(TargetValueType, vals[i]);
				return items;
			}
			else
			{
				object val = QuataTro.Util.ObjectCopier.ConvertValue(TargetValueType, vals[0]);
				return val;
			}
		}

		#region Type specific methods for Access to buffer GetVarValue methods

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref object objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			// This entry always starts at byte 0 of srcBuff. bitOffset then only selects the bit
			// for BOOL.
			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref float objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		/// <summary>
		/// These typed overloads handle scalars of one DataType. Arrays or other DataTypes return
		/// null and leave objValue unchanged.
		/// </summary>
		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref float objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.REAL)
				{
					objValue = BitConverter.ToSingle(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref double objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref double objValue)
		{
			if (arrayLength < 2)
			{
				if (dataType == DataType.LREAL)
				{
					objValue = BitConverter.ToDouble(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref bool objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;


			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref bool objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.BOOL)
				{
					// bitOffset % 8 picks the bit in the first byte. Higher parts of bitOffset are
					// ignored here because the start byte is fixed at 0.
					objValue = ((srcBuff[startByteOffset] & (1 << (bitOffset % 8))) != 0);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref byte objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref byte objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.BYTE || dataType == DataType.USINT)
				{
					objValue = srcBuff[startByteOffset];
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref int objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref int objValue)
		{
			if (arrayLength < 2)
			{
				if (dataType == DataType.DINT)
				{
					objValue = BitConverter.ToInt32(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref uint objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref uint objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.DWORD || dataType == DataType.UDINT)
				{
					objValue = BitConverter.ToUInt32(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref short objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref short objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.INT)
				{
					objValue = BitConverter.ToInt16(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref long objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref long objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.LINT)
				{
					objValue = BitConverter.ToInt64(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref ulong objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref ulong objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.ULINT)
				{
					objValue = BitConverter.ToUInt64(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		public static object GetVarValue(byte[] srcBuff, DataType dataType, int arrayLength, int bitOffset, ref ushort objValue)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED || srcBuff == null) return null;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			return GetVarValue(srcBuff, 0, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref ushort objValue)
		{
			//Scalar
			if (arrayLength < 2)
			{
				if (dataType == DataType.UINT || dataType == DataType.WORD)
				{
					objValue = BitConverter.ToUInt16(srcBuff, startByteOffset);
					return objValue;
				}
			}

			return null;
		}

		#endregion

		public static object GetVarValue(byte[] srcBuff, int srcBuffLen, int srcBuffOffset, DataType dataType, int arrayLength, int bitOffset, ref object objValue)
		{
			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			//Check the PLC buffer overflow (By DataType)
			int PE = bitOffset + PlcLen - 1;
			// This is the last bit the value occupies, counted from srcBuffOffset. For
			// example, bitOffset 3 with a 16-bit value gives PE = 18, so the buffer needs at least
			// 3 bytes from srcBuffOffset. If any bit would fall past the end, nothing is read and null is returned.
			if (PE >= ((srcBuff.Length - srcBuffOffset) * 8))
				return null;

			//Calculate the PlcOffset
			int PlcOffset = srcBuffOffset + (bitOffset / 8);

			return GetVarValue(srcBuff, PlcOffset, arrayLength, dataType, bitOffset, ref objValue);
		}

		static object GetVarValue(byte[] srcBuff, int startByteOffset, int arrayLength, DataType dataType, int bitOffset, ref object objValue)
		{
			switch (dataType.TypeEnum)
			{
				case DataType.Types.BOOL:
					//Scalar
					if (arrayLength <= 1)
						objValue = ((srcBuff[startByteOffset] & (1 << (bitOffset % 8))) != 0);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new bool[arrayLength];

						//Create a local tmp variables
						int tmpPBO = startByteOffset;
						int tmpBOB = bitOffset % 8;

						//Fill items of array
						int srcBuffLen = srcBuff == null ? 0 : srcBuff.Length;
						// The loop stops at arrayLength or at the end of the buffer. Bits are
						// taken least significant first from each byte,
						// and the walk moves to the next byte after bit 7.
						for (int i = 0; i < arrayLength && tmpPBO < srcBuffLen; i++)
						{
							((bool[])objValue)[i] = ((srcBuff[tmpPBO] & (1 << (tmpBOB))) != 0);

							tmpBOB++;
							if (tmpBOB == 8)
							{
								tmpBOB = 0;
								++tmpPBO;
							}
						}
					}
					return objValue;

				case DataType.Types.BYTE:
				case DataType.Types.USINT:
					//Scalar
					if (arrayLength <= 1)
						objValue = srcBuff[startByteOffset];
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new byte[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((byte[])objValue)[i] = srcBuff[startByteOffset + i];

					}
					return objValue;

				case DataType.Types.DINT:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToInt32(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new Int32[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((Int32[])objValue)[i] = BitConverter.ToInt32(srcBuff, startByteOffset + (i * 4));

					}
					return objValue;

				case DataType.Types.DT:
					// Scalar
					if (arrayLength <= 1)
					{
						// A TimeSpec is read as a 4-byte unsigned part followed by a 4-byte signed
						// part, 8 bytes per value.
						uint num_01 = BitConverter.ToUInt32(srcBuff, startByteOffset);
						int den_01 = BitConverter.ToInt32(srcBuff, startByteOffset + 4);
						TimeSpec ts_01 = new TimeSpec(num_01, den_01);
						objValue = (DateTime)ts_01;
					}
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new DateTime[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
						{
							// Each element takes 8 bytes: two 4-byte fields.
							int offset = startByteOffset + i * 8;

							uint num = BitConverter.ToUInt32(srcBuff, offset);
							int den = BitConverter.ToInt32(srcBuff, offset + 4);

							TimeSpec ts = new TimeSpec(num, den);
							((DateTime[])objValue)[i] = (DateTime)ts;
						}
					}
					return objValue;

				case DataType.Types.TIME:
					// Scalar
					if (arrayLength <= 1)
					{
						uint num_01 = BitConverter.ToUInt32(srcBuff, startByteOffset);
						int den_01 = BitConverter.ToInt32(srcBuff, startByteOffset + 4);
						TimeSpec ts = new TimeSpec(num_01, den_01);
						DateTime dt_01 = (DateTime)ts;
						// The span is the tick count of the converted DateTime, so it measures
						// from DateTime ticks zero.
						objValue = new TimeSpan( dt_01.Ticks);
					}
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new TimeSpan[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
						{
							int offset = startByteOffset + i * 8;

							uint num = BitConverter.ToUInt32(srcBuff, offset);
							int den = BitConverter.ToInt32(srcBuff, offset + 4);

							TimeSpec ts = new TimeSpec(num, den);
							DateTime dt = (DateTime)ts;
							((TimeSpan[])objValue)[i] = new TimeSpan(dt.Ticks);
						}
					}
					return objValue;

				case DataType.Types.DWORD:
				case DataType.Types.TOD:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToUInt32(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new UInt32[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((UInt32[])objValue)[i] = BitConverter.ToUInt32(srcBuff, startByteOffset + (i * 4));
					}
					return objValue;

				case DataType.Types.INT:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToInt16(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new Int16[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((Int16[])objValue)[i] = BitConverter.ToInt16(srcBuff, startByteOffset + (i * 2));

					}
					return objValue;

				case DataType.Types.LINT:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToInt64(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new Int64[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((Int64[])objValue)[i] = BitConverter.ToInt64(srcBuff, startByteOffset + (i * 8));

					}
					return objValue;

				// The byte is reinterpreted as signed. For example, a raw byte of 200 reads as
				// -56.
				case DataType.Types.SINT:
					//Scalar
					if (arrayLength <= 1)
						objValue = (sbyte)srcBuff[startByteOffset];
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new sbyte[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((sbyte[])objValue)[i] = (sbyte)srcBuff[startByteOffset + i];

					}
					return objValue;

				case DataType.Types.STRING:
					// For STRING, arrayLength is the maximum byte count to decode. Text stops at
					// the first NUL.
					objValue = ObjectCopier.StringZValue(arrayLength,srcBuff, startByteOffset);
					return objValue;

				case DataType.Types.ULINT:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToUInt64(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new UInt64[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((UInt64[])objValue)[i] = BitConverter.ToUInt64(srcBuff, startByteOffset + (i * 8));
					}
					return objValue;

				case DataType.Types.UINT:
				case DataType.Types.WORD:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToUInt16(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new UInt16[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((UInt16[])objValue)[i] = BitConverter.ToUInt16(srcBuff, startByteOffset + (i * 2));
					}
					return objValue;

				case DataType.Types.REAL:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToSingle(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new float[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((float[])objValue)[i] = BitConverter.ToSingle(srcBuff, startByteOffset + (4 * i));
					}
					return objValue;

				case DataType.Types.LREAL:
					//Scalar
					if (arrayLength <= 1)
						objValue = BitConverter.ToDouble(srcBuff, startByteOffset);
					//Array
					else
					{
						//Create a new array if the old array is null or if its length is different from the requested length
						if (objValue == null || !objValue.GetType().IsArray || ((Array)objValue).Length != arrayLength)
							objValue = new Double[arrayLength];

						int Len = srcBuff == null ? 0 : srcBuff.Length;
						for (int i = 0; i < arrayLength && i < Len; i++)
							((Double[])objValue)[i] = BitConverter.ToDouble(srcBuff, startByteOffset + (8 * i));

					}
					return objValue;

				default:
					return null;
			}
		}

		public static bool SetVarValue(byte[] destBuff, int destBuffLen, int destBuffOffset, DataType dataType, int arrayLength, int bitOffset, object objVal)
		{
			if (dataType == DataType.ANY || dataType == DataType.ANY_NUM || dataType == DataType.UNDEFINED) return false;

			// A null value writes nothing and reports failure, so the buffer keeps its old bytes.
			if (objVal == null) return false;

			//It is the same for single and array
			if (arrayLength == 0)
				arrayLength = 1;

			int PlcLen = DataType.BitLength(dataType, arrayLength);

			//Check the PLC buffer overflow (By DataType)
			int PE = bitOffset + PlcLen - 1;
			// The bound uses destBuffLen, not destBuff.Length. The caller must pass a length that
			// the array really has from destBuffOffset onward.
			if (PE >= (destBuffLen * 8))
				return false;

			//Calculate the PlcOffset
			int PlcOffset = destBuffOffset + (bitOffset / 8);

			switch (dataType.TypeEnum)
			{
				#region BOOL
				case DataType.Types.BOOL:

					//Scalar
					if (arrayLength <= 1)
					{
						Boolean tVal;
						if (objVal is Boolean)
							tVal = (Boolean)objVal;
						else
							tVal = (Boolean)Convert.ChangeType(objVal, typeof(Boolean));

						// Shift binds looser than %, so this is 1 << (bitOffset % 8). It selects
						// bit 0..7 of the byte at PlcOffset.
						byte BitMask = (byte)(1 << (bitOffset) % 8);
						if (tVal)
							destBuff[PlcOffset] |= BitMask;
						else
							destBuff[PlcOffset] &= (byte)(~BitMask);
					}
					//Array
					else
					{
						// The array variants cast directly, so objVal must already be an array of
						// exactly the element type, with at least arrayLength items.
						Boolean[] tBoolArr = (Boolean[])objVal;

						int tmpPBO = PlcOffset;
						int tmpBOB = bitOffset % 8;

						for (int i = 0; i < arrayLength; i++)
						{
							byte BitMask = (byte)(1 << (tmpBOB));
							if (tBoolArr[i])
								destBuff[tmpPBO] |= BitMask;
							else
								destBuff[tmpPBO] &= (byte)(~BitMask);

							++tmpBOB;
							if (tmpBOB == 8)
							{
								tmpBOB = 0;
								++tmpPBO;
							}
						}

					}
					return true;
				#endregion

				#region BYTE
				case DataType.Types.BYTE:
				case DataType.Types.USINT:
					//Scalar
					if (arrayLength <= 1)
					{
						byte tVal = (byte)objVal;
						destBuff[PlcOffset] = tVal;
					}
					//Array
					else
					{
						Byte[] tByteArr = (Byte[])objVal;
						for (int i = 0; i < arrayLength; i++)
							destBuff[PlcOffset + i] = tByteArr[i];

					}
					return true;
				#endregion

				#region DINT
				case DataType.Types.DINT:
					//Scalar
					if (arrayLength <= 1)
					{
						Int32 tVal = (Int32)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						Int32[] tIntArr = (Int32[])objVal;

						// This is the per-element width in bytes, taken from the total bit length.
						// For example, a DINT array of 5 with PlcLen 160 gives 160 / 40 = 4 bytes
						// per element.
						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tIntArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region DATE_AND_TIME
				case DataType.Types.DT:
					//Scalar
					if (arrayLength <= 1)
					{
						// A DateTime is accepted and turned into a TimeSpec. Any other type must
						// already be a TimeSpec or the cast throws.
						if (objVal is DateTime)
							objVal = new TimeSpec((DateTime)objVal);
						TimeSpec tVal = (TimeSpec)objVal;
						tVal.CopyTo(destBuff, PlcOffset);
					}
					//Array
					else
					{
						System.Array tDtArr = (System.Array)objVal;

						// DT elements are spaced by PlcLen / (8 * arrayLength) bytes.
						// The reader steps by 8 bytes per element, so the two agree only when that
						// width is 8.
						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							TimeSpec tVal;
							object o = tDtArr.GetValue(i);
							if (o is DateTime)
								tVal = new TimeSpec((DateTime)o);
							else
								tVal = (TimeSpec)o;
							tVal.CopyTo(destBuff, indArr);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region TIME
				case DataType.Types.TIME:
					//Scalar
					if (arrayLength <= 1)
					{
						TimeSpan tVal = (TimeSpan)objVal;
						// A TimeSpan is carried through a DateTime with the same tick count, so it
						// is written the same way DT is.
						DateTime dt = new DateTime(tVal.Ticks);
						TimeSpec ts = new TimeSpec(dt);
						ts.CopyTo(destBuff, PlcOffset);
					}
					//Array
					else
					{
						TimeSpan[] tTsArr = (TimeSpan[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							DateTime dt = new DateTime(tTsArr[i].Ticks);
							TimeSpec tVal = new TimeSpec(dt);
							tVal.CopyTo(destBuff, indArr);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region DWORD
				case DataType.Types.DWORD:
				case DataType.Types.TOD:
					//Scalar
					if (arrayLength <= 1)
					{
						UInt32 tVal = (UInt32)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						UInt32[] tDwArr = (UInt32[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tDwArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region INT
				case DataType.Types.INT:
					//Scalar
					if (arrayLength <= 1)
					{
						Int16 tVal = (Int16)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						Int16[] tIntArr = (Int16[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tIntArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}

					}
					return true;
				#endregion

				#region LINT
				case DataType.Types.LINT:
					//Scalar
					if (arrayLength <= 1)
					{
						Int64 tVal = (Int64)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						Int64[] tIntArr = (Int64[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tIntArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region SINT
				case DataType.Types.SINT:
					//Scalar
					if (arrayLength <= 1)
					{
						SByte tVal = (SByte)objVal;
						// The sbyte is widened to Int16 before taking its bytes, and only PlcLen /
						// 8 of those bytes are copied. On a little-endian machine the low byte
						// comes first, so a 1-byte copy keeps the sbyte's own bit pattern.
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						SByte[] tByteArr = (SByte[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							// As in the scalar case, only SingleByteSize bytes of each widened
							// Int16 are copied, low byte first on little-endian.
							Byte[] ByteArr = BitConverter.GetBytes(tByteArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region STRING
				case DataType.Types.STRING:
					// For STRING, arrayLength is the capacity in bytes. It is at least 1 here
					// because 0 was turned into 1 above.
					if (arrayLength > 0)
					{
						String tString = (String)objVal;

						// Prepare strings
						byte[] pBuf = new byte[System.Text.Encoding.UTF8.GetMaxByteCount(arrayLength)];
						// Truncate string if necessary
						int Length = tString.Length;
						// The string is cut to arrayLength characters before encoding, then the
						// encoded byte count is capped at arrayLength. No terminator is written,
						// and destination bytes after Size are left as they were.
						if (Length > arrayLength)
							Length = arrayLength;
						// Convert into string
						int Size = System.Text.Encoding.UTF8.GetBytes(tString, 0, Length, pBuf, 0);

						// Truncate string if necessary
						if (Size > arrayLength)
							Size = arrayLength;

						Buffer.BlockCopy(pBuf, 0, destBuff, PlcOffset, Size);
					}
					return true;
				#endregion

				#region ULINT
				case DataType.Types.ULINT:
					//Scalar
					if (arrayLength <= 1)
					{
						UInt64 tVal = (UInt64)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						UInt64[] tUIntArr = (UInt64[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tUIntArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region UINT, WORD
				case DataType.Types.UINT:
				case DataType.Types.WORD:

					//Scalar
					if (arrayLength <= 1)
					{
						UInt16 tVal = (UInt16)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						UInt16[] tUIntArr = (UInt16[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tUIntArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region REAL
				case DataType.Types.REAL:
					//Scalar
					if (arrayLength <= 1)
					{
						float tVal = (float)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						float[] tFloatArr = (float[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tFloatArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				#region LREAL
				case DataType.Types.LREAL:
					//Scalar
					if (arrayLength <= 1)
					{
						double tVal = (double)objVal;
						Byte[] ByteArr = BitConverter.GetBytes(tVal);
						Buffer.BlockCopy(ByteArr, 0, destBuff, PlcOffset, PlcLen / 8);
					}
					//Array
					else
					{
						double[] tLrealArr = (double[])objVal;

						int SingleByteSize = PlcLen / (8 * arrayLength);
						int indArr = PlcOffset;

						for (int i = 0; i < arrayLength; i++)
						{
							Byte[] ByteArr = BitConverter.GetBytes(tLrealArr[i]);
							Buffer.BlockCopy(ByteArr, 0, destBuff, indArr, SingleByteSize);
							indArr = indArr + SingleByteSize;
						}
					}
					return true;
				#endregion

				default:
					return false;
			}
		}

		/// <summary>
		/// gets bytes of 2 bytes count of string length, string bytes, and by updated index marker after processing the string, if returns empty string, size is set to 2 because even if empty string, 2 bytes with 0 marks the empty string
		/// </summary>
		/// <param name="rest"></param>
		/// <param name="idx"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		/// <exception cref="System.IndexOutOfRangeException"></exception>
        public static string GetStringFromLpBytes(byte[] rest, int idx, out int size)
        {
           ushort strLen = BitConverter.ToUInt16(rest, idx);
            // An empty string still consumes the 2 zero bytes of its length prefix.
            if (strLen == 0)
            {
                size = 2;
                return string.Empty;
            }
            // strLen is in UTF-8 bytes, not characters. For example, the bytes for "ab" give
            // strLen 2, and size becomes 4.
            string result = Encoding.UTF8.GetString(rest, idx + 2, strLen);
            size = strLen + 2;
            return result;
        }

        public static byte[] GetLpStringBytes(string value)
        {
            // Null and empty both encode as two zero bytes. A reader gets back an empty string,
            // never null.
            if (string.IsNullOrEmpty(value))
                return new byte[2];

            byte[] strBytes = Encoding.UTF8.GetBytes(value);

            // The prefix is a ushort, so at most 65535 encoded bytes fit. Longer strings throw
            // rather than wrap.
            if (strBytes.Length > ushort.MaxValue)
            {
                throw new OverflowException("The string is " + strBytes.Length + " bytes long, but the maximum is " + ushort.MaxValue + " bytes.");
            }

            // The length is written in machine byte order, matching BitConverter.ToUInt16 in
            // GetStringFromLpBytes.
            byte[] sizeBytes = BitConverter.GetBytes((ushort)strBytes.Length);

            byte[] retval = new byte[strBytes.Length + 2];
            Buffer.BlockCopy(sizeBytes, 0, retval, 0, 2);
            Buffer.BlockCopy(strBytes, 0, retval, 2, strBytes.Length);

            return retval;
        }

    }


}
