/*
 * Pairs a message number with a client id as two public fields.
 */
namespace QuataTro.Automation
{
public class HseMsgWaiting
{
public uint m_MessageNumber;   
public uint m_ClientId;   

public HseMsgWaiting()
{
}

}
}
