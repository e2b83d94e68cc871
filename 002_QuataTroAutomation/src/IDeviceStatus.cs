namespace QuataTro.Automation
{
    // Interface to indicate status of a Device
    public interface IDeviceStatus
	{
		// Properties
		string DeviceName {get;}
		/// <summary>
		/// Device-wide flags; use GetNetworkErrorStatus and GetNetworkWarningStatus with a name
		/// from NetworkNames for a single network.
		/// </summary>
		bool NetworkError {get;}
		bool NetworkWarning {get;}

        //Methods
        bool GetNetworkErrorStatus( string networkName );
        bool GetNetworkWarningStatus( string networkName );
        string[] NetworkNames {get;}
	}
}
