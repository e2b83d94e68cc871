/*
 * Renders a DataTable as HTML report pages whose column headers link to further pages. There is
 * one page for each combination of visible columns, sort column and sort order. Each page name is
 * registered in fileHash with a ReportHtmlFileInfo holding its settings, while
 * curDisplayProperties holds the settings being rendered. When a page renders, getXYZUrl works out
 * the settings each sort, hide or show link leads to, then reuses a registered page with equal
 * settings or writes a placeholder file for a new one; OpenLink later fills that page with the
 * grid. Files live under fileDir and are deleted on disposal, while SaveFileToDisk and
 * NewReportContents render to memory instead.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;

namespace QuataTro.Util
{
	/// <summary>
	/// This is only to be used on the client side of things.
	/// Be sure to update the application of this if any file names change.
	/// </summary>
    public class ReportHtmlGenerator : IDisposable
	{
		#region Privates
		[DllImport("Kernel32")]
		private extern static Boolean CloseHandle(IntPtr handle);
		/// <summary>
		/// Keys are bare file names relative to fileDir; values are each page's ReportHtmlFileInfo
		/// settings, whose ContainsData flag is set once the grid has been written.
		/// </summary>
		private Hashtable fileHash;
		private DataTable dataTable;
		/// <summary>
		/// Settings used by the next render; createNewFile points this at the registered object
		/// itself, so later changes here also change that entry.
		/// </summary>
		private ReportHtmlFileInfo curDisplayProperties;
		private string  defaultFileContents;
		private string  fileDir;
		private bool disposed;
		private bool controlColumnVisibility = true;
		/// <summary>
		/// Cache for NewReportContents; once filled it is returned as is.
		/// </summary>
		private System.Text.StringBuilder m_HtmlText;
		#endregion

		#region Constructors and Destructor	
        public ReportHtmlGenerator()
		{
			// Paths are built by plain concatenation with fileDir, so any directory used here or
			// set through FileDirectory needs its trailing separator.
			fileDir = FileUtils.GetTempPath();
            m_HtmlText = new System.Text.StringBuilder();
			fileHash = new Hashtable();
			dataTable = new DataTable();
			curDisplayProperties = new ReportHtmlFileInfo();
		}
		#endregion

		#region Methods
		public void Dispose()
		{
			this.Dispose(true);
		}
		/// <summary>
		/// Deletes every registered file under fileDir; the DataTable is disposed only on an
		/// explicit Dispose call, not from the finalizer.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if(!this.disposed)
			{
				if(disposing)
				{
					dataTable.Dispose();
				}

				foreach(string fileName in fileHash.Keys)
				{
					File.Delete(fileDir + fileName);
				}				
			}
			this.disposed = true;
		}
		~ReportHtmlGenerator()
		{
			this.Dispose(false);
		}
		#endregion

		#region Properties
        private ReportDataGrid m_grid;
        private DataView m_view;
        private System.Web.UI.WebControls.Table m_ShowHidden;
		public string FileDirectory
		{
			get
			{
				return fileDir;
			}
			set
			{
				// Moves each registered file from the old directory to the new one; a failed move
				// is ignored, so that file stays behind while fileDir still changes.
				string oldDir = fileDir;
				string newDir = value;
				
				// fix all previous instances of this file
				foreach(string fileName in fileHash.Keys)
				{
					try
					{
						File.Move(oldDir + fileName, newDir + fileName);
					}
					catch
					{
					}
				}
				
				fileDir = value;
			}
		}
		public DataTable DataTable
		{
			get
			{
				return dataTable;
			}
			set
			{
				// Every column of the new table is appended to the display list without clearing
				// it, so all columns start out visible.
				dataTable = value;

				// decide which columns will be shown in the beginning
				foreach(DataColumn col in dataTable.Columns)
				{
					curDisplayProperties.Columns.Add(col.ColumnName);
				}
			}
		}
		public string DefaultFileContents
		{
			get
			{
				return defaultFileContents;
			}
			set
			{
				// Only registered files not yet filled by createNewFile are rewritten with the new
				// contents, so rendered pages are kept.
				defaultFileContents = value;
				
				foreach(string fileName in fileHash.Keys)
				{
					if(!FileContainsData(fileName))
					{
						try
						{	
							using (StreamWriter toHtml = File.CreateText(fileDir + fileName))
							{
								toHtml.Write(defaultFileContents);
							}
						}	
						catch
						{
						}
					}
				}
			}
		}
		public bool ControlColumnVisibility
		{
			get
			{
				return controlColumnVisibility;
			}
			set
			{
				controlColumnVisibility = value;
			}
		}
		#endregion

		#region Data Display Settings

        public void SetColumns(string newFilter)
        {
            // The previous list is replaced, and each name has all spaces stripped, so "A, B"
            // gives A and B.
            string[] columns = newFilter.Split(new char[] { ',' });

            if (columns.Length < 1)
                return;

            curDisplayProperties.Columns.Clear();

            foreach (string column in columns)
            {
                curDisplayProperties.Columns.Add(column.Replace(" ", string.Empty));
            }

            return;
        }
		public void RemoveColumn(string colName)
		{
			curDisplayProperties.Columns.Remove(colName);
		}
		public void SortBy(string colName)
		{
			// Only a column already in the display list can become the sort column; other names
			// are ignored.
			if(curDisplayProperties.Columns.Contains(colName))
			{
				curDisplayProperties.SortBy = colName;
			}
		}

		#endregion

		#region Public File Functions
		public string NewReport()
		{
			// GetTempFileName creates an empty file, which is deleted because only its name is
			// used. The name then gets an .aspx extension and "tmp" replaced by "Report" before
			// being reduced by GetFileNameFromUrl.
			string fileName = FileUtils.GetTempFileName();
			File.Delete(fileName);

		    fileName = Path.ChangeExtension(fileName, ".aspx");
			fileName = fileName.Replace("tmp", "Report");
			fileName = ReportHtmlFileInfo.GetFileNameFromUrl(fileName);

            // Placeholder contents for link target files that getXYZUrl creates later; its link
            // points back to this first report.
            defaultFileContents = "<html><body><h3 id=\"message\">There was an internal error.</h3>";
			defaultFileContents += "<a href=\"" + fileName + "\">Return to report</a></body></html>";

			// save info into case
			ReportHtmlFileInfo fileInfo = curDisplayProperties.Copy();
			// The page keeps a copy, so later changes to curDisplayProperties don't alter it;
			// Hashtable.Add throws if the name is already registered.
			fileHash.Add(fileName, fileInfo);

			//create the file
			if(OpenLink(fileName))
				return fileName;
			else
				return null;
		}

        public string NewReportContents()
        {
            createNewHtml();
            return m_HtmlText.ToString();
        }

		public bool OpenLink(string url)
		{
			// A page already rendered is returned as is, and an unregistered name makes
			// createNewFile return false.
			string fileName = ReportHtmlFileInfo.GetFileNameFromUrl(url);
		
			// If the HTML contains data, do not override it
			if(FileContainsData(fileName))
				return true;
			else
				return createNewFile(fileName);
		}
		#endregion

		#region Helper Methods
		protected bool fileExists(string fileName)
		{
			return fileHash.ContainsKey(fileName);
		}
		public bool FileContainsData(string fileName)
		{
			if(!fileExists(fileName))
				return false;
			
			if(!((ReportHtmlFileInfo)fileHash[fileName]).ContainsData)
				return false;

			return true;
		}
		/// <summary>
		/// Returns the name of a registered page whose sort column, sort order and column set all
		/// equal curDisplayProperties, or null. Both column lists are sorted in place before
		/// comparing, so their order changes as a side effect.
		/// </summary>
		protected string fileWithCurrentSettingsExists()
		{	
			// If exact match, return true
			foreach(string fileName in fileHash.Keys)
			{
				ReportHtmlFileInfo curInfo = (ReportHtmlFileInfo)fileHash[fileName];
				if(curInfo.SortBy == curDisplayProperties.SortBy &&
					curInfo.SortOrder == curDisplayProperties.SortOrder &&
					curInfo.Columns.Count == curDisplayProperties.Columns.Count)
				{
					curInfo.Columns.Sort();
					curDisplayProperties.Columns.Sort();
					bool equal = true;
					for(int i = 0; i < curInfo.Columns.Count; i++)
					{
						if(!object.Equals(curInfo.Columns[i], curDisplayProperties.Columns[i]))
						{
							equal = false;
						}
					}
					
					if(equal)
						return fileName;
				}
			}
			
			return null;
		}

		protected bool createNewFile(string fileName)
		{
			if(FileContainsData(fileName))
			{
				return true;
			}

			// Rendering needs the page's stored settings, so an unregistered name fails without
			// writing anything.
			if(!fileExists(fileName))
				return false;

			// Set the current fileName to use this properties
			curDisplayProperties = (ReportHtmlFileInfo)fileHash[fileName];

			// Binding and link generation read curDisplayProperties, and link generation may
			// register and write new placeholder files.
			BindAndLoadGrid();

			try
			{
				FileInfo fileInfo = new FileInfo(fileDir + fileName);
				StreamWriter toHtml = fileInfo.CreateText();

				HtmlTextWriter output = new HtmlTextWriter(toHtml);
                output.WriteFullBeginTag("html");
                output.WriteFullBeginTag("body");
				
				// The show-hidden-columns bar is rendered both above and below the grid.
				if(controlColumnVisibility)
					m_ShowHidden.RenderControl(output);

                m_grid.RenderControl(output);

				if(controlColumnVisibility)
					m_ShowHidden.RenderControl(output);
				
				output.WriteEndTag("body");
				output.WriteEndTag("html");

				output.Flush();
				output.Close();
				toHtml.Close();
			}
			catch(Exception)
			{
				// On any failure ContainsData stays false, so a later OpenLink tries again.
				return false;
			}

			((ReportHtmlFileInfo)fileHash[fileName]).ContainsData = true;
			return true;
		}

        protected bool createNewHtml()
        {
            // Only the first call renders; later calls return the cached text even if the settings
            // or data have changed.
            if (m_HtmlText.Length > 0)
            {
                return true;
            }

            BindAndLoadGrid();

            try
            {
                TextWriter toHtml = new StringWriter(m_HtmlText);

                HtmlTextWriter output = new HtmlTextWriter(toHtml);
                output.WriteFullBeginTag("html");
                output.WriteFullBeginTag("body");

                if (controlColumnVisibility)
                    m_ShowHidden.RenderControl(output);

                m_grid.RenderControl(output);

                if (controlColumnVisibility)
                    m_ShowHidden.RenderControl(output);

                output.WriteEndTag("body");
                output.WriteEndTag("html");

                output.Flush();
                output.Close();
                toHtml.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
		
		private void BindAndLoadGrid()
		{
			m_grid = new ReportDataGrid();
			// Works on a copy of the table, because columns are removed and renamed for display.
			m_view = new DataView(dataTable.Copy());

			// The sort column is checked before makeColumnHeaderLinks renames the columns, and the
			// default sort applies when it is absent. For example, SortBy "Date" with Descending
			// gives Sort "Date DESC".
			if(m_view.Table.Columns.Contains(curDisplayProperties.SortBy))
			{
				if(curDisplayProperties.SortOrder == DataGridSortOrder.Descending)
					m_view.Sort = curDisplayProperties.SortBy + " DESC";
				else
					m_view.Sort = curDisplayProperties.SortBy;
			}
			else
				m_view.ApplyDefaultSort = true;
			
			// Removal must come first, since it matches plain column names that
			// makeColumnHeaderLinks replaces with link markup.
			removeColumnsForView(m_view);
			makeColumnHeaderLinks();

			m_grid.DataSource = m_view;
			m_grid.DataBind();

			// Built from the full source table, so it can list columns removed from the view
			// above.
			m_ShowHidden = getTableForHiddenFields();
		}
		protected void removeColumnsForView(DataView view)
		{
			DataTable dt = view.Table;
			ReportHtmlFileInfo copyPD = curDisplayProperties.Copy();

			for(int i = 0; i < dt.Columns.Count; i++)
			{
				// With an empty display list no column is removed. Removing at i shifts the next
				// column into slot i, so i is stepped back: with columns A, B, C and list {A, C},
				// B is removed at i=1 and C is then checked at i=1.
				if(curDisplayProperties.Columns.Count > 0 &&
					!curDisplayProperties.Columns.Contains(dt.Columns[i].ColumnName) &&
					dt.Columns.CanRemove(dt.Columns[i]))
				{
					dt.Columns.RemoveAt(i);
					i--;
				}
			}
		}
		protected void makeColumnHeaderLinks()
		{
			DataTable dt = m_view.Table;
			ReportHtmlFileInfo copyPD = curDisplayProperties.Copy();
            
			// Each column name becomes the HTML of its sort and hide links, and the grid binds to
			// these renamed columns.
			for(int i = 0; i < dt.Columns.Count; i++)
			{
				string colName = dt.Columns[i].ColumnName;

				string sortURL = getSortUrl(colName);

				string hideURL = String.Empty;
				if (controlColumnVisibility)
					hideURL = getHideUrl(colName);
						
				dt.Columns[i].ColumnName = getColumnHeaderLink(colName, sortURL, hideURL);
			}
		}
		protected string getSortUrl(string colName)
		{
			return getXYZUrl(colName, "sort");
		}
		protected string getHideUrl(string colName)
		{
			return getXYZUrl(colName, "hide");
		}
		protected string getShowUrl(string colName)
		{
			return getXYZUrl(colName, "show");
		}
		private string getXYZUrl(string colName, string urlType)
		{
			// Save our current properties
			ReportHtmlFileInfo saveProp = curDisplayProperties.Copy();
			// Changes below go to a fresh copy, and the saved copy is put back before returning,
			// so the page being rendered keeps its own settings.
			curDisplayProperties = curDisplayProperties.Copy();

			switch(urlType)
			{
				case "sort":
					// The link on the current ascending sort column leads to descending; every
					// other link leads to ascending. With Name sorted ascending, Name's link sorts
					// Name descending and Date's link sorts Date ascending.
					if(curDisplayProperties.SortOrder == DataGridSortOrder.Ascending &&
						curDisplayProperties.SortBy == colName)
					{
						curDisplayProperties.SortOrder = DataGridSortOrder.Descending;
					}
					else
					{
						curDisplayProperties.SortOrder = DataGridSortOrder.Ascending;
					}

					curDisplayProperties.SortBy = colName;
					break;
				case "hide":
					curDisplayProperties.Columns.Remove(colName);
					// Hiding or showing a column resets the sort to EntryNo ascending.
					curDisplayProperties.SortBy = "EntryNo";
					curDisplayProperties.SortOrder = DataGridSortOrder.Ascending;
					break;
				case "show":
					curDisplayProperties.Columns.Add(colName);
					curDisplayProperties.SortBy = "EntryNo";
					curDisplayProperties.SortOrder = DataGridSortOrder.Ascending;
					break;
				
				default:
					return null;
			}

			// Pages with equal settings are shared, so repeated links don't create new files.
			string fileName = fileWithCurrentSettingsExists();

			// If no exact match (display properties), then create new
			if(fileName == null)
			{
				fileName = FileUtils.GetTempFileName();
				File.Delete(fileName);
                fileName = Path.ChangeExtension(fileName, ".aspx");
				fileName = fileName.Replace("tmp", "Report");
				fileName = ReportHtmlFileInfo.GetFileNameFromUrl(fileName);

				// create an empty file to forward back to the main page
				using(TextWriter defaultFile = (new FileInfo(fileDir + fileName)).CreateText())
				{
					defaultFile.Write(defaultFileContents);
					defaultFile.Close();
				}

				// Registered with a copy and ContainsData unset, which lets OpenLink fill the page
				// later.
				fileHash.Add(fileName, curDisplayProperties.Copy());
			}
			
			// Point back to the old curDisplayProperties
			curDisplayProperties = saveProp;
    
			// Return an non-absolute URL of where the file is
			return fileName;
		}
        protected string getColumnHeaderLink(string colName, string sortFile, string hideFile)
        {
            string arrow = String.Empty;
            // Only the current sort column gets the extra span, with its character chosen by sort
            // order.
            if (colName == curDisplayProperties.SortBy)
            {
                arrow = "<span style=\"font-family: webdings; font-size: XSmall\">";
                if (curDisplayProperties.SortOrder == DataGridSortOrder.Descending)
                {
                    arrow += "6";
                }
                else
                {
                    arrow += "5";
                }
                arrow += "</span>";
            }
            string toReturn = String.Empty;

            using (System.Web.UI.WebControls.HyperLink linkVis = new HyperLink())
            {
                // Controls for visible (FIRST) column	
                linkVis.ForeColor = Color.White;
                linkVis.Font.Size = FontUnit.XSmall;
                linkVis.Font.Bold = true;
                linkVis.Style["text-decoration"] = "none";
                linkVis.Text = arrow + colName;
                linkVis.NavigateUrl = sortFile;

                // the hidden column
                using (HyperLink linkHide = new HyperLink())
                {

                    // Controls for invisible (SECOND) column
                    linkHide.ForeColor = Color.White;
                    linkHide.Font.Size = FontUnit.XXSmall;
                    linkHide.Style["text-decoration"] = "none";
                    linkHide.Style["font-weight"] = "lighter";
                    // Without a hide URL the hide link has no text, so nothing visible is rendered
                    // for it.
                    if (hideFile != String.Empty)
                        linkHide.Text = "[Hide]";
                    linkHide.NavigateUrl = hideFile;

                    using (StringWriter sw = new StringWriter())
                    {
                        // Now render our controls into one string to return 
                        HtmlTextWriter htmlTW = new HtmlTextWriter(sw);
                        linkVis.RenderControl(htmlTW);
                        // Both links are rendered into one string, separated by a space.
                        htmlTW.Write(" ");
                        linkHide.RenderControl(htmlTW);

                        toReturn = sw.GetStringBuilder().ToString();
                    }
                }
            }

            return toReturn;
        }

		protected Table getTableForHiddenFields()
		{
			bool fHidden = false;			
			Table ht = new Table();

			#region Hidden Columns HTML
			ht.BackColor = Color.Gainsboro;
			ht.BorderStyle = BorderStyle.Solid;
			ht.BorderColor = Color.Black;
			ht.BorderWidth = Unit.Pixel(1);
			ht.Width = Unit.Percentage(100);

			TableRow hRow = new TableRow();
			TableCell hCell = new TableCell();
			hCell.Font.Size = FontUnit.XSmall;
			hCell.Font.Name = "Arial";
			hCell.Font.Bold = true;
			hCell.Text = "Show hidden columns: ";

			HyperLink linkIn = null;

			// Every source column missing from the display list gets a link to the page that shows
			// it again.
			foreach(DataColumn dc in dataTable.Columns)
			{
				if(!curDisplayProperties.Columns.Contains(dc.ColumnName))
				{
					fHidden = true;
					hCell.Text += "[ ";
					// Get the hyperlink controls
					linkIn = new HyperLink();
					linkIn.Font.Name = "Verdana";
					linkIn.Font.Size = FontUnit.XSmall;
					linkIn.ForeColor = Color.Brown;
					linkIn.Style["font-weight"] = "lighter";
					linkIn.Style["text-decoration"] = "none";
					linkIn.NavigateUrl = getShowUrl(dc.ColumnName);
					linkIn.Text = dc.ColumnName;
					
					using(StringWriter sw = new StringWriter())
					{
						HtmlTextWriter htmlTW = new HtmlTextWriter(sw);
						linkIn.RenderControl(htmlTW);
						hCell.Text += sw.GetStringBuilder().ToString();
						sw.Close();
					}


					hCell.Text += " ] ";
				}
			}
		
			hRow.Cells.Add(hCell);
			ht.Rows.Add(hRow);
		
			// When no column is hidden the table is invisible, so rendering it emits nothing.
			ht.Visible = fHidden;
			#endregion

			if(linkIn != null)
				linkIn.Dispose();
			
			return ht;

		}
		public bool HasData()
		{
			bool toReturn = false;
			// True only when a table is set, it has rows and at least one column is selected for
			// display.
			if(dataTable != null && dataTable.Rows.Count > 0 && 
                curDisplayProperties.Columns.Count > 0)
			{
				toReturn = true;
			}

			return toReturn;
		}

		/// <summary>
		/// Renders the registered page into memory and returns its characters, or null for an
		/// unknown name or any exception. Unlike the linked pages, it adds report name, time and
		/// sort panels, keeps plain column headers and has no hidden-columns bar.
		/// </summary>
		public char[] SaveFileToDisk(string fileName)
		{
			ReportHtmlFileInfo info = (ReportHtmlFileInfo) fileHash[fileName];
			
			if(info == null)
				return null;


			ReportDataGrid grid = new ReportDataGrid();
            Panel headerPanel = null;
			ReportHtmlFileInfo savedProperties = curDisplayProperties;

			// Bind and load grid into worksheet
			try
			{
				DataView dataView = new DataView(dataTable.Copy());
				// The page's own settings are swapped in here and restored in finally, even on
				// failure.
				curDisplayProperties = info;
				
				if(dataView.Table.Columns.Contains(curDisplayProperties.SortBy))
				{
					if(curDisplayProperties.SortOrder == DataGridSortOrder.Descending)
						dataView.Sort = curDisplayProperties.SortBy + " DESC";
					else
						dataView.Sort = curDisplayProperties.SortBy;
				}
				else
					dataView.ApplyDefaultSort = true;
						
				removeColumnsForView(dataView);

				grid.DataSource = dataView;
				grid.DataBind();
                StringWriter tw = new StringWriter();
				HtmlTextWriter htw = new HtmlTextWriter(tw);
				htw.WriteFullBeginTag("html");
				htw.WriteFullBeginTag("body");

                headerPanel = getReportHeaderPanel();
                headerPanel.RenderControl(htw);

                headerPanel = getTimeStampPanel();
                headerPanel.RenderControl(htw);

                headerPanel = getSortDecriptionPanel();
                headerPanel.RenderControl(htw);
				htw.WriteLine("<br>");

				grid.RenderControl(htw);
				htw.WriteEndTag("body");
				htw.WriteEndTag("html");
				htw.Flush();
				htw.Close();
                tw.Close();

                return tw.GetStringBuilder().ToString().ToCharArray();
			}
			catch(Exception)
			{
				return null;
			}
			finally
			{
				if(grid != null)
					grid.Dispose();
                if (headerPanel != null)
                    headerPanel.Dispose();
				curDisplayProperties = savedProperties;
			}
		}

        protected Panel getReportHeaderPanel()
        {
            Panel panel = new Panel();
            DescriptorLabel descripLabel = new DescriptorLabel();

            descripLabel.Text = "Report Name: ";
            ValueLabel valLabel = new ValueLabel();
            valLabel.Text = dataTable.TableName;

            panel.Controls.Add(descripLabel);
            panel.Controls.Add(valLabel);

            return panel;
        }

        protected Panel getTimeStampPanel()
        {
            Panel panel = new Panel();
            DescriptorLabel descripLabel = new DescriptorLabel();
            descripLabel.Text = "Generated: ";
            ValueLabel valLabel = new ValueLabel();
            // Local time at the moment of rendering.
            valLabel.Text = System.DateTime.Now.ToString();

            panel.Controls.Add(descripLabel);
            panel.Controls.Add(valLabel);
            return panel;
        }

        protected Panel getSortDecriptionPanel()
        {
            Panel panel = new Panel();
            DescriptorLabel descripLabel = new DescriptorLabel();
            descripLabel.Text = "Sorted by: ";
            ValueLabel valLabel = new ValueLabel();
            // For example, "Date, Descending".
            valLabel.Text = curDisplayProperties.SortBy + ", " +
                System.Enum.GetName(typeof(DataGridSortOrder), 
                curDisplayProperties.SortOrder);

            panel.Controls.Add(descripLabel);
            panel.Controls.Add(valLabel);

            return panel;

        }

		#endregion
	}
}
