namespace QuataTro.Automation
{
	/// <summary>
	/// Defines data of an abstract 'thing'.
	/// </summary>
	public interface IThing
	{
		/// <summary>
        /// The name of this thing.
		/// </summary>
		string Name
		{
			// The name of this thing.
			get; set;
		}

		/// <summary>
        /// The value of this thing.
		/// </summary>
		object Value
		{
			// The value of this thing; the type is not fixed.
			get; set;
		}
	}
}
