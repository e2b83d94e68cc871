using System;
using System.Collections;

namespace QuataTro.Util
{
    /// <summary>
    /// Summary description for Stack.
    /// </summary>
    public class StackEx : Stack
    {
        /// <summary>
        /// Construct a new Stack with default capacity and growth.
        /// </summary>
        public StackEx()
            : base(100)
        {
            // m_Capacity is the logical bound enforced by Push, separate from the base class's
            // storage capacity.
            m_Capacity = 100;
        }

        /// <summary>
        /// Construct a stack by copying existing data from any ICollection.
        /// Initial capacity and growth are adjusted to the size of the collection.
        /// </summary>
        /// <param name="coll">collection to copy data from</param>
        public StackEx(ICollection coll)
            : base(coll)
        {
            // A stack built from a collection starts full, so the next Push already drops the
            // oldest item.
            m_Capacity = coll.Count;
        }

        /// <summary>
        /// Construct a new Stack defining initial capacity but using the 
        /// default growth.
        /// </summary>
        /// <param name="capacity">defines the initial capacity</param>
        public StackEx(int capacity)
            : base(capacity) 
        {
            m_Capacity = capacity;
        }


        /// <summary>
        /// Push an object on the top of the stack.
        /// </summary>
        /// <param name="obj">object to push</param>
        /// <exception cref="InvalidOperationException">
        /// thrown if a problem occurs trying to increase
        /// the size of the stack.
        /// </exception>
        public override void Push(object obj)
        {
            // When full, the bottom (oldest) item is discarded: ToArray lists top first, so
            // pushing indices capacity-2 down to 0 rebuilds the stack without the last one. With
            // capacity 0, Count is never below it, so this runs and the loop starts at -2 and pushes nothing.
            if (this.Count >= m_Capacity)
            {
                object[] keep = ToArray();
                this.Clear();
                for (int i = m_Capacity-2; i >= 0; i--)
                    base.Push(keep[i]);
            }

            base.Push(obj);
        }

        /// <summary>
        /// Capacity
        /// </summary>
        public int Capacity
        {
            get
            {
                return m_Capacity;
            }

            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                if (value < m_Capacity)
                {
                    object[] keep = ToArray();
                    this.Clear();
                    // Shrinking keeps the newest items: e.g. 5 items cut to capacity 3 keeps the
                    // top three in their original order.
                    for (int i = Math.Min(value, keep.Length)-1; i >= 0; i--)
                        base.Push(keep[i]);
                }

                m_Capacity = value;
            }
        }
        private int m_Capacity;
    }
}
