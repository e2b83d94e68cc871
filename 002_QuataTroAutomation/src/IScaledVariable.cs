/*
 * Variable with a settable multiplier and offset.
 */
namespace QuataTro.Automation
{
    public interface IScaledVariable : IVariable
    {
        double Multiplier { get; set; }
        double Offset { get; set; }
    }
}
