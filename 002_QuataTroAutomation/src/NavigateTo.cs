/*
 * Delegate with the same Locator-and-level signature as IVectorableUI.NavigateTo, returning bool.
 */
using System.Windows.Forms;

namespace QuataTro.Automation
{
	public delegate bool NavigateTo( Locator loc , int level );	
}
