/*
 * Keeps the state of one OPC client: handle, user and host identity, session number, device error
 * values and several variable registries. Access rights and alarm privileges are not stored; each
 * read asks the GetAccessHandler callback. Three concurrent dictionaries collect variables by tag
 * name, the measurement-system list is guarded by locking the list itself, and RemoveFromLists
 * clears a variable from all four. Plant-area include-children flags are reference counted under
 * one lock and keyed by area name, or by name plus priority. A change of flag raises a static
 * event shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	public class OpcClientServer
	{
		#region '//!internals'
		private IntPtr m_Handle;
		private string m_UserLoginName;
		private string m_WinUserName;

		/// <summary>
		/// Starts at -1 until SessionNumber is assigned.
		/// </summary>
		private int m_SessionNumber = -1;

		private GetAccessHandler m_GetAccessCallback;


		public bool UseAlternateLanguage = false;
		public ConcurrentDictionary<string,IEgdVar> _DisableWriteAttributeVaraibles;
		//These tags will require a second language change after the client is activated.
		public ConcurrentDictionary<string,IEgdVar> _SecondLanguageChangeVariables;
		//These tags will require a privilege level change after the client is activated.
		public ConcurrentDictionary<string,IEgdVar> _PrivilegeimpactedClientVariables;

		private string m_HostHame;
		private bool m_HostIsMe;
		private string m_ClientName;

		/// <summary>
		/// Maps a key from GetIncludeChildrenKey to its counter. It is a plain Dictionary, so every
		/// access goes through _PlantAreaIncludeChildrenObjectsSync.
		/// </summary>
		private Dictionary<string, PlantAreaIncludeChildrenReferenceCounter> _PlantAreaIncludeChildrenObjects;
		private object _PlantAreaIncludeChildrenObjectsSync = new object();

		public string MeasurementSystem = string.Empty;			
		/// <summary>
		/// RemoveFromLists locks on this list instance, so other code that touches the public list
		/// must take the same lock to coordinate with it.
		/// </summary>
		public System.Collections.ArrayList MeasurementSystemChangeClientVariables = new System.Collections.ArrayList();

		#endregion

		#region '//!constructor/destructor'
		public OpcClientServer(
			IntPtr handle, 
			string username, 
			GetAccessHandler getAccessCallback,
			string hostName,
			bool hostIsMe) 
		{
			m_Handle = handle;
			m_UserLoginName = username;
			m_GetAccessCallback = getAccessCallback;
			m_HostHame = hostName;
			m_HostIsMe = hostIsMe;
			// The write-attribute and privilege registries ignore case, so "Tag1" and "TAG1" share
			// one entry. The second-language registry is case-sensitive and keeps them apart.
			_DisableWriteAttributeVaraibles = new ConcurrentDictionary<string,IEgdVar>(StringComparer.InvariantCultureIgnoreCase); 
			_SecondLanguageChangeVariables = new ConcurrentDictionary<string,IEgdVar>(StringComparer.InvariantCulture); 
			_PrivilegeimpactedClientVariables = new ConcurrentDictionary<string,IEgdVar>(StringComparer.InvariantCultureIgnoreCase); 
			_PlantAreaIncludeChildrenObjects = new Dictionary<string, PlantAreaIncludeChildrenReferenceCounter>(StringComparer.InvariantCultureIgnoreCase);
			_DeviceErrorText = "";
			_pDeviceError = 0;
		}
		#endregion
		private string _DeviceErrorText;
		public string DeviceErrorText
		{
			get{ return _DeviceErrorText; }
			set{ _DeviceErrorText = value; }
		}
		
		private uint _pDeviceError;
		public uint pDeviceError
		{
			get{ return _pDeviceError; }
			set{ _pDeviceError = value; }
		}

		#region '//!properties'

		public string HostName
		{
			get { return m_HostHame; }
		}
		public string ClientName
		{
			get { return m_ClientName; }
			set { m_ClientName = value; }
		}

		public bool HostIsMe
		{
			get { return m_HostIsMe; }
		}

		public IntPtr Handle
		{
			get { return m_Handle; }
		}

		public virtual string UserLoginName
		{
			get { return m_UserLoginName; }
			set { m_UserLoginName = value; }
		}

		public string WinUserName
		{
			get { return m_WinUserName; }
			set { m_WinUserName = value; }
		}

		public OPC_SECURITY_ACCESS Access
		{
			get
			{
				ILogonSecurityRole roles;
				// The callback runs on every read rather than being cached, so a change in what it
				// reports shows up on the next read. The roles it returns are discarded here.
				return m_GetAccessCallback(this, out roles);
			}
		}

		public bool AlarmAckResetPrivilege
		{
			get
			{
				ILogonSecurityRole roles;
				// In this property and the two below, the returned access is ignored and only the
				// roles output is used. The callback must set it to a non-null object, or reading
				// the privilege throws.
				m_GetAccessCallback(this, out roles);
				return roles.AlarmAckResetPrivilege;
			}
		}

		public bool AlarmOutOfSvcPrivilege
		{
			get
			{
				ILogonSecurityRole roles;
				m_GetAccessCallback(this, out roles);
				return roles.AlarmServicePrivilege;
			}
		}

		public bool AlarmShelvingPrivilege
		{
			get
			{
				ILogonSecurityRole roles;
				m_GetAccessCallback(this, out roles);
				return roles.AlarmShelvingPrivilege;
			}
		}


		public virtual int SessionNumber
		{
			get { return m_SessionNumber; }
			set { m_SessionNumber = value; }
		}

		#endregion
		public void AddSecondLanguageChangeVar(IEgdVar tag)
		{
			// Indexer assignment, so a later tag with the same name replaces the earlier one
			// instead of failing; the other two Add methods behave the same way.
			_SecondLanguageChangeVariables[tag.Name] = tag;
		}


		public IEgdVar[] GetSecondLanguageChangeVariables()
		{
			// Copies the current values into a fresh array, which later adds or removes do not
			// affect. ConcurrentDictionary does not define the order of the values; the other two
			// Get methods work the same way.
			List<IEgdVar> vars = new List<IEgdVar>();
			foreach(IEgdVar var in _SecondLanguageChangeVariables.Values)
			{
				vars.Add(var);
			}
			return vars.ToArray();
		}


		public void AddPrivilegeimpactedClientVariable(IEgdVar tag)
		{
			_PrivilegeimpactedClientVariables[tag.Name] = tag;
		}


		public IEgdVar[] GetPrivilegeimpactedClientVariables()
		{
			List<IEgdVar> vars = new List<IEgdVar>();
			foreach(IEgdVar var in _PrivilegeimpactedClientVariables.Values)
			{
				vars.Add(var);
			}
			return vars.ToArray();
		}


		public void AddDisableWriteAttributeVaraible(IEgdVar tag)
		{
			_DisableWriteAttributeVaraibles[tag.Name] = tag;
		}


		public IEgdVar[] GetDisableWriteAttributeVaraibles()
		{
			List<IEgdVar> vars = new List<IEgdVar>();
			foreach(IEgdVar var in _DisableWriteAttributeVaraibles.Values)
			{
				vars.Add(var);
			}
			return vars.ToArray();
		}


		public virtual void RemoveFromLists(IEgdVar tag, object opcClientVar)
		{
			IEgdVar varToremove;
			// A null tag skips the three dictionaries and a null opcClientVar skips the list, so
			// either part can be cleared alone. TryRemove returns false without error for names
			// that were never added.
			if(tag!=null)
			{
				_DisableWriteAttributeVaraibles.TryRemove(tag.Name, out varToremove);
				_SecondLanguageChangeVariables.TryRemove(tag.Name, out varToremove);
				_PrivilegeimpactedClientVariables.TryRemove(tag.Name, out varToremove);
			}
			if (opcClientVar != null)
			{
				lock(MeasurementSystemChangeClientVariables)
				{
					if(MeasurementSystemChangeClientVariables.Contains(opcClientVar))
					{
						MeasurementSystemChangeClientVariables.Remove(opcClientVar);
					}
				}
			}
		}

		private string GetIncludeChildrenKey(string plantAreaName, uint priority, bool usePriority)
		{
			// Without priority, the key is just the area name, whatever priority is passed. With
			// priority, "AreaA" and 5 become "AreaA.$5", so each priority is counted separately
			// from the plain name.
			if(!usePriority)
				return plantAreaName;
			else
				return string.Concat(plantAreaName, ".$", priority);
		}

		public bool IncludeChildren(string plantAreaName, uint priority, bool usePriority)
		{
			PlantAreaIncludeChildrenReferenceCounter plantAreaInfo;
			lock(_PlantAreaIncludeChildrenObjectsSync)
			{
				// An area that was never added, or was removed after its last reference, reports
				// false.
				if(_PlantAreaIncludeChildrenObjects.TryGetValue(GetIncludeChildrenKey(plantAreaName, priority, usePriority), out plantAreaInfo))
					return plantAreaInfo.IncludeChildren;
				else 
					return false;
			}
		}

		public void AddIncludeChildren(string plantAreaName, uint priority, bool usePriority)
		{
			PlantAreaIncludeChildrenReferenceCounter plantAreaInfo;
			string indexName;
			lock (_PlantAreaIncludeChildrenObjectsSync)
			{
				indexName = GetIncludeChildrenKey(plantAreaName, priority, usePriority);
				// Each Add needs a matching Remove. A new entry starts with a count of one and
				// IncludeChildren false.
				if (_PlantAreaIncludeChildrenObjects.TryGetValue(indexName, out plantAreaInfo))
				{
					plantAreaInfo.IncrementReference();
				}
				else
				{
					plantAreaInfo = new PlantAreaIncludeChildrenReferenceCounter(plantAreaName, priority, usePriority);
					plantAreaInfo.IncrementReference();
					_PlantAreaIncludeChildrenObjects.Add(indexName, plantAreaInfo);
				}
			}
		}

		public void RemoveIncludeChildren(string plantAreaName, uint priority, bool usePriority)
		{
			PlantAreaIncludeChildrenReferenceCounter plantAreaInfo;
			string indexName;
			lock(_PlantAreaIncludeChildrenObjectsSync)
			{
				indexName = GetIncludeChildrenKey(plantAreaName, priority, usePriority);
				if(_PlantAreaIncludeChildrenObjects.TryGetValue(indexName, out plantAreaInfo))
				{
					// Example: two Adds bring the count to 2. The first Remove leaves 1 and keeps
					// the entry; the second reaches 0 and drops the entry along with its
					// IncludeChildren value. Removing an unknown key does nothing.
					if(plantAreaInfo.DecrementReference())
						_PlantAreaIncludeChildrenObjects.Remove(indexName);
				}
			}
		}

		public void SetIncludeChildrenValue(string plantAreaName, bool includeChildren, uint priority, bool usePriority)
		{
			PlantAreaIncludeChildrenReferenceCounter plantAreaInfo;
			bool fireEvent = false;
			lock(_PlantAreaIncludeChildrenObjectsSync)
			{
				string indexName = GetIncludeChildrenKey(plantAreaName, priority, usePriority);
				// Only registered keys are updated; an unknown key is ignored and raises no event.
				// The event fires only when the stored value actually changes.
				if(_PlantAreaIncludeChildrenObjects.TryGetValue(indexName, out plantAreaInfo))
				{
					fireEvent = (plantAreaInfo.IncludeChildren != includeChildren);
					plantAreaInfo.IncludeChildren = includeChildren;
				}
			}
			// fire the change event out of the lock
			if(fireEvent && PlantAreaIncludeChildrenChanged != null)
				PlantAreaIncludeChildrenChanged(this, includeChildren, plantAreaName);
		}

		/// <summary>
		/// Static, so one subscription hears changes from every client instance. The sender
		/// identifies which client changed, and only the area name is passed, not the priority key.
		/// </summary>
		public static event PlantAreaIncludeChildrenSetHandler PlantAreaIncludeChildrenChanged;

		/// <summary>
		/// Per-key record of how many registrations share one include-children flag. The count is
		/// changed with Interlocked, and all callers shown here also hold the owner's lock.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("PlantAreaIncludeChildrenReferenceCounter Name={_Name} Priority={_Priority} UsePriority={_UsePriority}")]
		internal class PlantAreaIncludeChildrenReferenceCounter
		{
			private int _ReferenceCount;
			private string _Name;
			private bool _IncludeChildren;
			private bool _UsePriority;
			private uint _Priority;

			/// <summary>
			/// The reference count starts at zero, so the creator must call IncrementReference, as
			/// AddIncludeChildren does.
			/// </summary>
			internal PlantAreaIncludeChildrenReferenceCounter(string plantAreaName, uint priority, bool usePriority)
			{
				_Name = plantAreaName;
				_Priority = priority;
				_UsePriority = usePriority;
			}

			internal bool IncludeChildren
			{
				get { return _IncludeChildren; }
				set { _IncludeChildren = value; }
			}

			internal bool UsePriority
			{
				get { return _UsePriority; }
				set { _UsePriority = value;	}
			}

			internal uint Priority
			{
				get { return _Priority; }
				set { _Priority = value; }
			}

			internal void IncrementReference()
			{
				System.Threading.Interlocked.Increment(ref this._ReferenceCount);
			}

			internal bool DecrementReference()
			{
				// Returns true once the count reaches zero or below, which tells the caller to
				// discard the entry.
				return System.Threading.Interlocked.Decrement(ref this._ReferenceCount) <= 0;
			}
		}
	}
}
