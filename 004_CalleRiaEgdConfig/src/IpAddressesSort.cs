namespace CalleRia.EgdConfig
{
	using System;
	using System.Collections;
	using System.Xml.Schema;
	
	/// <summary>
	/// Orders addresses by host name, then by address text, ignoring case, because the two strings
	/// are joined before comparing.
	/// </summary>
	public class IpAddressesSort : IComparer
	{
		int IComparer.Compare( Object x, Object y )
		{
			IEgdIPAddress ipx = (IEgdIPAddress) x;
			IEgdIPAddress ipy = (IEgdIPAddress) y;
			return String.Compare( ipx.HostName + ipx.Address, ipy.HostName + ipy.Address, true);

		}
	}
}
