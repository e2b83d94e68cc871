/*
 * AccessRight values are single bits that combine, e.g. ViewDesign | ModifyDesign = 0x06, while
 * Access holds one exclusive mode.
 */
using System.Runtime.InteropServices;  // ComVisibleAttribute, ClassInterfaceAttribute

namespace QuataTro.Automation
{
	#region IComDevice
    public enum AccessRight
    {
        None = 0x00000000,
        ModifyData = 0x00000001,
        ViewDesign = 0x00000002,
        ModifyDesign = 0x00000004,
        ModifyFactorySettings = 0x00000008,
        ModifyLiveData = 0x00000010
    }

	public enum Access
	{
		ReadOnly = 0,
		ReadWrite = 1,
		WriteOnly = 2
	}
	#endregion

}
