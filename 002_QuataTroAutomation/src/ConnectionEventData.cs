/*
 * Carries the details of one connection event: whether a connection came up or went down, fixed by
 * the constructor, plus a connection name, an exception and a separate SSL fallback exception that
 * callers set afterwards, each left null until set.
 */
using System;

namespace QuataTro.Automation
{
public class ConnectionEventData
{
private ConnectionEventType m_EventType;
private string m_ConnectionName;
/// <summary>
/// Unlike the other fields this one is protected, so subclasses can assign it without the setter.
/// </summary>
protected Exception m_Exception;
private Exception m_SslFallbackException;

public enum ConnectionEventType
{
	Connected,
	Disconnected
}

public ConnectionEventData(ConnectionEventType eventType)
{
    m_EventType = eventType;
}

public ConnectionEventType EventType
{
    get
    {
        return m_EventType;
    }
}

public string ConnectionName
{
    get
    {
        return m_ConnectionName;
    }

    set
    {
        m_ConnectionName = value;
    }
}

public Exception Exception
{
    get
    {
        return m_Exception;
    }

    set
    {
        m_Exception = value;
    }
}

public Exception SslFallbackException
{
    get
    {
        return m_SslFallbackException;
    }

    set
    {
        m_SslFallbackException = value;
    }
}

}
}
