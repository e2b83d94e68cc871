/*
 * Models a node in a browse tree of named items, each flagged as a directory or not, holding a
 * child list and a parent link. Assigning List reparents every child, and FullPath climbs the
 * parent links to join names with the shared Separator. Only a node's name and directory flag are
 * written by GetBytes and read back by the byte-array constructor; its children and parent are
 * not. Compare orders items by name ignoring case, in the direction set through the static
 * ListSortDirection, which all instances share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QuataTro.Automation
{
    public class BrowseItem
    {
        public static string Separator = "\\";
        private static ListSortDirection SortDirection;
        private static int DirectionMultiplier;

        public static ListSortDirection ListSortDirection
        {
            get
            {
                return SortDirection;
            }
            set
            {
                SortDirection = value;
                // Compare multiplies its result by this value, so setting Descending reverses the
                // order of any list sorted with Compare.
                DirectionMultiplier = (SortDirection == ListSortDirection.Ascending) ? 1 : -1;
            }
        }
        private bool m_IsDir;
        private List<BrowseItem> m_List;
        private BrowseItem m_Parent;
        private string m_Name = "";

        public BrowseItem Parent
        {
            get {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// Example: a root "C:" with child "dir" that holds "f" gives "C:\dir\f"; a node without a
        /// parent yields just its own name.
        /// </summary>
        public string FullPath
        {
            get
            {
                if (m_Parent == null)
                {
                    return this.m_Name;
                }
                else
                {
                    BrowseItem p = m_Parent;
                    string path = this.m_Name;
                    while (p != null)
                    {
                        path = p.Name + Separator + path;
                        p = p.Parent;
                    }
                    return path;
                }
            }
        }
        public BrowseItem(bool isdir, string name)
        {
            m_IsDir = isdir;
            m_Name = name;
            m_List = new List<BrowseItem>();
            m_Parent = null;
        }

        public List<BrowseItem> List
        {
            get { return m_List; }
            // Every assigned item gets this node as its Parent, so FullPath on the children
            // follows the new tree.
            set { m_List = value; foreach (BrowseItem b in m_List) { b.Parent = this; } }
        }

        public bool IsDir
        {
            get { return m_IsDir; }
            set { m_IsDir = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Reads the layout GetBytes writes: a 4-byte UTF-8 byte count, the name bytes, then one
        /// byte for the directory flag. Marshal.SizeOf of the boxed int length is 4, which steps
        /// past the prefix.
        /// </summary>
        public BrowseItem(byte[] bytes)
        {
            int i = 0;
            int len = BitConverter.ToInt32(bytes, 0);
            i += Marshal.SizeOf(m_Name.Length);
            m_Name = Encoding.UTF8.GetString(bytes, i, len);
            i += len;
            m_IsDir = BitConverter.ToBoolean(bytes, i);
            i += sizeof(bool);
        }

        /// <summary>
        /// Size of the GetBytes output: 4 for the length prefix, plus the UTF-8 byte count of the
        /// name, plus 1 for the flag. For example, the name "ab" gives 7.
        /// </summary>
        public UInt32 Sizeof()
        {
            int len = 0;
            len += Marshal.SizeOf(m_Name.Length);
            len += Encoding.UTF8.GetByteCount(m_Name);
            len += sizeof(bool);
            return (UInt32)len;
        }

        public override string ToString()
        {
            return String.Format("Isdir :{0}, Name:{1}", m_IsDir, m_Name);
        }

        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Sizeof()];
            byte[] cpy;
            int i = 0;
            cpy = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(m_Name));
            cpy.CopyTo(bytes, i);
            i += cpy.Length;
            cpy = Encoding.UTF8.GetBytes(m_Name);
            cpy.CopyTo(bytes, i);
            i += cpy.Length;
            cpy = BitConverter.GetBytes(m_IsDir);
            cpy.CopyTo(bytes, i);
            i += cpy.Length;
            return bytes;
        }

        public static int Compare(BrowseItem x, BrowseItem y)
        {
            // Invariant-culture, case-insensitive name comparison whose signature fits a
            // Comparison<BrowseItem> for List.Sort.
            return (String.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase) * DirectionMultiplier);
        }
    }
}
