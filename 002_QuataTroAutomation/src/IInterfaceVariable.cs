using System.Collections.Generic;

namespace QuataTro.Automation
{
    // The base interface for all variables that are added to the database
    public interface IInterfaceVariable
    {
        // A reference to the definition that this variable will be using.
        IInterfaceDef Definition { get; }

        // Sub-variables. Each element in this list is a reference to some variable
        // with a pure (recursive) definition.
        // The owner of a IInterfaceVariable is responsible for calculating
        // the position of each element's data within the slice of memory that
        // this IInterfaceVariable occupies.
        IList<IVariable> SubVariables { get; }
    }
}
