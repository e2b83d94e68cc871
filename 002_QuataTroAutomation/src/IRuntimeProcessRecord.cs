/*
 * Runtime record: a function key, a 16-bit interface number and Pcode file names.
 */
using System;

namespace QuataTro.Automation
{
	public interface IRuntimeProcessRecord
	{
		string FunctionKey { get; }
		Int16  InterfaceNumber { get; }
		System.Collections.Specialized.StringCollection PcodeFiles { get; }
	}
}
