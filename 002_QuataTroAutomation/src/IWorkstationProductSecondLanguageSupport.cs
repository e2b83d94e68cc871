namespace QuataTro.Automation
{
	/// <summary>
	/// Workstation product alternate language extensions.
	/// This defines the interface to get alternate language run time resources.
	/// </summary>
	public interface IWorkstationProductSecondLanguageSupport
	{
		/// <summary>
		/// formatParameters is params, so it may be omitted, and both texts always come back
		/// through out parameters.
		/// </summary>
		void GetRuntimeResourceText(string resourceName,
									out string primaryText,
									out string secondAryText,
									params object[] formatParameters);
	}
}
