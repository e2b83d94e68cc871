namespace QuataTro.Automation
{
    // Provides access to a special purpose client list designed for a LiveComponentStatusUpdate Process
    public interface ILiveComponentStatusList
    {
        /// <summary>
        /// SampledData fires after Start and until Stop.
        /// </summary>
        void Start( int periodMs );
        void Stop();
        event UpdateLiveComponentStatus SampledData;
    }
}
