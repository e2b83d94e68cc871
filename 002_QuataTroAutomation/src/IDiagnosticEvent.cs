/*
 * Extends IEvent with a diagnostic message number, main and alternate text, four float parameters,
 * and the producer's name, channel and ID.
 */
namespace QuataTro.Automation
{
    public interface IDiagnosticEvent : IEvent
    {
        uint MessageNumber { get; }
        string DiagnosticText { get; }
        string DiagnosticAltText { get; }
        float Parameter1 { get; }
        float Parameter2 { get; }
        float Parameter3 { get; }
        float Parameter4 { get; }
        string ProducerName { get; }
        ushort ProducerChannel { get; }
        uint ProducerID { get; }
    }
}
