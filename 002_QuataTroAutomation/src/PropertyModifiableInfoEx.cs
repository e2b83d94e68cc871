/*
 * Adds one data-grid flag to PropertyModifiableInfo and keeps it through cloning. Every
 * constructor chains to the seven-argument one, which passes everything to the base, so the
 * defaults match the base overloads. Copying goes Clone, then the protected copy constructor, then
 * the base copy constructor.
 */
using System.Drawing.Design;
using System.ComponentModel;

namespace QuataTro.Automation
{
	// Extension class for datagrid editing.
	public class PropertyModifiableInfoEx : PropertyModifiableInfo
	{
		/// <summary>
		/// Left false by every public constructor, because none of them sets it.
		/// </summary>
		public bool UseUIEditorBeforeCustomTypeConverterInDataGrid;	// doesn't apply DGC


		/// <summary>
		/// The only constructor that calls the base; every other overload fills in defaults and
		/// lands here.
		/// </summary>
		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access, object defaultValue, bool visible, TypeConverter customTypeConv) : base(propName, modifiable, change, access, defaultValue, visible, customTypeConv)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access, object defaultValue, bool visible) : this(propName, modifiable, change, access, defaultValue, visible, null)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access, object defaultValue) : this(propName, modifiable, change, access, defaultValue, true, null)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, ChangeEffectLevel change, AccessRight access) : this(propName, modifiable, change, access, null, true, null)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, ChangeEffectLevel change) : this(propName, modifiable, change, AccessRight.ModifyDesign, null, true, null)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable) : this(propName, modifiable, ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, true, null)
		{
		}

		/// <summary>
		/// With only a name, the property gets Modifiable.PermissionNeeded, MinorChange,
		/// ModifyDesign, no default value and visible true.
		/// </summary>
		public PropertyModifiableInfoEx(string propName) : this(propName, Modifiable.PermissionNeeded , ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, true, null)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, TypeConverter customTypeConv) : this(propName, modifiable, ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, true, customTypeConv)
		{
		}

		public PropertyModifiableInfoEx(string propName, Modifiable modifiable, bool visible) : this(propName, modifiable, ChangeEffectLevel.MinorChange, AccessRight.ModifyDesign, null, visible, null)
		{
		}

		// protected copy ctor called by Clone
		protected PropertyModifiableInfoEx(PropertyModifiableInfoEx src) : base(src)
		{
			// By now base(src) has run InitFromOtherInfo and copied every base field, so only this
			// flag is left to copy.
			UseUIEditorBeforeCustomTypeConverterInDataGrid = src.UseUIEditorBeforeCustomTypeConverterInDataGrid;
		}

		/// <summary>
		/// Overridden so a clone made through a base-typed reference is still a
		/// PropertyModifiableInfoEx and keeps the flag.
		/// </summary>
		public override PropertyModifiableInfo Clone()
		{
			return new PropertyModifiableInfoEx(this);
		}
	}
}
