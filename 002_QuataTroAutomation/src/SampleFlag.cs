/*
 * Byte-backed bit flags for a sample; for example, NotLive | FirstData is 0x05.
 */
using System;
using System.Windows.Forms;

namespace QuataTro.Automation
{
	[Flags]
    public enum SampleFlag : byte
	{
		NoFlag				= 0,
		NotLive				= 0x01,
		Unbound				= 0x02,
        FirstData			= 0x04,
        FoundationFieldbus  = 0x08
	}
}
