/*
 * Event data for a rename: the object renamed and its old and new names, fixed at construction and
 * read-only through the properties; the fields are protected, so subclasses can assign them.
 */
using System;

namespace QuataTro.Automation
{
public class RenameEventArgs : EventArgs
{
protected object m_Target;
protected string m_OldName;
protected string m_NewName;

public RenameEventArgs(object target, string oldName, string newName)
{
    m_Target = target;
    m_OldName = oldName;
    m_NewName = newName;
}

public object Target
{
    get
    {
        return m_Target;
    }
}

public string OldName
{
    get
    {
        return m_OldName;
    }
}

public string NewName
{
    get
    {
        return m_NewName;
    }
}

}
}
