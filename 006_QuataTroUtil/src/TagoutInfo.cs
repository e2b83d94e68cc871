/*
 * Holds one tag-out record (PC name, user, password, state, tag number, descriptions, work order
 * and alias), tied to an optional TagoutContainer parent, and moves it to and from XML attributes.
 * The constructors and Copy take the lock status variable from the parent's
 * FullyQualifiedTagoutStatusVariable, while Clone carries the stored value over. The parent's
 * AlternateLanguage flag decides whether DisplayedDescription uses Description or AltDescription.
 * Most string setters store "" in place of null or empty input.
 */
using System;
using QuataTro.Automation;

namespace QuataTro.Util
{
	public class TagoutInfo : IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "TagoutInfo";
		# region Fields
		private TagoutContainer m_Parent;
		private string m_PCName;
		private string m_User;
		private string m_Password;
		private bool m_TagOutState;
		private string m_TagNumber;
		private string m_Description;
		private string m_AltDescription;
		private string m_WorkOrder;
		private string m_Alias;
		/// <summary>
		/// Set from the parent in the constructors and Copy, or through
		/// FullyQualifiedLockStatusVariable; it is not written to or read from XML.
		/// </summary>
		private string m_LockStatusVariable;
		# endregion
		
		# region Constructors
		public TagoutInfo()
		{
			Init();
		}

		/// <summary>
		/// Sets every string field to "" and the state to false, which lets Equals call methods on
		/// the fields without null checks; each constructor runs it first.
		/// </summary>
		private void Init()
		{
			m_Parent = null;
			m_PCName = "";
			m_User = "";
			m_Password = "";
			m_TagOutState = false;
			m_TagNumber = "";
			m_Description = "";
			m_AltDescription = "";
			m_WorkOrder = "";
			m_LockStatusVariable = "";
			m_Alias = "";
		}
		
		/// <summary>
		/// Copies ti's values but attaches the given parent instead of ti.Parent, and derives the
		/// lock status variable from that parent, so a null parent leaves it "".
		/// </summary>
		public TagoutInfo(TagoutContainer parent, TagoutInfo ti)
		{
			Init();
			m_Parent = parent;
			m_PCName = ti.PCName;
			m_User = ti.User;
			m_Password = ti.Password;
			m_TagOutState = ti.TagOutState;
			m_TagNumber = ti.TagNumber;
			m_Description = ti.Description;
			m_AltDescription = ti.AltDescription;
			m_WorkOrder = ti.WorkOrder;
			m_LockStatusVariable = (parent != null) ? parent.FullyQualifiedTagoutStatusVariable : "";
			m_Alias = ti.Alias;
		}
			
		public TagoutInfo(TagoutContainer parent)
		{
			Init();
			m_Parent = parent;
			m_LockStatusVariable = (parent != null) ? parent.FullyQualifiedTagoutStatusVariable : "";
		}

		/// <summary>
		/// Takes source's parent and then rederives the lock status variable from it, so a source
		/// whose parent is null leaves "" here even if source held a value.
		/// </summary>
		public void Copy(TagoutInfo source)
		{
			m_Parent = source.Parent;
			m_PCName = source.PCName;
			m_User = source.User;
			m_Password = source.Password;
			m_TagOutState = source.TagOutState;
			m_TagNumber = source.TagNumber;
			m_Description = source.Description;
			m_AltDescription = source.AltDescription;
			m_WorkOrder = source.WorkOrder;
			m_LockStatusVariable = (m_Parent != null) ? m_Parent.FullyQualifiedTagoutStatusVariable : "";
			m_Alias = source.Alias;
		}

		public TagoutInfo Clone()
		{
			// Builds through the parameterless constructor and then the setters, so the clone
			// shares this record's parent reference and keeps its lock status variable as stored
			// rather than rederiving it.
			return new TagoutInfo
			{
				Parent = this.Parent,
				PCName = this.PCName, 
				User = this.User, 
				Password = this.Password, 
				TagOutState = this.TagOutState, 
				TagNumber = this.TagNumber, 
				Description = this.Description, 
				AltDescription = this.AltDescription, 
				WorkOrder = this.WorkOrder,
				FullyQualifiedLockStatusVariable = this.FullyQualifiedLockStatusVariable,
				Alias = this.Alias
			};
		}

		# endregion

		# region Public Properties
		
		/// <summary>
		/// Unlike the other string setters, this one stores null unchanged.
		/// </summary>
		public string Alias
		{
			get { return m_Alias; }
			set { m_Alias = value; }
		}

		public string FullyQualifiedLockStatusVariable
		{
			get { return m_LockStatusVariable; }
			set { m_LockStatusVariable = string.IsNullOrEmpty(value) ? "" : value; }
		}

