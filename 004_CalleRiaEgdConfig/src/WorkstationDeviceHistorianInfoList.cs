using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
	/// <summary>
	/// Basically, a Dictionary of IWorkstationDeviceHistorianInfo, 
	/// keyed by the IWorkstationDeviceHistorianInfo.Name.
	/// </summary>
	public class WorkstationDeviceHistorianInfoList : IWorkstationDeviceHistorianInfoList, IEnumerable<IWorkstationDeviceHistorianInfo>, IEnumerable, IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "WorkstationDeviceHistorianInfos";
		public const string XmlFileName = "WorkstationHistorianInfos.Xml";
		IDictionary<string, IWorkstationDeviceHistorianInfo> m_WorkstationHistorianDevices;
		public WorkstationDeviceHistorianInfoList()
		
		{
			
			// Names match case-insensitively and culture-invariantly, so "Ctrl1" and "CTRL1" are
			// the same entry.
			m_WorkstationHistorianDevices = new Dictionary<string, IWorkstationDeviceHistorianInfo>(StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true));
		}
		public bool AddWorkstationInfo(IWorkstationDeviceHistorianInfo wkstnInfo)
		{
			if(m_WorkstationHistorianDevices.ContainsKey(wkstnInfo.Name))
			{
				// The cast assumes every stored entry is the concrete
				// WorkstationDeviceHistorianInfo. Another implementation added through the
				// interface would throw here and in the loops below.
				WorkstationDeviceHistorianInfo existingWkstnInfo = 
					(WorkstationDeviceHistorianInfo)m_WorkstationHistorianDevices[wkstnInfo.Name];
// Compare the existing object to the new one
				bool identicalInfo = existingWkstnInfo.Equals(wkstnInfo);
// assign the new one into our list (it may replace an equivalent object)
				m_WorkstationHistorianDevices[wkstnInfo.Name] = wkstnInfo;
				// Returns true only when the stored content actually changed, so replacing an
				// entry with an equal one reports no change.
				return ! identicalInfo;
			}
			m_WorkstationHistorianDevices.Add(wkstnInfo.Name, wkstnInfo);
			return true;
		}
		public bool RemoveWorkstationInfo(string name)
		{
			if(m_WorkstationHistorianDevices.ContainsKey(name))
			{
				m_WorkstationHistorianDevices.Remove(name);
				return true;
			}
			return false;
		}
		public IWorkstationDeviceHistorianInfo[] GetHistoriansForVariable(string varNameOrDeviceName)
		{
/*
No more worrying about case sensitivity from here on...

Return array of IWorkstationDeviceHistorianInfo:
If varNameOrDeviceName has a '.', only the part before
the '.' is used as the device name.
For example, you'd pass
            GetHistoriansForVariable("Controller1.Lgx2Ps2Home");
Which would return all DeviceHistorians named "Controller1"
or containing a CareaboutDevice with Name "Controller1".
We don't care about matching after the '.', because
we are just trying to determine which historians care
about the controller on which the variable resides.
Besides, the variable name after the "." could be
"fbd1.out", and that's different than the Device name.
For that reason, we cannot check for match on the entire name.
Passing an argument without a '.' means the whole
argument is taken as the device name.
*/
			SortedList<string, WorkstationDeviceHistorianInfo> histsForItem = new SortedList<string, WorkstationDeviceHistorianInfo>(StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true));
			// parameter may be just a DeviceName, or the name of a Variable on a Device.
			// we don't really care for our purpose here, though, since all we
			// really need to know is the Device, based on the parameter.
			string parmDeviceName;
			int iDevicePartEnd = varNameOrDeviceName.IndexOf('.');
			// Only a '.' past the first character splits the name. A leading '.' or no '.' leaves
			// the whole argument as the device name, and a null argument throws here.
			if(  iDevicePartEnd > 0)
			{
				parmDeviceName = varNameOrDeviceName.Substring(0, iDevicePartEnd);
			}
			else
			{ // no "." separator, so parameter is just a DeviceName
				parmDeviceName = varNameOrDeviceName;
			}
			foreach(WorkstationDeviceHistorianInfo item in m_WorkstationHistorianDevices.Values)
			{
				if(item.Name.Equals(parmDeviceName, StringComparison.InvariantCultureIgnoreCase))
				{
					// The DeviceName is this WorkstationHistorian, so just add it.
					string obtainRecorderResult = item.HasRecorder ? "1." : "0.";
					// Keys sort with recorder-holding entries after the rest, then by Count padded
					// to four digits so "0010" sorts after "0009", then by name. For example,
					// "1.0003.HistA" sorts after "0.0012.HistB". A Count above 9999 widens the
					// field and breaks that digit ordering.
					string sortKey = string.Concat(obtainRecorderResult, item.Count.ToString("0000"), '.', item.Name);
					// Add throws if two entries give the same key. Names are unique in the
					// dictionary under the same case-insensitive rule, so the name suffix keeps
					// keys distinct.
					histsForItem.Add(sortKey, item);
				}
				else if(item.ContainsCareaboutDevice(parmDeviceName))
				{
					string obtainRecorderResult = item.HasRecorder ? "1." : "0.";
					string sortKey = string.Concat(obtainRecorderResult, item.Count.ToString("0000"), '.', item.Name);
					histsForItem.Add(sortKey, item);
				}
			}		
// Translate that to array result
			{
				IWorkstationDeviceHistorianInfo[] result = new WorkstationDeviceHistorianInfo[histsForItem.Count];
				{
					// The array is filled back to front, so the highest sort key comes first:
					// entries holding a recorder lead, and larger Count comes before smaller.
					int iresult = histsForItem.Count - 1;
// start with the last element in the sorted list
					foreach(WorkstationDeviceHistorianInfo item in histsForItem.Values)
					{
						result[iresult] = item;
						--iresult;		// progress further downwards
					}
				}
				return result;
			}
		}
		#region IXmlSerialize Members

		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
		}

		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if(reader.Name == "WorkstationDeviceHistorianInfo")
			{
				WorkstationDeviceHistorianInfo wkstnInfo = new WorkstationDeviceHistorianInfo();
				reader.Import(wkstnInfo);
				// Duplicate names in the file do not fail the load; the later element replaces the
				// earlier one.
				this.AddWorkstationInfo(wkstnInfo);
				return true;
			}
			// Returning false leaves other element names to the reader.
			return false;
		}

		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			
		}

		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
			foreach(WorkstationDeviceHistorianInfo wkstnInfo in m_WorkstationHistorianDevices.Values)
			{
				writer.Export(wkstnInfo, "WorkstationDeviceHistorianInfo");
			}
		}

		#endregion

		#region IEnumerable<IWorkstationDeviceHistorianInfo> Members

		public IEnumerator<IWorkstationDeviceHistorianInfo> GetEnumerator()
		{
			return this.m_WorkstationHistorianDevices.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_WorkstationHistorianDevices.Values.GetEnumerator();
		}

		#endregion

		public void Open(string systemWorkingFolder)
		{
			string filename = System.IO.Path.Combine(systemWorkingFolder, XmlFileName);
			// Loaded entries are added to whatever the list already holds, so reopening without
			// clearing merges the two.
			XmlDocReader.ReadFile(filename, null, this);
		}
		public void Save(string systemWorkingFolder)
		{
			string filename = System.IO.Path.Combine(systemWorkingFolder, XmlFileName);
			XmlDocWriter.WriteToFile(this, filename, XmlOptions.None);
		}
	}
}
