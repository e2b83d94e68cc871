using System;
using System.Collections;

namespace QuataTro.Automation
{
    // Represents a created list of ILiveClientVars. It mirrors the functionality of the IO-NET UdpLiveList.
    public interface ILiveClientList : IDisposable, IEnumerable
    {
        // Properties
        int Count { get; }
        /// <summary>
        /// The connection that owns this list.
        /// </summary>
        ILiveConnection LiveCon { get; }

        // This method returns a reference to the live client variable (Var) found in this conenction
        // at the given index.
        ILiveClientVar this[int index] { get; }

        // Periodic rate that this list is currently configured for.
        int PeriodMs { get; }

        // ILiveClientVars are added to the UdpLiveClientList as UdpLiveClientVars.
        // Returns the added BSLiveClientVar if found, or null.
        ILiveClientVar Add(object var);

        /// <summary>
        /// Adds one element of an array variable.
        /// </summary>
        ILiveClientVar AddArrayElement(object var, int index);

        // Remove a variable from the list.
        void Remove(object var);

        /// <summary>
        /// Looks up a variable added to the list.
        /// </summary>
        bool Contains(object var);
        int IndexOf(object var);

        /// <summary>
        /// True while the list is sampling.
        /// </summary>
        bool IsLive { get; }

        event UpdatedListEvent SampledData;
        /// <summary>
        /// Returns a snapshot of the values.
        /// </summary>
        ILiveValueSample[] GetCurrentValues();
        object ClientHandle { get; set; }
        // Creates a stream reader that stores samples from the UdpLiveClientList.
        // The first time that a UdpLiveClientStreamReader is created, it is the same as a snap shot.
     	// From then on, each call to UdpLiveClientList::GetCurrentValues will give samples until the the
		// UdpLiveClientStreamReader has the number of samples specified by count.  Then the ILiveValueSample
		// object for incoming samples will be pulled off the queue for read which was placed there via the 
		// ILiveClientStream::ReturnUsedSamples(ILiveValueSample[] usedSamples).
		ILiveClientStream CreateStreamReader(Int64 maxSamples);
		/// <summary>
		/// Call Start before expecting SampledData events, and Stop to end them.
		/// </summary>
		void DestroyStreamReader();

		void Start(int periodMs);
		void Stop();

		/// <summary>
		/// Returns false when the trace switch is not accepted.
		/// </summary>
		bool SetTraceSwitch(object newTraceSwitch);
    }
}
