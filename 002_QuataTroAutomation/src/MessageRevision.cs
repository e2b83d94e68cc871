/*
 * Holds a major and minor message revision as two 16-bit numbers, both settable after
 * construction.
 */
namespace QuataTro.Automation
{
public class MessageRevision
{
private ushort m_MsgMajorRev;
private ushort m_MsgMinorRev;

/// <summary>
/// Without arguments the revision starts at 1.0, that is major 1 and minor 0.
/// </summary>
public MessageRevision()
{
    m_MsgMajorRev = 1;
    m_MsgMinorRev = 0;
}

public MessageRevision(ushort major, ushort minor)
{
    m_MsgMajorRev = major;
    m_MsgMinorRev = minor;
}

public ushort MsgMajorRev
{
    get
    {
        return m_MsgMajorRev;
    }

    set
    {
        m_MsgMajorRev = value;
    }
}

public ushort MsgMinorRev
{
    get
    {
        return m_MsgMinorRev;
    }

    set
    {
        m_MsgMinorRev = value;
    }
}

}
}
