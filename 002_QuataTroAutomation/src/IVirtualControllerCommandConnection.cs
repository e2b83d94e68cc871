namespace QuataTro.Automation
{
	// mainly for the Controller configuration editor in its
	// virtual controller capacity.
	public interface IVirtualControllerCommandConnection
	{
		/// <summary>
		/// Takes no arguments, so the answer depends only on the implementing connection.
		/// </summary>
		bool IsVirtualController( );
	}
}
