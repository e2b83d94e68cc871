using System;
using System.Collections;
using System.Collections.Generic;


namespace QuataTro.Util
{
	//
	// Summary:
	//     Provides several static methods for sorting arrays.
	public abstract class Sort
	{
		//=========================================
		//		Methods dealing with data specified via IComparer objects
		//=========================================

		//
		// Summary:
		//		Only fastest for small sets of data.
		/// <include file='XMLDoc.xml' path='MyDoc/Methods[@name="InsertionSort(Array,IComparer)"]/*'/>
		public static void InsertionSort(Array data, IComparer comparer)
		{
            using (new CodeTimer("Sort.InsertionSort of " + data.Length + " elements"))
            {
                // Each pass lifts element i out, shifts larger predecessors one slot right and
                // drops it into the gap. The strict "> 0" never moves equal elements past each
                // other, so the sort is stable. Worst case is about n*n/2 comparisons.
                for (int i = 1; i < data.Length; i++)
                {
                    int j = i;
                    Object tmp = data.GetValue(i);
                    while (j > 0 && comparer.Compare(data.GetValue(j - 1), tmp) > 0)
                    {
                        data.SetValue(data.GetValue(j - 1), j);
                        j--;
                    }
                    data.SetValue(tmp, j);
                }
            }
		}

		//=========================================
		//	Methods dealing with data containing IComparable elements
		//=========================================
		/// <include file='XMLDoc.xml' path='MyDoc/Methods[@name="InsertionSort(Array,IComparable[])"]/*'/>
		public static void InsertionSort(IComparable[] data)
		{
            using (new CodeTimer("Sort.InsertionSort of " + data.Length + " elements"))
            {
                for (int i = 1; i < data.Length; i++)
                {
                    int j = i;
                    IComparable tmp = data[i];
                    // Elements must be non-null, because CompareTo is called on them.
                    while (j > 0 && data[j - 1].CompareTo(tmp) > 0)
                    {
                        data[j] = data[j - 1];
                        j--;
                    }
                    data[j] = tmp;
                }
            }
		}
		
	}

	/// <summary>
	/// Generic version of the standard sorts (see Sort class)
	/// </summary>
	public abstract class Sort<T>
	{
		/// <include file='XMLDoc.xml' path='MyDoc/Methods[@name="InsertionSort(IList&lt;T&gt;, IComparer&lt;T&gt;)"]/*'/>
		public static void InsertionSort(IList<T> data, IComparer<T> comparer)
		{
            using (new CodeTimer("Sort.InsertionSort of " + data.Count + " elements"))
            {
                for (int i = 1; i < data.Count; i++)
                {
                    int j = i;
                    T tmp = data[i];
                    while (j > 0 && comparer.Compare(data[j - 1], tmp) > 0)
                    {
                        data[j] = data[j - 1];
                        j--;
                    }
                    data[j] = tmp;
                }
            }
		}


		/// <summary>
		/// Sorts the inclusive range [indexLo, indexHi] in place; equal elements may change order.
		/// Ranges of one element return at once, and two-element ranges are ordered with a single
		/// compare.
		/// </summary>
		private static void DoQuickSort(IList<T> data, int indexLo, int indexHi, IComparer<T> comparer)
		{		
			int lo = indexLo;
			int hi = indexHi;
			if(lo >= hi)
				return;

			if(lo == hi - 1)
			{
				if(comparer.Compare(data[lo], data[hi]) > 0)
				{
					T tmp = data[lo];
					data[lo] = data[hi];
					data[hi] = tmp;
				}
				return;
			}
			// The middle element is the pivot and is parked in the last slot while the rest is
			// partitioned.
			T pivot = data[(lo + hi) / 2];

			// put pivot at end of list outside of loop
			data[(lo + hi) / 2] = data[hi];
			data[hi] = pivot;

			// for loop just to clarify algorithm
			for(; ;)
			{
				// lo skips elements not greater than the pivot, and hi skips elements not less
				// than it. When they meet, data[hi] is either the pivot itself or an element
				// greater than it, so moving it to the end keeps the partition valid.
				while(comparer.Compare(data[lo], pivot) <= 0 && lo < hi)
					++lo;
				while(comparer.Compare(pivot, data[hi]) <= 0 && lo < hi)
					--hi;
				if(lo < hi)
				{
					T tmp = data[lo];
					data[lo] = data[hi];
					data[hi] = tmp;
				}
				else
					break;
			}
			// switch pivot back to middle
			data[indexHi] = data[hi];
			data[hi] = pivot;
			// now sort sublists
			DoQuickSort(data, indexLo, lo-1, comparer);
			DoQuickSort(data, hi+1, indexHi, comparer);
		}

        /// <include file='XMLDoc.xml' path='MyDoc/Methods[@name="QuickSort(IList&lt;T&gt;, IComparer&lt;T&gt;)"]/*'/>
		public static void QuickSort(IList<T> data, IComparer<T> comparer)
		{
			// For an empty or single-element list the range is (0, -1) or (0, 0), which returns
			// immediately.
			DoQuickSort(data, 0, data.Count-1, comparer);
		}		
	}

}
