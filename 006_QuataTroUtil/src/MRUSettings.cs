/*
 * Keeps a most-recently-used list of file paths in eight string fields that Save hands to the base
 * settings class, and exposes them as the Files list. Load copies the fields into Files in order.
 * Save copies Files back, so changes made to Files are kept only after Save runs.
 */
using System.Collections;
using System.Windows.Forms;

namespace QuataTro.Util
{
	public class MRUSettings : CurrentUserSettings
	{
		public string MRU_1;
		public string MRU_2;
		public string MRU_3;
		public string MRU_4;
		public string MRU_5;
		public string MRU_6;
		public string MRU_7;
		public string MRU_8;

		private ArrayList m_Files;

		public ArrayList Files
		{
			get { return m_Files; }
		}

		public MRUSettings(string key) : base(key)
		{
			MRU_1 = "";
			MRU_2 = "";
			MRU_3 = "";
			MRU_4 = "";
			MRU_5 = "";
			MRU_6 = "";
			MRU_7 = "";
			MRU_8 = "";

			m_Files = new ArrayList(8);

			Load();
		}

		public MRUSettings() : base(Application.ProductName+@"\MRUFiles")
		{
			MRU_1 = "";
			MRU_2 = "";
			MRU_3 = "";
			MRU_4 = "";
			MRU_5 = "";
			MRU_6 = "";
			MRU_7 = "";
			MRU_8 = "";

			m_Files = new ArrayList(8);

			Load();
		}

		public MRUSettings(string key, string productName) : base(key, productName)
		{
			MRU_1 = "";
			MRU_2 = "";
			MRU_3 = "";
			MRU_4 = "";
			MRU_5 = "";
			MRU_6 = "";
			MRU_7 = "";
			MRU_8 = "";

			m_Files = new ArrayList(8);

			Load();
		}

		public override void Load()
		{
			base.Load();

			// After Load, Files always holds eight entries, with blank slots included.
			m_Files.Clear();
			m_Files.Add(MRU_1);
			m_Files.Add(MRU_2);
			m_Files.Add(MRU_3);
			m_Files.Add(MRU_4);
			m_Files.Add(MRU_5);
			m_Files.Add(MRU_6);
			m_Files.Add(MRU_7);
			m_Files.Add(MRU_8);
		}

		public override void Save()
		{
			// Entries beyond Count are saved as empty strings, and entries past the eighth are not
			// saved at all.
			if (m_Files.Count > 0)
				MRU_1 = (string)m_Files[0];
			else
				MRU_1 = string.Empty;
			if (m_Files.Count > 1)
				MRU_2 = (string)m_Files[1];
			else
				MRU_2 = string.Empty;
			if (m_Files.Count > 2)
				MRU_3 = (string)m_Files[2];
			else
				MRU_3 = string.Empty;
			if (m_Files.Count > 3)
				MRU_4 = (string)m_Files[3];
			else
				MRU_4 = string.Empty;
			if (m_Files.Count > 4)
				MRU_5 = (string)m_Files[4];
			else
				MRU_5 = string.Empty;
			if (m_Files.Count > 5)
				MRU_6 = (string)m_Files[5];
			else
				MRU_6 = string.Empty;
			if (m_Files.Count > 6)
				MRU_7 = (string)m_Files[6];
			else
				MRU_7 = string.Empty;
			if (m_Files.Count > 7)
				MRU_8 = (string)m_Files[7];
			else
				MRU_8 = string.Empty;

			base.Save();
		}
		
		/// <summary>
		/// RemoveMRUList also drops the entry at index 7, so inserting at the front keeps the list
		/// at eight entries. A path that is already present moves to the front instead of appearing
		/// twice.
		/// </summary>
		public void AddToMRUList(string path)
		{
			RemoveMRUList(path);
			this.Files.Insert(0, path);
			this.Save();
		}
		
		public void RemoveMRUList(string path)
		{
			for (int i = 0; i < this.Files.Count && i < 8; i++)
			{
				string testFile = (string)this.Files[i];
				// The comparison ignores case. Index 7 is always removed, and the i-- makes the
				// loop re-test the entry that slides into that index, so with ten entries every
				// entry from index 7 onward is dropped.
				if (string.Compare(testFile, path, true) == 0 || i == 7)
				{
					this.Files.RemoveAt(i);
					i--;
				}
			}
		}
	}
}
