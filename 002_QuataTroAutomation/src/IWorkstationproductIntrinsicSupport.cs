/*
 * Hands out the IWorkstationProductSecondLanguageSupport object, whose GetRuntimeResourceText
 * returns both a primary and a second text.
 */
namespace QuataTro.Automation
{
	public interface IWorkstationproductIntrinsicSupport
	{
		IWorkstationProductSecondLanguageSupport WorkstationIntrinsicSecondLanguageSupport { get; }
	}
}
