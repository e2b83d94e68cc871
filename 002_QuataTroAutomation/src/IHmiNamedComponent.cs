namespace QuataTro.Automation
{
    /// <summary>
    /// A named component shown by the HMI.
    /// </summary>
    public interface IHmiNamedComponent : INamedComponent
    {
    }
}
