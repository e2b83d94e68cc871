using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;

using QuataTro.Automation;


namespace QuataTro.Util
{

	/// <summary>
	/// Item class to hold a value and associated attributes
	/// for use with the ObjectArrayProperty class
	/// </summary>
	public class OAPItem
	{
		private ObjectArrayProperty m_Parent;
		private int m_Index;
		private string m_DisplayName;
		private string m_Description;
		private string m_Category;
		/// <summary>
		/// The real storage for the item's value; Value and the parent's AddItem reach it only through
		/// the parent's virtual indexer, so an override of this[int] sees every read and write.
		/// </summary>
		internal object m_InternalValue;

		public int Index
		{
			get {return m_Index;}
		}

		public string DisplayName
		{
			get {return m_DisplayName;}
			set {m_DisplayName = value;}
		}

		public string Description
		{
			get {return m_Description;}
			set {m_Description = value;}
		}

		public string Category
		{
			get {return m_Category;}
			set {m_Category = value;}
		}

		public object InternalValue
		{
			get {return m_InternalValue;}
			set {m_InternalValue = value;}
		}

		public virtual object Value
		{
			get {return m_Parent[m_Index];}
			set {m_Parent[m_Index] = value;}
		}

		public OAPItem(ObjectArrayProperty parent, int index, string displayName, string description, string category, object val)
		{
			m_Parent = parent;
			m_Index = index;
			m_DisplayName = displayName;
			m_Description = description;
			m_Category = category;
		}

		#region Inner object
		/// <summary>
		/// PropertyDescriptor for an OAPItem
		/// </summary>
		private class OAPItemPropertyDescriptor : PropertyDescriptor
		{
			private OAPItem m_OAPItem;

			/// <summary>
			/// Name, category and description are taken from the item when the descriptor is built,
			/// so later changes to the item's text show only in a newly created descriptor.
			/// </summary>
			public OAPItemPropertyDescriptor(OAPItem item, Attribute[] attributes)
				: base(item.DisplayName, new Attribute[]{
						new BrowsableAttribute(true),
						new CategoryAttribute(item.Category),
						new DescriptionAttribute(item.Description)})
			{
				m_OAPItem = item;
			}

			//
			// Pure virtuals MUST be overridden
			//
			public override String Name
			{
				get {return base.Name;}
			}

			public override String DisplayName
			{
				get { return base.Name; }
			}

			public override Boolean IsReadOnly
			{
				get { return false; }
			}

			public override Boolean CanResetValue(Object component)
			{
				return false;
			}

			public override Type ComponentType
			{
				get { return null; }
			}

			/// <summary>
			/// The component argument is not consulted; each descriptor is bound to one item.
			/// </summary>
			public override Object GetValue(Object component)
			{
				return m_OAPItem.Value;
			}

			public override Type PropertyType
			{
				// The editor type follows the runtime type of the current value, so the value must
				// be non-null whenever this is asked for.
				get {return m_OAPItem.Value.GetType();}
			}

			public override void ResetValue(Object component)
			{
				m_OAPItem.Value = null;
			}

			public override void SetValue(Object component, Object val)
			{
				m_OAPItem.Value = val;
			}

			public override Boolean ShouldSerializeValue(Object component)
			{
				// Returning false means designers never persist these values.
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Create a PropertyDescriptor for this object
		/// </summary>
		public PropertyDescriptor GetPropertyDescriptor(Attribute[] attr)
		{
			PropertyDescriptor pd = new OAPItemPropertyDescriptor(this, attr);
			return pd;
		}
	}


	/// <summary>
	/// Summary description for ObjectArrayPropertyConverter.
	/// </summary>
	public class ObjectArrayPropertyConverter : ExpandableObjectConverter
	{
		public ObjectArrayPropertyConverter()
		{
		}
	}


	/// <summary>
	/// Description for ObjectArrayProperty.
	/// </summary>
	[TypeConverter(typeof(ObjectArrayPropertyConverter))]
    public class ObjectArrayProperty : ICustomTypeDescriptor
	{
		#region class members

		private ArrayList m_ItemList;

		[Browsable(false)]
		public ArrayList ItemList
		{
			get {return m_ItemList;}
		}

		[Browsable(false)]
		public int Count
		{
			get { return m_ItemList.Count; }
		}
		#endregion

		#region class constructors and methods
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ObjectArrayProperty()
		{
			m_ItemList = new ArrayList();
		}


