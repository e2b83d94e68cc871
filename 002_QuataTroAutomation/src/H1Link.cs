/*
 * Describes one H1 link under an HSE device: its identifiers, node, port number and version, and
 * the list of H1 devices found on it.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
public class H1Link
{
private uint m_Id;
private UInt16 m_LinkID;
private byte m_Node;
private UInt16 m_PortNumber;
private byte m_Version;
private List<FFLiveListH1Device> m_DeviceList;

public H1Link()
{
	m_DeviceList = new List<FFLiveListH1Device>();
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

public UInt16 LinkID
{
	get
	{
		return m_LinkID;
	}
	set
	{
		m_LinkID = value;
	}
}

public byte Version
{
    get
    {
        return m_Version;
    }
    set
    {
        m_Version = value;
    }
}

public byte Node
{
	get
	{
		return m_Node;
	}
	set
	{
		m_Node = value;
	}
}

public UInt16 PortNumber
{
	get
	{
		return m_PortNumber;
	}
	set
	{
		m_PortNumber = value;
	}
}

public List<FFLiveListH1Device> DeviceList
{
	get
	{
		return m_DeviceList;
	}
	// Assignments are ignored, so the list made in the constructor is the only one and callers add
	// devices to it.
	set
	{
	}
}

}
}
