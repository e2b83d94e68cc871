/*
 * Minimal contract for a component with a readable and writable name.
 */
namespace QuataTro.Automation
{
    public interface INamedComponent
    {
        string Name { get; set;}
    }
}