		/// <summary>
		/// Array accessor.
		/// </summary>
		public virtual object this[int i]
		{
			// An index outside the list throws ArgumentOutOfRangeException, and a list entry that
			// is not an OAPItem throws InvalidCastException.
			get{return ((OAPItem)m_ItemList[i]).InternalValue;}
			set{((OAPItem)m_ItemList[i]).InternalValue = value;}
		}

		/// <summary>
		/// Array accessor using OAPItem.DisplayName property
		/// </summary>
		public object this[string name]
		{
			// Linear search by DisplayName; with duplicate names the first match wins. A missing
			// name throws rather than returning null, and the setter below behaves the same way.
			get
			{
				foreach(OAPItem item in m_ItemList)
				{
					if(item.DisplayName == name)
						return this[item.Index];
				}
				throw new IndexOutOfRangeException();
			}
			set
			{
				for(int i=0; i<m_ItemList.Count; i++)
				{
					OAPItem item = (OAPItem)m_ItemList[i];
					if(item.DisplayName == name)
					{
						this[i] = value;
						return;
					}
				}
				throw new IndexOutOfRangeException();
			}
		}
			
		/// <summary>
		/// Copy information from the source object to this object, given
		/// that both objects are the same type, that is, the sames type of
		/// OAP objects and have both have multiple identical OAPItems
		/// in their ItemLists
		/// </summary>
		public void Copy(ObjectArrayProperty source)
		{
			// Items are paired by position only, so names and value types are not compared. Values
			// go through OAPItem.Value, so indexer overrides on both sides apply.
			if(this.ItemList.Count != source.ItemList.Count)
				throw new TalbeDex("attempt to copy an incompatible ObjectArrayProperty object");
			for(int i=0; i<this.ItemList.Count; i++)
				((OAPItem)this.ItemList[i]).Value = ((OAPItem)source.ItemList[i]).Value;
		}

		/// <summary>
		/// Add a new OAPItem
		/// </summary>
		public void AddItem(string name, string description, string category, object val)
		{
			// The index passed is the list count before the add, so each item's Index equals the
			// position it is added at.
			int index = m_ItemList.Add(new OAPItem(this, m_ItemList.Count, name, description, category, val));
			this[index] = val;
		}
		#endregion

		#region ICustomTypeDescriptor members for serialization
		/// <summary>
		/// These members pass noCustomTypeDesc = true so TypeDescriptor reads the class's own
		/// metadata instead of calling back into this descriptor.
		/// </summary>
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(System.Type baseType)
		{
			return TypeDescriptor.GetEditor(this, baseType, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attr)
		{
			return TypeDescriptor.GetEvents(this, attr, true);
		}

		/// <summary>
		/// Every descriptor, including the item descriptors, is given this object as its component.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		/// <summary>
		/// Returns the class's own properties first, then one descriptor per item in list order.
		/// Querying by type rather than by this keeps TypeDescriptor from calling back into this
		/// method.
		/// </summary>
		PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties(Attribute[] filter)
		{
			PropertyDescriptorCollection propColl = TypeDescriptor.GetProperties(this.GetType(), filter);
			PropertyDescriptor[] pdArr = new PropertyDescriptor[propColl.Count + m_ItemList.Count];
			int i;
			for(i=0; i<propColl.Count; i++)
				pdArr[i] = propColl[i];

			for(int j=0; j<m_ItemList.Count; j++)
				pdArr[i+j] = ((OAPItem)m_ItemList[j]).GetPropertyDescriptor(filter);
			return new PropertyDescriptorCollection(pdArr);
		}

		/// <summary>
		/// Without a filter only the class's own properties are returned and the items do not
		/// appear.
		/// </summary>
		PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties()
		{
			return TypeDescriptor.GetProperties(this,true);
		}

		private object GetValue(int index)
		{
			return this[index];
		}
		#endregion
	}


	/// <summary>
	/// An ObjectArrayProperty containing only elements that are (or can be represented as) booleans.
	/// </summary>
	/// <remarks>
	/// This version of the OAP adds an associated enum (must be defined in derived classes)
	/// </remarks>
	public class BoolArrayProperty : ObjectArrayProperty
	{
		/// <summary>
		/// Return a string of '1's and '0's representing the item values
		/// </summary>
		public override string ToString()
		{
			string result = "";
			foreach(OAPItem item in ItemList)
			{		
				if(item.Value is bool)
					result = ((bool)item.Value ? '1' : '0') + result;
				else
					result = '?' + result;
			}
			return result;
		}
    }
}
