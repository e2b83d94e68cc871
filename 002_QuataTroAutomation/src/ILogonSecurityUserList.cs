/*
 * Collection of users indexed by name; users are added by name, which returns a user object, or as
 * objects, and are removed either way.
 */
using System.Collections.Generic;
using System.Collections;

namespace QuataTro.Automation
{
    public interface ILogonSecurityUserList : IEnumerable<ILogonSecurityUser>, ICollection
    {
        ILogonSecurityUser this[string name] { get; }
        ILogonSecurityUser Add(string userName);
        void Add(ILogonSecurityUser user);
        void Remove(ILogonSecurityUser user);
        void Remove(string userName);

    }
}
