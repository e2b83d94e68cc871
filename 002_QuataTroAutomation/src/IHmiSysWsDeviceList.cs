/*
 * Workstation device list with lookup, adding by name or by instance, removal by name, a
 * membership test and enumeration. Adding an instance returns a bool.
 */
using System.Collections;

namespace QuataTro.Automation
{
    public interface IHmiSysWsDeviceList
    {
        IHmiSysWsDevice Find(string name);
        IHmiSysWsDevice Add(string name);
        bool Add(IHmiSysWsDevice dev);
        void Remove(string name);
        bool Contains(string name);
        ICollection Devices { get; }
        System.Collections.IEnumerator GetEnumerator();
    }
}
