/*
 * Holds what is known about one H1 device in a live list: tag, node address, identifiers, state,
 * manufacturer data and revisions, plus a table of block revisions keyed by a 16-bit value. Every
 * scalar property is a plain get/set with no checks, and the revision table is created once in the
 * constructor and exposed only by reference. FFLiveListTopology.Clone copies each of these
 * properties and each table entry into a new instance.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
public class FFLiveListH1Device
{
private string m_PDTag;
private uint m_Id;
private ushort m_Node;
private string m_DeviceID;
private SMKState m_H1state;
private string m_Manufacturer;
private byte m_Version;
private uint m_ManufacturerID;
private ushort m_DeviceType;
private byte m_DeviceRevision;
private byte m_DDRevision;
private Dictionary<UInt16, UInt16> m_FFBlockRevisions;

/// <summary>
/// FFLiveListH1Device constructor
/// </summary>
public FFLiveListH1Device()
{
    m_FFBlockRevisions = new Dictionary<UInt16,UInt16>();
}
    
/// <summary>
/// There is no setter, so the dictionary built in the constructor stays for the object's life;
/// callers add entries to it directly, and Dictionary.Add throws if a key is already present.
/// </summary>
public Dictionary<UInt16, UInt16> FFBlockRevisions
{
    get
    {
        return m_FFBlockRevisions;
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

public ushort Node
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

public SMKState H1state
{
    get
    {
        return m_H1state;
    }
    set
    {
        m_H1state = value;
    }
}


public byte DeviceRevision
{
    get
    {
        return m_DeviceRevision;
    }
    set
    {
        m_DeviceRevision = value;
    }
}

public byte DDRevision
{
    get
    {
        return m_DDRevision;
    }
    set
    {
        m_DDRevision = value;
    }
}

public uint ManufacturerID
{
    get
    {
        return m_ManufacturerID;
    }
    set
    {
        m_ManufacturerID = value;
    }
}

public ushort DeviceType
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

}
}
