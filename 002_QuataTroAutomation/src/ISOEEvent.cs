/*
 * Event with an SOE index, number and text, plus producer name, channel and ID.
 */
namespace QuataTro.Automation
{
    public interface ISOEEvent : IEvent
    {
        uint SOEIndex { get; }

        uint SOENumber { get; }

        string SOEText { get; set; }

        string ProducerName { get; set; }

        ushort ProducerChannel { get; }
        
        uint ProducerID { get; }
    }
}
