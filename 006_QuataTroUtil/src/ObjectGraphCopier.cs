using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;


namespace QuataTro.Util
{
	/// <summary>
	/// Attribute used to indicate boundaries in the object graph for
	/// deep cloning using the custom ObjectGraphCopier mechanism
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited=false, AllowMultiple=true)]
	public class CloneReferenceBoundary : Attribute
	{		
	}


	/// <summary>
	/// Attribute used to indicate references that require object 
	/// graph copying to stop, but only get a shallow copy
	/// </summary>
	public class CloneReferenceShallow : CloneReferenceBoundary
	{		
	}

	/// <summary>
	/// Performs deep copy of object graphs
	/// </summary>
	public class ObjectGraphCopier
	{
		#region Private constants

		/// <summary>
		/// Both public and non-public instance fields are walked, so private state is copied too.
		/// </summary>
		protected const BindingFlags m_ReflectionFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		#endregion

		/// <summary>
		/// Copy the object graph starting at the given source
		/// </summary>
		public static ArrayList CopyFullGraph(ArrayList source)
		{
			// One map is shared across all roots, so an object reachable from several roots is
			// cloned once and stays shared in the copy.
			Hashtable convertedReference = new Hashtable();
			ArrayList clone = new ArrayList();
			foreach(object o in source)
			  clone.Add(DeepCopyObject(o, convertedReference, null));
			return clone;
		}

		/// <summary>
		/// Copy the object graph starting at the given source
		/// </summary>
		public static Hashtable CreateSubGraph(ArrayList source)
		{
			Hashtable subgraph = new Hashtable();
			foreach(object o in source)
				AddToSubGraph(subgraph, o);
			return subgraph;
		}

		/// <summary>
		/// Called by CreateSubGraph
		/// </summary>
		public static void AddToSubGraph(Hashtable subgraph, object obj)
		{
			if(obj == null)
				return;

			// Marking the object before recursing stops cycles and repeat visits.
			if(subgraph.Contains(obj))
				return;
			else
				subgraph.Add(obj, obj);

			if(obj is ArrayList)
				foreach(object o in ((ArrayList)obj))
					AddToSubGraph(subgraph, o);

			else if(obj is Array)
			{
				if(((Array)obj).Rank > 1)
					throw new ArgumentException("AddToSubGraph can only handle Arrays of a single dimension", obj.ToString());

				for(int i=0; i<((Array)obj).Length; i++)
					AddToSubGraph(subgraph, ((Array)obj).GetValue(i));
			}

			FieldInfo[] fields = obj.GetType().GetFields(m_ReflectionFlags);
            
			for(int i = 0; i < fields.Length; i++)
			{
				// Skip if this is a static reference or a reference to a value type
				if(fields[i].IsStatic || fields[i].FieldType.IsValueType)
					continue;

				// This lookup also matches CloneReferenceShallow, which derives from
				// CloneReferenceBoundary, so both kinds stop the subgraph walk.
				object[] attrs = fields[i].GetCustomAttributes(typeof(CloneReferenceBoundary), true);
				if(attrs.Length > 0)
					continue;

				AddToSubGraph(subgraph, fields[i].GetValue(obj));
			}
		}


		/// <summary>
		/// Copy an object graph based on an existing SubGraph object
		/// </summary>
		public static ArrayList CopySubGraph(ArrayList source, Hashtable subgraph)
		{
			Hashtable convertedReference = new Hashtable();
			ArrayList clone = new ArrayList();
			foreach(object o in source)
				clone.Add(DeepCopyObject(o, convertedReference, subgraph));
			return clone;
		}


		#region Private methods

		/// <summary>
		/// Copy the object and all of the references (if it is a reference type such as 
		/// an ArrayList) recursively.
		/// </summary>
		protected static object DeepCopyObject(object source, Hashtable convertmap, Hashtable subgraph)
		{
			// Do no deep copy of nulls
			if(source == null)
				return null;

			// add conversion for subgraph
			if(subgraph != null)
			{	
				// An object outside the subgraph comes back as null, so the field or slot that
				// referred to it is set to null in the copy.
				if(subgraph[source] == null)
					return null;	// shallow copy only
				else
					source = subgraph[source];
			}

			// Now, copy the object if it implements ICloneable
			if(!(source is ICloneable))
				throw new ArgumentException("DeepCopyObject can only copy objects that implement ICloneable", source.ToString());
			
			// Don't copy more than once
			object obj = convertmap[source];
			// The clone is registered before its members are copied, so a cycle back to source
			// finds this clone instead of recursing forever.
			if(obj == null)
			{
				obj = ((ICloneable)source).Clone();
				convertmap.Add(source, obj);
			}
			else
				// we've found a convert, we're done
				return obj;

            Debug.Assert(obj != null, "What do you mean obj is null?");
			// Clone gives a shallow list, which is cleared and refilled with copies. Boxed value
			// types are added as they are, and nulls stay null.
			if(obj is ArrayList)
			{
				((ArrayList)obj).Clear();
				foreach(object o in (ArrayList)source)
				{
					if(o == null || !o.GetType().IsValueType)
						((ArrayList)obj).Add(DeepCopyObject(o, convertmap, subgraph));
					else
						((ArrayList)obj).Add(o);
				}
				return obj;
			}

			// Reference elements are replaced in place. Every non-null reference element must
			// implement ICloneable or ArgumentException is thrown; string does.
			if(obj is Array)
			{
				if(((Array)obj).Rank > 1)
					throw new ArgumentException("DeepCopyObject can only copy Arrays of a single dimension", source.ToString());

				for(int i=0; i<((Array)obj).Length; i++)
				{
					object o = ((Array)obj).GetValue(i);
					if(o == null || !o.GetType().IsValueType)
						((Array)obj).SetValue(DeepCopyObject(o, convertmap, subgraph),i);
				}
				return obj;
			}


			FieldInfo[] fields = source.GetType().GetFields(m_ReflectionFlags);
            
			for(int i = 0; i < fields.Length; i++)
			{
				// Skip if this is a static reference or a reference to a value type, or we're at a boundary
				if(fields[i].IsStatic || fields[i].FieldType.IsValueType || fields[i].GetValue(source) != fields[i].GetValue(obj))
					continue;
				// Only CloneReferenceShallow keeps the shared reference here. A plain
				// CloneReferenceBoundary field is still deep-copied, unless a subgraph excludes
				// its target.
				object[] attrs = fields[i].GetCustomAttributes(typeof(CloneReferenceShallow), true);
				if(attrs.Length > 0)
					continue;

				object val = fields[i].GetValue(source);
				if(val == null)
					continue;
			
				// Do shallow copy for references at boundary, otherwise recursively copy the reference.
				fields[i].SetValue(obj, DeepCopyObject(val, convertmap, subgraph));
			}
			
			return obj;
		}
		#endregion
	}
}
