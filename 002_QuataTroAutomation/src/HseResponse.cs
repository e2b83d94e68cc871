/*
 * Public fields carry one response: message number, numeric address and port, client id, byte
 * count and data.
 */
using System;

namespace QuataTro.Automation
{
public class HseResponse
{
public UInt32 m_MessageNumber;
public UInt32 m_IPAddr;
public UInt16 m_Port;
public UInt32 m_ClientId;
public UInt32 m_NumBytes;
public byte[] m_Data;

public HseResponse()
{
}

}
}
