/*
 * Converts byte arrays to and from hex text, each byte as two uppercase digits plus a space; {10,
 * 255} gives "0A FF ", and parsing drops the empty piece after the trailing space.
 */
using System;

namespace QuataTro.Util
{
	
	internal class HexCon
	{
		public static string ByteToString(System.Byte[] InBytes)
		{
			string RetVal = "";
			foreach  (byte Byte in InBytes)
			{
				RetVal += string.Format("{0:X2} ",Byte);
			}
			return RetVal;
		}
		public static System.Byte[] StringToByte(string InString)
		{
			string[] Substrs = InString.Split(" ".ToCharArray());
			System.Byte[] RetVal = new System.Byte[Substrs.Length-1];
			for (int i = 0 ; i < Substrs.Length -1; i++)
			{
				RetVal[i] = Convert.ToByte("0x"+Substrs[i], 16);
			}
			return RetVal;
		
		}
	}
}
