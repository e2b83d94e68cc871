using System;
using System.ComponentModel;

namespace QuataTro.Util
{
	/// <summary>
	/// Summary description for TagoutList
	/// </summary>
	public class TagoutList : System.ComponentModel.BindingList<TagoutInfo>
	{
		public TagoutList()
		{
			AllowRemove = true;
			AllowNew = false;
			AllowEdit = true;
		}

		/// <summary>
		/// Function to sort the list.
		/// http://msdn.microsoft.com/msdnmag/issues/04/09/NETColumnSorting/
		/// </summary>
		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			// Sorting in place only works when the underlying store is a List; otherwise the call
			// does nothing.
			System.Collections.Generic.List<TagoutInfo> items = this.Items as System.Collections.Generic.List<TagoutInfo>;
			if(items == null)
				return;

			TagoutInfoSort pc = new TagoutInfoSort(prop.Name, direction);
			items.Sort(pc);

			// Reset tells bound controls to redraw every row, since the sort moved items without
			// single change events.
			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected override void RemoveSortCore()
		{
		}

		protected override bool SupportsSortingCore
		{
			get
			{
				return true;
			}
		}

		protected override bool SupportsChangeNotificationCore
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Adds all the tagouts to the list.
		/// </summary>
		public void Add(TagoutContainer tc)
		{
			if(tc == null)
				return;

			foreach(TagoutInfo item in tc.TagOuts)
			{
				Add(item);
			}
		}
		/// <summary>
		/// Maintains the one to one mapping of Users vs Tagouts.
		/// </summary>
		public bool CheckForDuplicateUser(string newuser, string olduser)
		{
			// Returns true when another user's tag-out already belongs to newuser, compared
			// without case; the entry of olduser is skipped so renaming a user to itself is not
			// flagged.
			foreach (TagoutInfo tagout in Items)
			{
				if((string.Compare(tagout.User, olduser, true) != 0) && 
					(string.Compare(tagout.User, newuser, true) == 0))
					return true;
			}
			return false;
		}

	}
}
