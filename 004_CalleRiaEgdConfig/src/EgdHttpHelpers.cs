/*
 * Compares HTTP header values for the EGD client and server.
 */
using System.Collections.Specialized;
using System.Globalization;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Helper functions for Egd HTTP client/server.
	/// </summary>
	public static class EgdHttpHelpers
	{
		public static bool IsHeaderSetTo(NameValueCollection headers, string hdrName, string val)
		{
			// GetValues yields null for an absent header, which counts as not set.
			string[] hdrVals = headers.GetValues(hdrName);
			if (hdrVals == null) { return false; }
			for(int i = 0 ; i < hdrVals.Length ; ++i)
			{
				// Case-insensitive, invariant comparison: any one matching value among repeated
				// headers returns true.
				if (string.Compare(hdrVals[i], val, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return true;
			}
			return false;
		}
	}
}
