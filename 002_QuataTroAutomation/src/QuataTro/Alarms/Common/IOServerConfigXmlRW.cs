/*
 * I/O card type codes plus an interface that reads and writes a device's common and chain data as
 * untyped ArrayLists.
 */
using System.Collections;

using QuataTro.Automation;

namespace QuataTro.Alarms.Common
{
	/// <summary>
	/// Obsolete names run from 0x81 to 0xBA, all with the 0x80 bit set, while current names stay at
	/// 45 or below, so the two groups never share a value.
	/// </summary>
	public enum IOCardTypes : byte
	{
		NotApplicable = 0,

		//mk6 and new names
		VAMC = 2,
		VSVO = 3,
		VTCC = 4,
		VRTD = 8,
		VCCC = 9,
		VARC = 12,
		VALR = 13,
		VRLY = 15,
		VPWM = 16,
		VGDD = 20,
		VGDA = 21,
		VDIO = 24,
		VCOM = 26,
		VRC6 = 28,
		VCVO = 29,
		VCAC = 31,
		VOCC = 32,
		VRRD = 33,
		VPNA = 34,
		VFFR = 35,
		VPSB = 36,
		VPTA = 37,
		VCTB = 38,
		VSFX = 40,
		VPST = 41,
		VSSC = 45,

		//mk6 obsolete names
		MAC = 0x81,
		OPI = 0x82,
		OPT = 0x83,
		RTD = 0x88,
		CCC = 0x89,
		ARC = 0x8C,
		ALR = 0x8D,
		RLY = 0x8F,
		PWM = 0x90,
		GDD = 0x94,
		GDA = 0x95,
		DIO = 0x98,
		COM = 0x9A,
		OPI_VPROT = 0x9C,
		SVO = 0x9D,
		OPT_VMAC6 = 0x9E,
		ACC = 0x9F,
		OCC = 0xA0,
		UOPI = 0xA4,
		FVPS = 0xA5,
		VPYA = 0xA6,
		CTB = 0xA7,
		FX = 0xA8,
		GSIF = 0xB1,
		OPI_VMAC6S = 0xB2,
		OPT_VPROT = 0xB3,
		RTD_VMAC6S = 0xB4,
		VPRO = 0xB9,
		CSC = 0xBA
	}

	public interface IIOServerConfigXmlRW
	{
		/// <summary>
		/// One overload fills a list the caller passes in; the other returns a new one.
		/// </summary>
		void ReadCommonNew(string deviceID, int rack, int slot, 
			ArrayList commonList);
		ArrayList ReadCommonNew(string deviceID);

		ArrayList ReadChainNew(string deviceID);
		void WriteChain(ArrayList chainList);
	}
}
