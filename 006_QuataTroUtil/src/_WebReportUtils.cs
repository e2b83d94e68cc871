/*
 * Holds helpers for ASP.NET report pages: ReportHtmlFileInfo keeps a report's column list, sort
 * column, sort order and a has-data flag, and pulls a file name out of a URL. ReportDataGrid,
 * DescriptorLabel and ValueLabel are web controls whose constructors only set fixed styling, so
 * each new instance looks the same without page markup.
 */
namespace QuataTro.Util
{
    using System;
    using System.Drawing;	
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Collections;

    public class ReportHtmlFileInfo
    {
        private ArrayList cols;
        private string sortBy;
        private DataGridSortOrder sortOrder;
        private bool containsData;

        public bool ContainsData
        {
            get { return( containsData ); }
            set { containsData = value; }
        }
        
        public ArrayList Columns
        {
            get { return( cols ); }
            set { cols = value; }
        }
        
        public string SortBy
        {
            get { return( sortBy ); }
            set { sortBy = value; }
        }
        
        public DataGridSortOrder SortOrder
        {
            get { return( sortOrder ); }
            set { sortOrder = value; }
        }
        
        /// <summary>
        /// Defaults: an empty column list, sorted by "EntryNo" ascending.
        /// </summary>
        public ReportHtmlFileInfo() : this( null, "EntryNo", DataGridSortOrder.Ascending ) {}

        public ReportHtmlFileInfo( ArrayList columns ) : this( columns, "EntryNo", DataGridSortOrder.Ascending ) {}

        public ReportHtmlFileInfo( ArrayList columns, string sortBy )
            : this( columns, sortBy, DataGridSortOrder.Ascending ) {}
            
        /// <summary>
        /// Columns are copied into a new ArrayList, so later adding or removing items in the
        /// caller's list does not change this one; the column objects themselves are shared.
        /// ContainsData always starts false.
        /// </summary>
        public ReportHtmlFileInfo( ArrayList columns, string sortBy, DataGridSortOrder sortOrder )
        {
            cols = new ArrayList();
            if( columns != null )
            {
                cols.AddRange( columns );
            }
            this.sortBy = sortBy;
            this.sortOrder = sortOrder;
            containsData = false;
        }
        
        /// <summary>
        /// Because this goes through the constructor, the copy gets its own column list, but
        /// ContainsData is not carried over and is false again.
        /// </summary>
        public ReportHtmlFileInfo Copy()
        {
            return new ReportHtmlFileInfo( cols, sortBy, sortOrder );
        }
        
        /// <summary>
        /// Backslashes become slashes, the last path segment is kept and anything from the first
        /// '?' is dropped. For example, "reports\\2\\out.htm?id=5" gives "out.htm". A trailing
        /// slash gives an empty string, and a null url throws.
        /// </summary>
        public static string GetFileNameFromUrl( string url )
        {
            url = url.Replace( "\\", "/" );
            string[] parts = url.Split( '/' );
            if( parts != null )
            {
                string fn = parts[ parts.Length - 1 ];
                parts = fn.Split( '?' );
                if( parts != null )
                {
                    return( parts[ 0 ] );
                }
                return( fn );
            }
            return( url );
        }
        
    }

    public class ReportDataGrid : DataGrid
    {
        /// <summary>
        /// Sets bold centred grey headers, a full-width bordered grid without grid lines, and row
        /// colours that alternate between Snow and Beige.
        /// </summary>
        public ReportDataGrid()
        {
            HeaderStyle.Font.Bold = true;
            HeaderStyle.Font.Size = FontUnit.XSmall;
            HeaderStyle.BackColor = Color.Gainsboro;
            HeaderStyle.ForeColor = Color.Black;
            HeaderStyle.HorizontalAlign = HorizontalAlign.Center;

            GridLines = GridLines.None;
            CellSpacing = 2;
            CellPadding = 2;
            Width = Unit.Percentage( 100 );
            BorderColor = Color.Black;
            BorderStyle = BorderStyle.Solid;
            BorderWidth = 1;
            ForeColor = Color.Black;
            Font.Size = FontUnit.XXSmall;
            Font.Name = "Verdana";

            ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            ItemStyle.VerticalAlign = VerticalAlign.Middle;
            ItemStyle.BackColor = Color.Snow;

            AlternatingItemStyle.HorizontalAlign = HorizontalAlign.Left;
            AlternatingItemStyle.VerticalAlign = VerticalAlign.Middle;
            AlternatingItemStyle.BackColor = Color.Beige;
        }
    }

    /// <summary>
    /// A bold, 150-pixel-wide label; ValueLabel below uses the same font and colour without bold or
    /// a width.
    /// </summary>
    public class DescriptorLabel : Label
    {
        public DescriptorLabel()
        {
            Width = 150;
            ForeColor = Color.Black;
            Font.Bold = true;
            Font.Name = "Times New Roman";
            Font.Size = FontUnit.Small;
        }

    }

    public class ValueLabel : Label
    {
        public ValueLabel()
        {
            ForeColor = Color.Black;
            Font.Name = "Times New Roman";
            Font.Size = FontUnit.Small;
        }
    }
}
