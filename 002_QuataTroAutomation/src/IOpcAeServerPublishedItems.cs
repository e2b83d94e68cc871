/*
 * Per-device settings for an OPC AE server. Each setting names a device and carries one flag per
 * category: alarms, events, holds, Soes and diagnostics. It can be compared with another setting.
 * The list interface stores these settings and offers lookup and containment by device name, index
 * search, and ICollection-style count, copy and synchronization members.
 */
namespace QuataTro.Automation
{
    public interface IOpcAeServerPublishedDeviceBaseSetting
	{
		string Device
		{
			get;set;
		}

		bool Alarms
		{
			get;set;
		}
		bool Events
		{
			get;set;
		}
		bool Holds
		{
			get;set;
		}

		bool Soes
		{
			get;set;
        }

        bool Diagnostics
        {
            get; set;
        }

        bool Compare(IOpcAeServerPublishedDeviceBaseSetting setting);
    }

	public interface IOpcAeServerPublishedDeviceSettingsBaseList
	{
		void Add(IOpcAeServerPublishedDeviceBaseSetting setting);
		void Remove(IOpcAeServerPublishedDeviceBaseSetting setting);
        IOpcAeServerPublishedDeviceBaseSetting Find(string devicename);
		int IndexOf(IOpcAeServerPublishedDeviceBaseSetting setting);
		bool Contains(string devicename);
        bool IsSynchronized { get; }
		int Count { get; }
		void CopyTo(System.Array array, int index);
		object SyncRoot { get; }
    }

}
