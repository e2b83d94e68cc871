namespace QuataTro.Automation
{
    // Represents an IIOModuleMaster. An IIOModuleMaster stores information about the state of a module master
    // at 2 points in time, the time when sending the master packet and the time when receiving that 
    // packet back. This is needed to work around some quirks in the EGD library.
    public interface IIOModuleMaster
    {
        /// <summary>
        /// Master state of each of the R, S and T channels, with the outputs received on each.
        /// </summary>
        int ProducerID { get; }
        int RMaster { get; }
        int SMaster { get; }
        int TMaster { get; }
        int ROutputsReceived { get; }
        int SOutputsReceived { get; }
        int TOutputsReceived { get; }
    }
}
