/*
 * A browsable, cloneable, comparable variable symbol that also exposes a byte offset.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAdlPoint : IVariable, IConfigurableSymbol, ISymbol, IComparable, ICloneable, IBrowseNamedVar, IBrowseFullNamedVar
	{
		int ByteOffset { get; }
	}
}
