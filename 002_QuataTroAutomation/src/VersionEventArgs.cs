namespace QuataTro.Automation
{
	// The MinimumVersionBumped event args. Just a container for data they need.
	public class VersionEventArgs
	{
		public VersionEventArgs(IVersionedComponent comp, PropertyModifiableInfo info, string val, string ver)
		{
			Component = comp;
			PropertyInfo = info;
			Value = val;
			NewVersion = ver;
		}

		public IVersionedComponent Component {get; set;}
		public PropertyModifiableInfo PropertyInfo {get; set;}
		public string Value {get; set;}
		public bool Cancel {get; set;}
		public string NewVersion {get; set;}
	} // VersionEventArgs class

} // Namespace
