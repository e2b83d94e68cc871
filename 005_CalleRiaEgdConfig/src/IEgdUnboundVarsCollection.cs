/*
 * Consumed variables of one required producer that are not bound to an exchange; AddVarCopy adds a
 * copy of an existing variable.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;
    using System.Collections.Generic;

    using QuataTro.Automation;

    public interface IEgdUnboundVarsCollection
    {
        IEnumerator GetEnumerator();

        IEgdRequiredProducer Producer { get; }

        IEgdConsumedVar AddVar(string varName);

        IEgdConsumedVar AddVarCopy(IEgdConsumedVar var);

        void RemoveVar(IEgdConsumedVar var);

        IEgdConsumedVar FindVar(string varName);

        IEgdConsumedVar[] Vars { get; }

        void SortVariables();
    }
}
