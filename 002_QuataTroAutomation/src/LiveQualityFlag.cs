/*
 * Bit flags for live value quality that combine with |; for example, Forced | Alarmed is 0x05.
 */
using System;
using System.Windows.Forms;

namespace QuataTro.Automation
{
	[Flags]
	public enum LiveQualityFlag : int
	{
		NoFlag	= 0,
		Forced = 0x01,
		UnHealthy = 0x02,
		Alarmed = 0x04,
		AlarmAck = 0x08,
        Simulated = 0x10
	}
}
