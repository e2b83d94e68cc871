using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace QuataTro.Automation
{
	/// <summary>
	/// Describes whether and how one named property may be changed: modify permission, change
	/// effect level, access right, visibility, undo behaviour and the versions it needs.
	/// </summary>
	public class PropertyModifiableInfo
	{
		private string m_PropertyName;
		private	TypeConverter m_CustomTypeConverter;

		public Modifiable Modifiable;
		public ChangeEffectLevel ChangeLevel;
		public bool Visible;
		public bool VisibleInMultipleSelect;
		public bool ReadOnlyInUserInterface;
		public object DefaultValue;
		public AccessRight Access;
		public System.Type UseType;
		public bool NoUndoRecord;		// don't record an undo in the EditorCore.PropertyModified function for this property

		public string PropertyName
		{
			get
			{
				return m_PropertyName;
			}
			set
			{
				m_PropertyName = value;
			}
		}
	
		public TypeConverter CustomTypeConverter
		{
			get
			{
				return m_CustomTypeConverter;
			}
			set
			{
				m_CustomTypeConverter = value;
			}
		}

		/// <summary>
		/// Stays null until the first AddCompatibilityVersion call, so readers must check for null
		/// before walking it.
		/// </summary>
		public List<CompatibilityInfo> CompatibilityInfoList;

		public void AddCompatibilityVersion(CompatibilityInfo newInfo)
		{
			if(CompatibilityInfoList == null)
				CompatibilityInfoList = new List<CompatibilityInfo>();
			CompatibilityInfoList.Add(newInfo);
		}

		public abstract class CompatibilityInfo
		{
			public string MinimumVersion;
			/// <summary>
			/// The base rule never asks for a newer version; subclasses decide from the new value
			/// and the component's current minimum.
			/// </summary>
			public virtual bool NeedsToBump(PropertyModifiableInfo info, string value, IVersionedComponent component)
			{
				return false;
			}
		}

		public class CompatiblityInfoMinimum : CompatibilityInfo
		{
			public string DefaultValue;				// If we are mimimum version 6.20 and the property is 
													// set to this value, do not bump the version

			public CompatiblityInfoMinimum(string minVersion, string defaultVal)
			{
				MinimumVersion = minVersion;
				DefaultValue = defaultVal;
			}

			/// <summary>
			/// Asks for a bump only when the value differs from DefaultValue and the component's
			/// minimum sorts below MinimumVersion. Major numbers are compared as numbers, so
			/// "10.0" sorts after "6.20"; equal majors fall back to string comparison.
			/// </summary>
			public override bool NeedsToBump(PropertyModifiableInfo info, string value, IVersionedComponent component)
			{
				if(value == DefaultValue)
					return false;
				if(CompareVersions(component.MinimumCompatibleVersion, MinimumVersion) < 0)
					return true;
				return false;
			}

			private static int CompareVersions(string a, string b)
			{
				if(a == null || b == null)
					return a.CompareTo(b);
				int dotA = a.IndexOf('.');
				int dotB = b.IndexOf('.');
				int majorA, majorB;
				if(int.TryParse(dotA < 0 ? a : a.Substring(0, dotA), out majorA)
					&& int.TryParse(dotB < 0 ? b : b.Substring(0, dotB), out majorB)
					&& majorA != majorB)
					return majorA.CompareTo(majorB);
				return a.CompareTo(b);
			}
		}

		// Called the SOURCE component, when being converting to a linked component
		public delegate void PropertyModifiableModifyCallback(object oldValue, object newValue, out IUndoRecord undo);
		
		// Called before and after modifications in linked components, before: you can throw an exception to stop the modify
		//														    after : you cannot stop it. EG the sliderbank, slider bank items
		private string			 m_BeforeModifyMessage;				// IF the IMsg object is passed into OnBeforeModify we send this message.
		private MessageBoxButtons m_BeforeModifyMessageButtons;
		public PropertyModifiableModifyCallback OnBeforeModify;		// This is called in the linked component before it is modified, and only AFTER any message has been handled


		private string			 m_AfterModifyMessage;				// IF the IMsg object is passed into OnAfterModify we send this message.
		private MessageBoxButtons m_AfterModifyMessageButtons;
		public PropertyModifiableModifyCallback OnAfterModify;		// This is called in the linked component after it is modified, and before any message is handled

		public virtual string BeforeModifyMessage
		{
			get
			{
				return m_BeforeModifyMessage;
			}
			set
			{
				m_BeforeModifyMessage = value;
			}
		}

		public virtual MessageBoxButtons BeforeModifyMessageButtons
		{
			get
			{
				return m_BeforeModifyMessageButtons;
			}
			set
			{
				m_BeforeModifyMessageButtons = value;
			}
		}

		public virtual string AfterModifyMessage
		{
			get
			{
				return m_AfterModifyMessage;
			}
			set
			{
				m_AfterModifyMessage = value;
			}
		}

		public MessageBoxButtons AfterModifyMessageButtons
		{
			get
			{
				return m_AfterModifyMessageButtons;
			}
			set
			{
				m_AfterModifyMessageButtons = value;
			}
		}
		
		public bool PropOverrideMightMakeADifference;		// Tells the propoverride dialog if changing this property
															// might cause change to occur - some ones that don't
															// do undo

		public bool ValueOverrideMightMakeADifference;		// Similar but for Val


		/// <summary>
		/// Full constructor. VisibleInMultipleSelect starts true, and ReadOnlyInUserInterface and
		/// the message fields keep their default values.
		/// </summary>
		public PropertyModifiableInfo(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access,
			object defaultValue, bool visible, TypeConverter customTypeConv)
		{
			this.PropertyName = propName;
			this.Modifiable = modifiable;
			this.ChangeLevel = change;
			this.DefaultValue = defaultValue;
			this.Access = access;
			this.Visible = visible;
			this.m_CustomTypeConverter = customTypeConv;
			this.VisibleInMultipleSelect = true;
			this.UseType = null;
			this.NoUndoRecord = false;
		}

		// Old constructors without CustomTypeConverter parameter.
		public PropertyModifiableInfo(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access, object defaultValue, bool visible) : this(propName, modifiable, change, access, defaultValue, visible, null)
		{
		}

		public PropertyModifiableInfo(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access, object defaultValue) : this(propName, modifiable, change, access, defaultValue, true, null)
		{
		}

		public PropertyModifiableInfo(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access) : this(propName, modifiable, change, access, null, true, null)
		{
		}

		public PropertyModifiableInfo(string propName, Modifiable modifiable, ChangeEffectLevel change) : this(propName, modifiable, change, AccessRight.ModifyDesign, null, true, null)
		{
		}

		public PropertyModifiableInfo(string propName, Modifiable modifiable) : this(propName, modifiable, ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, true, null)
		{
		}

		public PropertyModifiableInfo(string propName) : this(propName, Modifiable.PermissionNeeded , ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, true, null)
		{
		}

		public PropertyModifiableInfo(string propName, Modifiable modifiable, TypeConverter customTypeConv) : this(propName, modifiable, ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, true, customTypeConv)
		{
		}

		public PropertyModifiableInfo(string propName, Modifiable modifiable, bool visible) : this(propName, modifiable, ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, visible, null)
		{
		}

		// A protected copy ctor, so derived classes can call InitFromOtherInfo
		protected PropertyModifiableInfo(PropertyModifiableInfo src)
		{
			InitFromOtherInfo(src);
		}

		/// <summary>
		/// The compatibility list is copied into a new list, so adding to the clone leaves the
		/// source unchanged. The CompatibilityInfo objects and the delegates are shared.
		/// </summary>
		protected virtual void InitFromOtherInfo(PropertyModifiableInfo src)
		{
			PropertyName = src.PropertyName;
			Modifiable = src.Modifiable;
			ChangeLevel = src.ChangeLevel;
			Visible = src.Visible;
			VisibleInMultipleSelect = src.VisibleInMultipleSelect;
			m_CustomTypeConverter = src.CustomTypeConverter;
			DefaultValue = src.DefaultValue;
			Access = src.Access;
			UseType = src.UseType;
			ReadOnlyInUserInterface = src.ReadOnlyInUserInterface;
			NoUndoRecord = src.NoUndoRecord;

			BeforeModifyMessage = src.BeforeModifyMessage;	
			AfterModifyMessage = src.AfterModifyMessage;	
			OnBeforeModify = src.OnBeforeModify;
			OnAfterModify = src.OnAfterModify;
			BeforeModifyMessageButtons = src.BeforeModifyMessageButtons;
			AfterModifyMessageButtons = src.AfterModifyMessageButtons;	

			if(src.CompatibilityInfoList != null)	
			{
				CompatibilityInfoList = new List<CompatibilityInfo>();
				CompatibilityInfoList.AddRange(src.CompatibilityInfoList);
			}
		}

		/// <summary>
		/// Derived classes must override this, or a clone loses the derived type and its extra
		/// fields.
		/// </summary>
		public virtual PropertyModifiableInfo Clone()
		{
			return new PropertyModifiableInfo(this);
		}

		// Helper to get PropertyModifiableInfo when trying to modify a property in code
		public static PropertyModifiableInfo CheckModify(string propName, IModifiable modifiable)
		{
			GEException.CheckForNullOrEmptyArgument(propName, "propName");
			GEException.CheckForNullArgument(modifiable, "modifiable");

			// True means failure is fatal
			PropertyModifiableInfo info = modifiable.GetPropertyModifiableInfo(propName, true);

			// A null info and any permission other than Yes both throw, so a caller that gets
			// a result back may always modify the property.
			if(info == null || info.Modifiable != Modifiable.Yes)
			{
				GEException ge = null;

				// "Pins" has its own message because pins are added and removed instead of being
				// set.
				if(propName == "Pins")
				{
					ge = new GEException(CommonExceptionResources.LinkedAddRemovePin);
					ge.Source = modifiable.GetType().FullName;
					string str = modifiable.ToString();
				}
				else
				{
					ge = new GEException(CommonExceptionResources.PropertyNotModifiable, propName);
					ge.Source = modifiable.GetType().FullName;
				}

				if(modifiable is IThing)
				{
					ge.Source += " (" + ((IThing)modifiable).Name + "=" + ((IThing)modifiable).Value + ")";
				}

				throw ge;
			}

			return info;
		}

		/// <summary>
		/// Picks the highest MinimumVersion among the entries that ask for a bump, whatever their
		/// order. Listeners may cancel through the version event, which throws before the
		/// component's version changes.
		/// </summary>
		public static void CheckMinimumVersion(PropertyModifiableInfo info, string value, IVersionedComponent component)
		{
			GEException.CheckForNullArgument(component, "component");
			GEException.CheckForNullArgument(info, "info");

			if(info.CompatibilityInfoList != null)
			{
				// This looks irritating, it doesn't select the maximum of the minimums, Do we know that
				// they are in ascending order?
				string newVer = component.MinimumCompatibleVersion;

				foreach(PropertyModifiableInfo.CompatibilityInfo compatInfo in info.CompatibilityInfoList)
				{
					if(compatInfo.NeedsToBump(info, value, component))
					{
						if(newVer.CompareTo(compatInfo.MinimumVersion) < 0)
							newVer = compatInfo.MinimumVersion;
					}
				}
				
				// The event fires only when the version actually rises. Setting the same value
				// raises nothing.
				if(newVer != component.MinimumCompatibleVersion)
				{
					VersionEventArgs versionArgs = new VersionEventArgs(component, info, value, newVer);
					component.FireVersionEvent(versionArgs);
					if(versionArgs.Cancel)
						throw new GEException(CommonExceptionResources.VersionBumpCanceled);

					component.MinimumCompatibleVersion = newVer;
				}
			}


		}

		/// <summary>
		/// Same flow for actions that aren't property changes. PropertyInfo is null in the event,
		/// and Value holds the action description.
		/// </summary>
		public static void BumpMinimumVersion(string minVersion, string actionDescription, IVersionedComponent component)
		{
			GEException.CheckForNullArgument(component, "component");
			if(component.MinimumCompatibleVersion.CompareTo(minVersion) < 0)
			{
				VersionEventArgs versionArgs = new VersionEventArgs(component, null, actionDescription, minVersion);
				component.FireVersionEvent(versionArgs);
				if(versionArgs.Cancel)
					throw new GEException(CommonExceptionResources.VersionBumpCanceled);

				component.MinimumCompatibleVersion = minVersion;
			}
		}

		/// <summary>
		/// A major change clears both the major and minor revisions, a minor change clears only the
		/// minor one. Other levels only touch the modification time, which is always set in UTC.
		/// </summary>
		public static void UpdateDiffs(PropertyModifiableInfo info, IVersionedComponent component)
		{
			if(component == null)
				return;

			GEException.CheckForNullArgument(info, "info");
			// These could throw, which is what I thought we wanted
			IMajorMinorRevisionDevice diffComp = component as IMajorMinorRevisionDevice;
			if(diffComp != null)
			{
				switch(info.ChangeLevel)
				{
					case ChangeEffectLevel.MajorChange:
						diffComp.ClearMajorRevision();
						diffComp.ClearMinorRevision();
						break;
					case ChangeEffectLevel.MinorChange:
						diffComp.ClearMinorRevision();
						break;
				}
			}

			component.DocumentModificationTime = System.DateTime.UtcNow;
		}

		//------------------------
		//UI related properties

		public virtual string DisplayName
		{
			get
			{
				return null;
			}
		}	
	
		public virtual string Description
		{
			get
			{
				return null;
			}
		}	
	
		public virtual string Category
		{
			get
			{
				return null;
			}
		}	

	}

}
