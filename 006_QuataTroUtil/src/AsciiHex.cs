/*
 * Converts between raw bytes or 16-bit words and hexadecimal text, two characters per byte. An
 * AsciiHex instance holds both forms at once: setting either property recomputes the other through
 * the static converters, so the pair stays in step.
 */
using System;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.Util
{
    public class AsciiHex
    {
        private byte[] m_Hex;
        private string m_Ascii;

        public AsciiHex(byte[] hex)
        {
            Hex = hex;
        }

        public AsciiHex(string ascii)
        {
            Ascii = ascii;
        }

		/// <summary>
		/// Each two-character slice is parsed as one byte, so "0A1f" gives {0x0A, 0x1F}; null,
		/// empty, odd-length or non-hex text all raise the same GEException.
		/// </summary>
		public static byte[] ToHex(string ascii) {
			if(ascii == null || ascii.Length == 0) {
				throw new GEException(BelroBex.InvalidHexAsciiString);
			}
			int nBytes = ascii.Length;
			if((nBytes % 2) != 0) {
				throw new GEException(BelroBex.InvalidHexAsciiString);
			}
			nBytes /= 2;
			byte[] ret = new byte[nBytes];
			
			try {
				for(int i = 0; i < nBytes; i++) {
					ret[i] = byte.Parse(ascii.Substring(i*2,2), 			
						System.Globalization.NumberStyles.HexNumber);
				}
			} catch(Exception) {
				throw new GEException(BelroBex.InvalidHexAsciiString);
			}
			return ret;
		}

		/// <summary>
		/// Words are built low byte first: "3412" parses to {0x34, 0x12} and becomes 0x1234, so the
		/// text length must be a multiple of four.
		/// </summary>
		public static ushort[] ToHex16(string ascii) {
			byte[] hx = ToHex(ascii);
			if(hx.Length%2 != 0) {
				throw new GEException(BelroBex.InvalidHexAsciiString);
			}
			int ret16len = hx.Length/2;
			ushort[] ret16 = new ushort[ret16len];
			int j = 0, k = 0;
			while(j < ret16len) {
					ret16[j] = (ushort)(hx[k++] + (hx[k++] << 8));
					j++;
			}

			return ret16;
		}

		public static string ToAscii(byte[] hex) {
			return ToAscii(hex,0,hex.Length);
		}

		/// <summary>
		/// BitConverter gives "0A-1F"; dropping the dashes leaves "0A1F", in upper case.
		/// </summary>
		public static string ToAscii(byte[] hex, int offset, int length) {
			//Get hex string
			string hexstring = BitConverter.ToString( hex, offset, length );

			//Remove dashes from string
			hexstring = hexstring.Replace("-","");

			return hexstring;
		}

		public static string ToAscii(ushort[] hex) {
			return ToAscii(hex,0,hex.Length);
		}

		/// <summary>
		/// The end is clipped to the array, so an over-long length is shortened rather than
		/// rejected, and an empty range returns "".
		/// </summary>
		public static string ToAscii(ushort[] hex, int offset, int length) {

			// Set the start and end point
			int start = offset;
			int end   = Math.Min( hex.Length , (offset+length) );

			// Now actualize the length
			length = (end-start);

			// Validate length
			if( length < 1 ) return "";

			// Allocate byte buffer
			byte[] buffer = new byte[length * 2];

			// Iterate
			for( int sidx=start, bidx=0; sidx<end; sidx++,bidx+=2 )
			{
				// Demux
				buffer[bidx+0] = (byte)((hex[sidx] & 0x00ff)>>0);
				// Low byte is written first, so {0x1234} becomes "3412", the reverse of ToHex16.
				buffer[bidx+1] = (byte)((hex[sidx] & 0xff00)>>8);
			}

			// Convert to ascii
			return ToAscii(buffer);
		}

		public byte[] Hex
        {
            get { return m_Hex; }
            set
            {
                m_Hex = value;
                m_Ascii = ToAscii(value);
            }
        }

        public string Ascii
        {
            get { return m_Ascii; }
            set
            {
                // If ToHex throws, Ascii keeps the new text while Hex is left null, because m_Hex
                // is cleared before the parse.
                m_Ascii = value;
				m_Hex = null;
				m_Hex = ToHex(value);
            }
        }

    }
}
