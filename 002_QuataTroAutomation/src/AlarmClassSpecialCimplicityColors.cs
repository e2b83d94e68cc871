using System.Drawing;

namespace QuataTro.Automation
{
	/// <summary>
	/// Some colors we have to match CimX colors
	/// </summary>
	public class AlarmClassSpecialCimplicityColors
	{
		public AlarmClassSpecialCimplicityColors()
		{
		}

		public static Color Rose = Color.FromArgb(224, 176 , 160);
		public static Color Dark = Color.FromArgb(  32,   64, 64);

	}
}
