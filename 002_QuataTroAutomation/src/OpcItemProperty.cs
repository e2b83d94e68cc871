/*
 * Mirrors a native OPC item property record for interop. LayoutKind.Sequential keeps the fields in
 * declared order, and LPWStr strings marshal as UTF-16 pointers, so reordering or retyping a field
 * breaks the layout.
 */
using System.Runtime.InteropServices;

namespace QuataTro.Automation
{
	/// <summary>
	/// Class to wrap Opc Item Properties
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct OpcItemProperty 
	{
		public short vtDataType;
		
		public short wReserved;
		
		[MarshalAs(UnmanagedType.U4)]
		public OpcItemPropertyIds PropertyId;
		
		[MarshalAs(UnmanagedType.LPWStr)]
		public string PropertyName;
		
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szDescription;
		
		/// <summary>
		/// UnmanagedType.Struct on an object field marshals the field as a COM VARIANT.
		/// </summary>
		[MarshalAs(UnmanagedType.Struct)]
		public object PropertyValue;
		/// HRESULT
		
		[MarshalAs(UnmanagedType.U4)]
		public int hrErrorID;
		
		public int dwReserved;
	}
}
