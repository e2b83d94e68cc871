namespace QuataTro.Automation
{
    /// <summary>
    /// Names an interface definition.
    /// </summary>
    public interface IInterfaceDef
    {
        // Interface def name.
        string Name { get; }
    }
}