		/// <summary>
		/// Joins PC name and user with a colon: PCName "WS1" and User "op" give "WS1:op", and two
		/// empty values give ":".
		/// </summary>
		public string ActorID
		{
			get { return PCName + ":" + User; }
		}

		public TagoutContainer Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		public string PCName
		{
			get { return m_PCName; }
			set { m_PCName = string.IsNullOrEmpty(value) ? "" : value; }
		}

		public bool TagOutState
		{
			get { return m_TagOutState; }
			set { m_TagOutState = value; }
		}

		public string User
		{
			get { return m_User; }
			set { m_User = string.IsNullOrEmpty(value) ? "" : value; }
		}

		public string TagNumber
		{
			get { return m_TagNumber; }
			set { m_TagNumber = string.IsNullOrEmpty(value) ? "" : value; }
		}

		public string Description
		{
			get { return m_Description; }
			set { m_Description = string.IsNullOrEmpty(value) ? "" : value; }
		}

		public string AltDescription
		{
			get { return m_AltDescription; }
			set { m_AltDescription = string.IsNullOrEmpty(value) ? "" : value; }
		}

	    /// <summary>
	    /// With no parent, or a parent whose AlternateLanguage is false, get and set both use
	    /// Description; otherwise both use AltDescription.
	    /// </summary>
	    public string DisplayedDescription
	    {
            get
            {
                if (Parent == null || Parent.AlternateLanguage == false)
                    return Description;
                else
                    return AltDescription;
            }
            set
            {
                if (Parent == null || Parent.AlternateLanguage == false)
                    Description = value;
                else
                    AltDescription = value;
            }
	    }

	    public string WorkOrder
		{
			get { return m_WorkOrder; }
			set { m_WorkOrder = string.IsNullOrEmpty(value) ? "" : value; }
		}

		public string Password
		{
			get { return m_Password; }
			set { m_Password = string.IsNullOrEmpty(value) ? "" : value; }
		}

		# endregion

		# region Public Methods

		/// <summary>
		/// Compares the strings case-insensitively with the invariant culture and stops at the
		/// first difference. Alias, Parent and the lock status variable are not compared, so
		/// records that differ only in those count as equal. ti must not be null.
		/// </summary>
		public bool Equals(TagoutInfo ti)
		{
			if (m_PCName.Equals(ti.PCName, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			if (m_User.Equals(ti.User, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			if (m_Password.Equals(ti.Password, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			if (m_TagOutState != ti.TagOutState) return false;
			if (m_TagNumber.Equals(ti.TagNumber, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			if (m_Description.Equals(ti.Description, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			if (m_AltDescription.Equals(ti.AltDescription, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			if (m_WorkOrder.Equals(ti.WorkOrder, StringComparison.InvariantCultureIgnoreCase) == false) return false;
			return true;
		}
	
		# endregion

		#region IXmlSerialize Members

		/// <summary>
		/// Only attributes that are present change a field, and missing ones keep their current
		/// values. Values go straight into the fields and skip the property setters' null-to-""
		/// step.
		/// </summary>
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			if (reader.HasAttribute("PCName")) m_PCName = reader.AttrToString();
			if (reader.HasAttribute("TagoutState")) m_TagOutState = reader.AttrToBoolean();
			if (reader.HasAttribute("User")) m_User = reader.AttrToString();
			if (reader.HasAttribute("TagNumber")) m_TagNumber = reader.AttrToString();
			if (reader.HasAttribute("Description")) m_Description = reader.AttrToString();
			if (reader.HasAttribute("AltDescription")) m_AltDescription = reader.AttrToString();
			if (reader.HasAttribute("WorkOrder")) m_WorkOrder = reader.AttrToString();
			if (reader.HasAttribute("Password")) m_Password = reader.AttrToString();
			if (reader.HasAttribute("Alias")) m_Alias = reader.AttrToString();
		}

		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// No sub-elements in this class
			return false;
		}

		/// <summary>
		/// Writes the same nine attribute names that ImportXmlAttributes reads. Parent and the lock
		/// status variable are not written.
		/// </summary>
		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("PCName", m_PCName);
			writer.WriteAttr("TagoutState", m_TagOutState);
			writer.WriteAttr("User", m_User);
			writer.WriteAttr("TagNumber", m_TagNumber);
			writer.WriteAttr("Description", m_Description);
			writer.WriteAttr("AltDescription", m_AltDescription);
			writer.WriteAttr("WorkOrder", m_WorkOrder);
			writer.WriteAttr("Password", m_Password);
			writer.WriteAttr("Alias", m_Alias);
		}

		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// No sub-elements in this class
		}

		#endregion
	}
}
