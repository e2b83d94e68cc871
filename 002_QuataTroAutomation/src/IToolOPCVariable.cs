/*
 * Adds to IVariable a name check that returns void, so a rejected name cannot come back as a
 * return value.
 */
namespace QuataTro.Automation
{
    public interface IToolOPCVariable : IVariable
    {
        void ValidateName(string name);
    }
}
