using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace QuataTro.Util
{

	/// <summary>
	/// Image list indexed in step with m_Types: entry n in m_Types is image n.
	/// </summary>
	public class TypeImages
	{
		enum SHGFI : int
		{
			SHGFI_ICON = 0x000000100,     // get icon
			SHGFI_DISPLAYNAME = 0x000000200,     // get display name
			SHGFI_TYPENAME = 0x000000400,     // get type name
			SHGFI_ATTRIBUTES = 0x000000800,     // get attributes
			SHGFI_ICONLOCATION = 0x000001000,     // get icon location
			SHGFI_EXETYPE = 0x000002000,     // return exe type
			SHGFI_SYSICONINDEX = 0x000004000,     // get system icon index
			SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon
			SHGFI_SELECTED = 0x000010000,     // show icon in selected state
			SHGFI_ATTR_SPECIFIED = 0x000020000,     // get only specified attributes
			SHGFI_LARGEICON = 0x000000000,     // get large icon
			SHGFI_SMALLICON = 0x000000001,     // get small icon
			SHGFI_OPENICON = 0x000000002,     // get open icon
			SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon
			SHGFI_PIDL = 0x000000008,     // pszPath is a pidl
			SHGFI_USEFILEATTRIBUTES = 0x000000010     // use passed dwFileAttribute
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct ShFileInfo
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			/// <summary>
			/// 260 and 80 match the fixed char buffer sizes of the Win32 SHFILEINFO struct; other
			/// sizes break marshalling.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string displayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)] 
			public string typeName;
		};

		[DllImport("shell32.dll")]
		static extern uint SHGetFileInfo(string name, uint attr, ref ShFileInfo psfi, uint cbFileInfo, uint uFlags);

		[DllImport("user32.dll")]
		static extern bool DestroyIcon(IntPtr hIcon);

		public ImageList ImageList
		{
			get { return m_Images; }
		}

		public TypeImages()
		{
			m_Images = new ImageList();
			m_Images.ColorDepth = ColorDepth.Depth8Bit;
			m_Images.TransparentColor = Color.Transparent;

			m_Types = new ArrayList();
		}

		// returns index of image given object or telltale string description.
		public int GetIndex(object o)
		{
			Type t;
			if (o is string)
			{
				string s = o as string;

				int i = -1;
				for (int n = 0; n < m_Types.Count; n++)
				{
					string ss = m_Types[n] as string;
					// String keys match without regard to case; other objects match by their exact
					// runtime type.
					if (ss != null && string.Compare(ss, s, true) == 0)
					{
						i = n;
						break;
					}
				}
				return i;
			}
			else
			{
				t = o.GetType();
				return m_Types.IndexOf(t);
			}
		}

		public int GetIndex(object o, Bitmap bmp)
		{
			// get current image index, if it already exists
			int index = GetIndex(o);

			// if it doesn't exist, add it.
			if (index < 0)
			{
				// The new index is the count before adding, which stays valid only while types and
				// images are added together.
				index = m_Types.Count;

				if (o is string)
					m_Types.Add(o);
				else
				{
					Type t = o.GetType();
					m_Types.Add(t);
				}

				m_Images.Images.Add(bmp);
			}
			return index;
		}

		public static Bitmap GetFileIcon( string path )
		{
			ShFileInfo info = new ShFileInfo();			
			// No size flag is passed, so the shell's large icon is requested.
			uint ret = SHGetFileInfo( path, 0, ref info, (uint)Marshal.SizeOf(info), (uint)SHGFI.SHGFI_ICON);
		
			if ( ret == 0 )
				return null;

			// The HICON from the shell is destroyed once the bitmap holds a copy.
			Bitmap bitmap = Bitmap.FromHicon( info.hIcon );			
			DestroyIcon( info.hIcon );
			return bitmap;
		}

		private ImageList m_Images;
		private ArrayList m_Types;
		
	}
}
