/*
 * COM dispatch interface; callers bind by the fixed Guid and DispIds, so changing either breaks
 * existing late-bound clients.
 */
using System.Runtime.InteropServices;

namespace QuataTro.Automation
{
	[ComVisible(true)]
	[Guid("BA124A50-7953-478c-A285-8DE0CD50385E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IActiveX
	{
		[DispId(1)]
		void Display();

		[DispId(2)]
		void ReDraw(int Width, int Height);
	}
}
