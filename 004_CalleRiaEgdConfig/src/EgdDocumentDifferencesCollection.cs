/*
 * Holds the differences found between two EGD configuration documents, together with header data
 * (descriptions, document type, file names and a timestamp), and renders them as comma-separated
 * text, an HTML table or XML. Add and Insert fill an ArrayList, and each renderer walks it in
 * stored order. Each file writer calls its matching string writer and writes the result through a
 * StreamWriter. All six writers catch every exception and hand it to SetLastError instead of
 * throwing, so callers must check the last error, and a string writer then returns whatever it had
 * built so far. Entries are grouped by Context only where neighbouring entries share it, so
 * callers should add them in Context order.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	public class EgdDocumentDifferencesCollection : HasLastConfigErrorBase
	{
		public EgdDocumentDifferencesCollection()
		{
		}

		public bool SuppressTimeInOutput
		{
			get
			{
				return m_SuppressTimeInOutput;
			}
			set
			{
				m_SuppressTimeInOutput = value;
			}
		}

		public bool SuppressFilePathInOutput
		{
			get
			{
				return m_SuppressFilePathInOutput;
			}
			set
			{
				m_SuppressFilePathInOutput = value;
			}
		}

		public EgdConfigDocType DocType
		{ // type of document being differenced
			get
			{
				return m_DocType;
			}
			set
			{
				m_DocType = value;
			}
		}

		public string File1
		{ // file name of first doc - only used if document was loaded from a file
			get
			{
				return m_FileName1;
			}
			set
			{
				m_FileName1 = value;
			}
		}
		public string File2
		{ // file name of second doc - only used if document was loaded from a file
			get
			{
				return m_FileName2;
			}
			set
			{
				m_FileName2 = value;
			}
		}

		/// <summary>
		/// The value is fixed when the collection is constructed, not when output is written, and
		/// it is formatted with DateTime.ToString in the current culture.
		/// </summary>
		public string Time
		{ // time comparison was made
			get
			{
				return m_Time.ToString();
			}
		}

		public string DifferencesDescription
		{ // user defined string describing differences, ex Faceplate
			get
			{
				return m_DifferenceDescription;
			}
			set
			{
				m_DifferenceDescription = value;
			}
		}

		public string Document1Description
		{ // user defined string describing document one
			get
			{
				return m_DescriptionDoc1;
			}
			set
			{
				m_DescriptionDoc1 = value;
			}
		}

		public string Document2Description
		{ // user defined string describing document two
			get
			{
				return m_DescriptionDoc2;
			}
			set
			{
				m_DescriptionDoc2 = value;
			}
		}

		public int Count
		{ // number of differences
			get
			{
				return m_Diff.Count;
			}
		}

		public string Doc1Column
		{
			get
			{
				return m_Doc1Column;
			}
			set
			{
				m_Doc1Column = value;
			}
		}

		public string Doc2Column
		{
			get
			{
				return m_Doc2Column;
			}
			set
			{
				m_Doc2Column = value;
			}
		}

		/// <summary>
		/// Returns a new array sized to Count and filled in stored order, so resizing or reordering
		/// it does not change the collection. The CopyTo cast cannot fail because Add and Insert
		/// accept only this element type.
		/// </summary>
		public EgdDocumentDifferencesValue[] Differences()
		{
			EgdDocumentDifferencesValue[] temp = new EgdDocumentDifferencesValue[this.Count];
			m_Diff.CopyTo(temp);
			return temp;
		}

		/// <summary>
		/// Returns the index ArrayList.Add gives the new entry, which is the old Count (0 for the
		/// first entry). Duplicate entries are kept.
		/// </summary>
		public int Add(EgdDocumentDifferencesValue diff)
		{
			return m_Diff.Add(diff);
		}

		public IEnumerator GetEnumerator()
		{ //required for use inside of "foreach" statement
			return m_Diff.GetEnumerator();
		}

		/// <summary>
		/// The index must be between 0 and Count. Outside that range, ArrayList throws
		/// ArgumentOutOfRangeException, and nothing here catches it.
		/// </summary>
		public void Insert(int index, EgdDocumentDifferencesValue diff)
		{
			m_Diff.Insert(index, diff);
		}

		/// <summary>
		/// The StreamWriter creates or overwrites the file before the text is built. If building
		/// fails, the error is already recorded and the partial text is still written.
		/// </summary>
		public void WriteToTextFile(string fileName)
		{
			try
			{
				using(StreamWriter w = new StreamWriter(fileName))
				{
					string local = WriteToTextString();
					w.Write(local);
				}
			}
			catch(Exception e)
			{
				SetLastError(e);

			}
		}

		public string WriteToTextString()
		{
			StringBuilder builder;
			StringWriter w = new StringWriter();
			try
			{
				// Each suppress flag hides the same line in all three formats. This makes output
				// from two runs comparable when times or paths differ.
				if(!SuppressTimeInOutput)
				{
					w.WriteLine(string.Format("Time Processed , {0} ", Time));
				}
				w.WriteLine(string.Format("Differences Description , {0}", DifferencesDescription));
				w.WriteLine(string.Format("Document Type, {0}", m_DocType.ToString()));
				w.WriteLine(string.Format("Document 1 Description , {0}", Document1Description));
				// The line is written only when a file name was set, since File1 defaults to an
				// empty string for documents not loaded from a file.
				if(!SuppressFilePathInOutput && File1 != string.Empty)
				{
					w.WriteLine(string.Format("Document 1 FileName, {0} ", File1));
				}
				w.WriteLine(string.Format("Document 2 Description , {0}", Document2Description));
				if(!SuppressFilePathInOutput && File2 != string.Empty)
				{
					w.WriteLine(string.Format("Document 2 FileName, {0}", File2));
				}

				// With no differences, the blank line and the column header row are left out, so
				// only the header block is returned.
				if(m_Diff.Count > 0)
				{
					w.WriteLine("");
					// write out field headers
					w.WriteLine("{0},{1},{2},{3}", "Location", "Attribute", "Value1", "Value2");
					foreach(EgdDocumentDifferencesValue value in m_Diff)
					{
						w.WriteLine("{0},{1},{2},{3}", value.Context, value.Attribute, value.Value1, value.Value2);
					}
				}
			}
			catch(Exception e)
			{
				SetLastError(e);
			}
			finally
			{
				// Runs even after a caught exception, so the caller receives the text written up
				// to the failure rather than nothing.
				builder = w.GetStringBuilder();
				w.Close();
			}
			return builder.ToString();
		}

		public void WriteToHtmlFile(string fileName)
		{
			try
			{
				using(StreamWriter w = new StreamWriter(fileName))
				{
					string local = WriteToHtmlString();
					w.Write(local);
				}
			}
			catch(Exception e)
			{
				SetLastError(e);

			}
		}

		public string WriteToHtmlString()
		{
			StringWriter w = new StringWriter();
			StringBuilder builder;
			try
			{
				// Holds the Context of the previous row. Because it starts empty, a leading entry
				// whose Context is empty gets no location header.
				string temp = string.Empty; // used for differences where concatenate to one
				w.WriteLine("<HTML>");
				w.WriteLine("<BODY>");
				// build table style
				w.WriteLine("<TABLE BORDER=1 CELLSPACING=0>");
				// document header info
				w.WriteLine("<TR ALIGN = CENTER BGCOLOR = #aaaaaa><TD colspan = 3><B>{0}</B></TD></TR>", "Document Information");
				if(!SuppressTimeInOutput)
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Time Processed", Time);
				}

				// Null descriptions are not guarded here. Calling Length on null throws,
				// SetLastError records it, and the returned HTML stops at this row.
				if(m_DifferenceDescription.Length == 0)
				{
					// The nbsp entity keeps the empty cell from collapsing, so the table borders
					// still draw.
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>&nbsp</TD></TR>", "Differences Description"); // add space for empty differences description
				}
				else
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Differences Description", DifferencesDescription);
				}
				w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Document Type", m_DocType.ToString());

				if(m_DescriptionDoc1.Length == 0)
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>&nbsp</TD></TR>", "Document 1 Description"); // add space for empty doc 1 description
				}
				else
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Document 1 Description", Document1Description);
				}
				if(!SuppressFilePathInOutput && File1 != string.Empty)
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Document 1 FileName", File1);
				}

				if(m_DescriptionDoc2.Length == 0)
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>&nbsp</TD></TR>", "Document 2 Description"); // add space for empty doc 2 description
				}
				else
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Document 2 Description", Document2Description);
				}
				if(!SuppressFilePathInOutput && File2 != string.Empty)
				{
					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD colspan = 2>{1}</TD></TR>", "Document 2 FileName", File2);
				}

				// differences documentation
				foreach(EgdDocumentDifferencesValue local in m_Diff)
				{
					//open context block
					if(local.Context != temp)
					{
						// A new location block starts whenever Context changes from the previous
						// row. For example, contexts A, A, B, A produce three blocks: A, B and A
						// again.
						temp = local.Context;
						w.WriteLine("<TR><TD NOWRAP colspan=3>&nbsp</TD></TR>");
						w.WriteLine("<TR ALIGN = LEFT BGCOLOR = #aaaaaa><TD colspan = 3><B>Location : {0}</B></TD></TR>", local.Context);
						// Column headings come from Doc1Column and Doc2Column and repeat in every
						// location block.
						w.WriteLine("<TR BGCOLOR = #cccccc><TD NOWRAP><B>Attribute</B></TD><TD NOWRAP><B>{0}</B></TD><TD NOWRAP><B>{1}</B></TD></TR>", m_Doc1Column, m_Doc2Column);
					}

					//clean up for display
					string value1 = local.Value1;
					string value2 = local.Value2;
					// A null value throws here. The error is recorded, and the HTML is returned
					// without its closing tags.
					if(value1.Length == 0)
					{
						// Only the displayed copy is changed; the stored entry keeps its value.
						value1 = "&nbsp";
					}

					if(value2.Length == 0)
					{
						value2 = "&nbsp";
					}

					w.WriteLine("<TR><TD NOWRAP>{0}</TD><TD NOWRAP>{1}</TD><TD NOWRAP>{2}</TD></TR>", local.Attribute, value1, value2);
				}

				w.WriteLine("</TABLE>");
				w.WriteLine("</BODY>");
				w.WriteLine("</HTML>");
			}
			catch(Exception e)
			{
				SetLastError(e);
			}
			finally
			{
				builder = w.GetStringBuilder();
				w.Close();
			}
			return builder.ToString();
		}

		public string WriteToXmlString()
		{
			StringWriter w = new StringWriter();
			StringBuilder builder;
			try
			{
				string xmlLine;
				string context = string.Empty;
				bool locationOpen = false;
				w.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				// A processing instruction that names the type, written before the root element.
				w.WriteLine("<?MelteZa type=\"CalleRia.EgdConfig.EgdDocumentDifferences, EgdDocumentDifferences\"?>");
				w.WriteLine("<EgdDocumentDifferences>");
				w.WriteLine("<Document>");
				// write document header info
				if(!SuppressTimeInOutput)
				{
					w.WriteLine("<TimeProcessed Value=\"{0}\"/>", Time);
				}
				w.WriteLine("<Description Value=\"{0}\"/>", DifferencesDescription);
				w.WriteLine("<DocumentType Value=\"{0}\"/>", m_DocType.ToString());
				w.WriteLine("<Document1Description Value=\"{0}\"/>", Document1Description);
				if(!SuppressFilePathInOutput && File1 != string.Empty)
				{
					w.WriteLine("<Document1FileName Value=\"{0}\"/>", File1);
				}
				w.WriteLine("<Document2Description Value=\"{0}\"/>", Document2Description);
				if(!SuppressFilePathInOutput && File2 != string.Empty)
				{
					w.WriteLine("<Document2FileName Value=\"{0}\"/>", File2);
				}

				w.WriteLine("</Document>");
				// write differences
				if(m_Diff.Count > 0)
				{
					w.WriteLine("<Differences>");
					foreach(EgdDocumentDifferencesValue value in m_Diff)
					{
						// open a context block
						if(!locationOpen || context != value.Context)
						{
							// No Location is open yet for the first group, so it needs no closing
							// tag.
							if(locationOpen)
							{
								w.WriteLine("</Location>");
							}
							// SecurityElement.Escape replaces <, >, &, double quote and apostrophe
							// with entities, so the value is safe inside the quoted attribute.
							w.WriteLine(string.Format("<Location Value=\"{0}\" >", SecurityElement.Escape(value.Context)));
							context = value.Context;
							locationOpen = true;
						}
						xmlLine = string.Format("<Attr Attribute=\"{0}\" Doc1Value=\"{1}\" Doc2Value =\"{2}\" />", SecurityElement.Escape(value.Attribute), SecurityElement.Escape(value.Value1), SecurityElement.Escape(value.Value2));
						w.WriteLine(xmlLine);
					}
					// Closes the last open Location. One is always open here, because Count > 0
					// means the loop ran at least once.
					w.WriteLine("</Location>");
					w.WriteLine("</Differences>");
				}
				w.WriteLine("</EgdDocumentDifferences>");
			}
			catch(Exception e)
			{
				SetLastError(e);
			}
			finally
			{
				builder = w.GetStringBuilder();
				w.Close();
			}
			return builder.ToString();
		}

		/// <summary>
		/// Like the other file writers, the file is opened before the XML is built, and any failure
		/// goes to SetLastError.
		/// </summary>
		public void WriteToXmlFile(string fileName)
		{
			try
			{
				using(StreamWriter w = new StreamWriter(fileName))
				{
					string temp = WriteToXmlString();
					w.Write(temp);
				}
			}
			catch(Exception e)
			{
				SetLastError(e);
			}
		}

		private EgdConfigDocType m_DocType;
		private bool m_SuppressTimeInOutput = false;
		private bool m_SuppressFilePathInOutput = false;
		/// <summary>
		/// Contains only EgdDocumentDifferencesValue entries, because Add and Insert are the only
		/// ways in.
		/// </summary>
		private ArrayList m_Diff = new ArrayList();
		private string m_DifferenceDescription = string.Empty;
		private string m_DescriptionDoc1 = string.Empty;
		private string m_DescriptionDoc2 = string.Empty;
		private string m_FileName1 = string.Empty;
		private string m_FileName2 = string.Empty;
		/// <summary>
		/// Captured once at construction. Time reports this value.
		/// </summary>
		private DateTime m_Time = DateTime.Now;
		/// <summary>
		/// Default headings for the two value columns in HTML output. The properties above replace
		/// them.
		/// </summary>
		private string m_Doc1Column = "Doc 1 Value";
		private string m_Doc2Column = "Doc 2 Value";
	}
}
