/*
 * Describes one HSE device in a live list: tag, IP address as text, identifiers, type and
 * redundancy data, index, time sync flag, repeat time, link count, state, manufacturer and two
 * status flags, plus the H1 links under it. Every property except LinkList is a plain get/set with
 * no checks.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
public class HSEDevice
{
private string m_PDTag;
private uint m_Id;
private string m_IPAddress;
private string m_DeviceID;
private string m_DeviceType;
private string m_RedundantDeviceType;
private string m_DeviceRedundancyRole;
private UInt16 m_DeviceIndex;
private bool m_TimeSynchronized;
private uint m_HSERepeatTime;
/// <summary>
/// Stored on its own and not derived from LinkList.Count, so the two can differ unless the code
/// filling the object keeps them equal.
/// </summary>
private uint m_NumberOfLinks;
private SMKState m_State;
private string m_Manufacturer;
private bool m_ATTN;
private bool m_L3Diag;
private List<H1Link> m_LinkList;

public HSEDevice()
{
	m_LinkList = new List<H1Link>();
}

public string PDTag
{
	get
	{
		return m_PDTag;
	}
	set
	{
		m_PDTag = value;
	}
}

public uint Id
{
	get
	{
		return m_Id;
	}
	set
	{
		m_Id = value;
	}
}

public string IPAddress
{
	get
	{
		return m_IPAddress;
	}
	set
	{
		m_IPAddress = value;
	}
}

public string DeviceID
{
	get
	{
		return m_DeviceID;
	}
	set
	{
		m_DeviceID = value;
	}
}

public string DeviceType
{
	get
	{
		return m_DeviceType;
	}
	set
	{
		m_DeviceType = value;
	}
}


public string RedundantDeviceType
{
	get
	{
		return m_RedundantDeviceType;
	}
	set
	{
		m_RedundantDeviceType = value;
	}
}


public string DeviceRedundancyRole
{
	get
	{
		return m_DeviceRedundancyRole;
	}
	set
	{
		m_DeviceRedundancyRole = value;
	}
}

public UInt16 DeviceIndex
{
	get
	{
		return m_DeviceIndex;
	}
	set
	{
		m_DeviceIndex = value;
	}
}

public bool TimeSynchronized
{
	get
	{
		return m_TimeSynchronized;
	}
	set
	{
		m_TimeSynchronized = value;
	}
}

public uint HSERepeatTime
{
	get
	{
		return m_HSERepeatTime;
	}
	set
	{
		m_HSERepeatTime = value;
	}
}

public uint NumberOfLinks
{
	get
	{
		return m_NumberOfLinks;
	}
	set
	{
		m_NumberOfLinks = value;
	}
}

public string Manufacturer
{
	get
	{
		return m_Manufacturer;
	}
	set
	{
		m_Manufacturer = value;
	}
}

public SMKState HSEstate
{
	get
	{
		return m_State;
	}
	set
	{
		m_State = value;
	}
}

public bool L3Diag
{
	get
	{
		return m_L3Diag;
	}
	set
	{
		m_L3Diag = value;
	}
}

public bool ATTN
{
	get
	{
		return m_ATTN;
	}
	set
	{
		m_ATTN = value;
	}
}

public List<H1Link> LinkList
{
	get
	{
		return m_LinkList;
	}
	// The setter drops its value, so LinkList always returns the list created in the constructor.
	set
	{
	}
}

}
}
