using System.Windows.Forms;

namespace QuataTro.Automation
{
	/// <summary>
	/// Synchronous Rename Event Handler
	/// </summary>
	public delegate void RenameEventHandler( object sender , RenameEventArgs e );	
}
