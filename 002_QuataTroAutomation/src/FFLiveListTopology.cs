/*
 * Holds a live-list view of a network as a three-level tree: HSE devices, each with a list of H1
 * links, each with a list of H1 devices. Clone walks that tree depth first and builds new objects,
 * new lists and new revision dictionaries at every level, copying each property value across.
 * Changes to the copy's lists or dictionaries therefore do not reach the original.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
public class FFLiveListTopology : ICloneable
{
private List<HSEDevice> m_HSEDeviceList;

public FFLiveListTopology()
{
	m_HSEDeviceList = new List<HSEDevice>();
}

public List<HSEDevice> HSEDeviceList
{
	get
	{
		return m_HSEDeviceList;
	}
	// The setter discards its value, so assigning a new list has no effect and callers change the
	// existing list in place.
	set
	{
	}
}

public object Clone()
{
	FFLiveListTopology retVal = new FFLiveListTopology();
	HSEDevice HSEDevError2;
	H1Link Link;
	FFLiveListH1Device H1DevError2;

	//Clone Root
	foreach (HSEDevice HSEDev in this.m_HSEDeviceList)
	{
		HSEDevError2 = new HSEDevice();
		HSEDevError2.PDTag = HSEDev.PDTag;
		HSEDevError2.Id = HSEDev.Id;
		HSEDevError2.IPAddress = HSEDev.IPAddress;
		HSEDevError2.DeviceID = HSEDev.DeviceID;
		HSEDevError2.DeviceType = HSEDev.DeviceType;
		HSEDevError2.RedundantDeviceType = HSEDev.RedundantDeviceType;
		HSEDevError2.DeviceRedundancyRole = HSEDev.DeviceRedundancyRole;
		HSEDevError2.DeviceIndex = HSEDev.DeviceIndex;
		HSEDevError2.TimeSynchronized = HSEDev.TimeSynchronized;
		HSEDevError2.HSERepeatTime = HSEDev.HSERepeatTime;
		HSEDevError2.NumberOfLinks = HSEDev.NumberOfLinks;
		HSEDevError2.HSEstate = HSEDev.HSEstate;
		HSEDevError2.Manufacturer = HSEDev.Manufacturer;
        HSEDevError2.ATTN = HSEDev.ATTN;
   	    HSEDevError2.L3Diag = HSEDev.L3Diag;
		// The copy joins the result before its links are filled in; this works because the links
		// are added to the same LinkList object the result now holds.
		retVal.HSEDeviceList.Add(HSEDevError2);

		//Clone Links
		foreach (H1Link InterplantH1Device in HSEDev.LinkList)
		{
			Link = new H1Link();
			Link.Id = InterplantH1Device.Id;
			Link.LinkID = InterplantH1Device.LinkID;
			Link.Node = InterplantH1Device.Node;
			Link.PortNumber = InterplantH1Device.PortNumber;
			Link.Version = InterplantH1Device.Version;
			// Same order as above: the link is attached first and its devices are added to it
			// afterwards.
			HSEDevError2.LinkList.Add(Link);

			//Clone H1 devices
			foreach (FFLiveListH1Device H1Dev in InterplantH1Device.DeviceList)
			{
				H1DevError2 = new FFLiveListH1Device();
				H1DevError2.PDTag = H1Dev.PDTag;
				H1DevError2.Id = H1Dev.Id;
				H1DevError2.Node = H1Dev.Node;
				H1DevError2.DeviceID = H1Dev.DeviceID;
				H1DevError2.H1state = H1Dev.H1state;
				H1DevError2.Manufacturer = H1Dev.Manufacturer;
				H1DevError2.Version = H1Dev.Version;

                H1DevError2.ManufacturerID = H1Dev.ManufacturerID;
                H1DevError2.DeviceType = H1Dev.DeviceType;
                H1DevError2.DDRevision = H1Dev.DDRevision;
                H1DevError2.DeviceRevision = H1Dev.DeviceRevision;

                // Entries are copied one by one so the copy gets its own table; source keys are
                // unique, so Add cannot meet a duplicate in the copy's new, empty dictionary.
                foreach (KeyValuePair<UInt16, UInt16> k in H1Dev.FFBlockRevisions)
                {
                    H1DevError2.FFBlockRevisions.Add(k.Key, k.Value);
                }
                
                Link.DeviceList.Add(H1DevError2);
			}
		}
	}
	return retVal;
}

}
}
