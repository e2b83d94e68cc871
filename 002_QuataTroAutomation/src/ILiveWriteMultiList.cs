/*
 * Writes a collection of server variables from a collection of new values, with error text
 * returned through an out parameter.
 */
using System.Collections.ObjectModel;

namespace QuataTro.Automation {
    public interface ILiveWriteMultiList {
        bool SetValues(Collection<ILiveServerVar> vars, Collection<object> newDataValues, out string errText);
    }
}
