/*
 * Collection of roles indexed by name that exposes all role names; roles are added by name, which
 * returns a role object, or as objects, and are removed either way.
 */
using System.Collections.Generic;
using System.Collections;

namespace QuataTro.Automation
{
    public interface ILogonSecurityRoleList : IEnumerable<ILogonSecurityRole>, ICollection
    {
        ILogonSecurityRole this[string name] { get; }
        string[] RoleNames { get; }
        ILogonSecurityRole Add(string name);
        void Add(ILogonSecurityRole role);
        void Remove(ILogonSecurityRole role);
        void Remove(string roleName);
    }
}
