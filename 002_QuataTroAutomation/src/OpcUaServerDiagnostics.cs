/*
 * Describes diagnostic commands and live-diagnostic entries by name, description and related data,
 * with a byte-order choice and a bit set recording which command data changed.
 */
using System;

using QuataTro.Automation;

namespace QuataTro.Automation
{
	#region Diagnostic Commands

	#region IAdvancedDiagnosticCommand

	public interface ILiveDiagnosticJitEntry
	{
		string Name { get; }
		int JitOffset { get; }
		string Units { get; }
	}

	public interface ILiveDiagnosticServicesEntry
	{
		string Name { get; }
		string Description { get; }
	}

	public enum LiveDiagnosticServicesWriteByteOrder
	{
		MSByteFirst,
		LSByteFirst
	}

	public interface IAdvancedDiagnosticCommand
	{
		string Command { get; }

		string Name { get; }
		string Description { get; }
		string Hierarchy { get; }
		bool NeedsParameters { get; }
	}
	#endregion

	#endregion
	#region IDiagnosticModuleData

	// This is the BitSet that defines what data has been modified 
	// by this object.
	[Flags]
		public enum ServicesCommandModified
	{
		None = 0x00,
		Attributes = 0x01,
		ActiveReply = 0x02,
		/// <summary>
		/// All is 0x01 | 0x02 = 0x03, so it tests true against either single change bit.
		/// </summary>
		All = Attributes | ActiveReply
	}
	#endregion
}
