using System;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Text;
using System.Data;
using System.Collections.Specialized;

namespace QuataTro.Util{
	/// <summary>
	/// CsvReader can read comma separated files and also handles inline comments.
    /// Need to open, then do a loop on ReadNextLine().
	/// </summary>
	/// <remarks>
	/// This is primarily implemented to read the requirements CSV files.  There
	/// are comment lines in the requirements CSV files which do not facilitate
	/// a DataSet being able to read the entire file is one step to perform
    /// When dealing with this, a new line feed is indicated in a CSV file by \n.
 	/// </remarks>
	public class CsvFileReader
		: IDisposable
	{
        private const BindingFlags _bindingFlags =
                                            BindingFlags.Instance | BindingFlags.NonPublic;
        /// <summary>
        /// By default the separator is the current culture's list separator, so the same file may
        /// split differently on machines with other regional settings.
        /// </summary>
        private string m_Separator=System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        private char m_CommentChar = '#';
		private string[] m_LineVals = null;
		private string m_TheLine = null;
        private string m_RawLine = null;
        private string m_RawColumnNamesLine = null;
        private bool m_HasColumnNames = false;
        private bool m_TrimSpaces = false;
        private string[] m_ColumnNames = null;
		private int m_LineNumber = 0;
		private System.Collections.IDictionary m_Dict = null;
		private System.IO.StreamReader m_Rdr = null;
        private FileStream m_RdrFileStream = null;
        private ArrayList m_CommentLineNumbers = null;
        private NameValueCollection m_CommentLines = null;
        private bool m_RemoveTabs=false;


        ////////////////////////////////////////////////////////////////////////
        // The following code is required to parse what MDA has (what we
        // suspect is) a bug in the CSV parsing code. MDA would hold onto the 
        // first CRLF in the local machines CSV file, but the remote machine
        // was using LF as EOL. For this to work properly we need a better
        // way to parse the CSV file - so we evaluate whether readline terminate 
        // on LF (unix) or CRLF (windows).
        ////////////////////////////////////////////////////////////////////////
        bool _firstLineTerminatedByCrLf = false;
        /// <summary>
        /// Holds the reader's private read position. It is looked up by reflection, so it depends
        /// on the internal layout of StreamReader.
        /// </summary>
        private FieldInfo _fi_charPos = null;

		public CsvFileReader()
		{
            // Column names are on by default, so the first non-comment line is taken as the header
            // unless HasColumnsNames is cleared before the first read.
            m_HasColumnNames = true;
            m_RemoveTabs = false;
        }

        public CsvFileReader(string separator, char commentChar)
            : this()
        {
            m_Separator = (separator != null ? separator : 
                                System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            m_CommentChar = commentChar;
        }

        #region IDispose Members

        public void Dispose()
        {
            this.Close();
        }

        #endregion

        #region Properties
        public bool RemoveTabs 
        { 
            get{return m_RemoveTabs;}
            set
            {
                // Only the separator at the time of setting is checked; tabs are removed before
                // splitting.
                if(m_Separator == "\t")
                {
                    throw new Exception("Cannot remove tabs if separator character is tab.");
                }
                m_RemoveTabs = value;
            }
        }

        public string this[string ColumnName]
        {
            // Returns null for a name not in the current row; names are case-insensitive only if
            // Open was called with caseInsensitive.
            get { return (string)m_Dict[ColumnName]; }
        }

        public bool HasColumnsNames
        {
            get{return m_HasColumnNames;}
            set{m_HasColumnNames=value;}
        }

        public string[] ColumnNames
        {
            get{return m_ColumnNames;}
        }

        public string[] LineValues
        {
            get{return m_LineVals;}
        }

        public bool TrimSpaces
        {
            get{return m_TrimSpaces;}
            set{m_TrimSpaces=value;}
        }

        public NameValueCollection CommentLines
        {
            get{return m_CommentLines;}
        }

        public string Line
        {
            get{return m_TheLine;}
        }

        /// <summary>
        /// Returns a line of text exactly as it appears in a CSV file.
        /// </summary>
        public string RawLine
        {
            get { return m_RawLine; }
        }

        public string RawColumnNamesLine
        {
            get{return m_RawColumnNamesLine;}
        }

        public int Linenumber
        {
            get{return m_LineNumber;}
        }

        public string Separator
        {
            get{return m_Separator;}
        }
        #endregion

        public void Open(string fileName)
		{
			// The default encoding is ASCII, so bytes above 127 in the file are not read as
			// themselves.
			Open(fileName, System.Text.Encoding.ASCII);
 		}

        public void Open(string fileName, Encoding encoding)
        {
            Open(fileName, encoding, false);
        }


        public void Open(string fileName, Encoding encoding, bool caseInsensitive)
        {
            m_Dict = new System.Collections.Specialized.HybridDictionary(caseInsensitive);
            m_CommentLineNumbers = new ArrayList();
            m_CommentLines = new NameValueCollection();
            m_RdrFileStream = System.IO.File.OpenRead(fileName);
            m_Rdr = new System.IO.StreamReader
                (m_RdrFileStream, encoding);
            m_LineNumber = 0;
            // The field must be found here, because ReadNextLine reads it after every line to see
            // how that line ended.
            _fi_charPos = m_Rdr.GetType().GetField("charPos", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? m_Rdr.GetType().GetField("_charPos", BindingFlags.Instance | BindingFlags.NonPublic); // Mono's name
        }


        public bool ReadNextLine()
        {
            return ReadNextLine(false);
        }

        public bool ReadNextLine(bool restoreNewLine)
        {
            // 'm_Rdr' will append '\0's onto the end of the next line that it reads in if
            // the line buffer is not filled by the line read in.  If 'm_Rdr' has to go 'n'
            // more times in order to fill the buffer, then more '\0's will be appended onto
            // the line buffer.  Logic has been added into 'ReadNextLine' to test for '\0'
            // append and to break out of the line read and re-read the line to get a full
            // record.
            int lastCharPosition;
            FieldInfo fieldInfo = m_Rdr.GetType().GetField
                                        ("charBuffer", _bindingFlags)
                                ?? m_Rdr.GetType().GetField("_charBuffer", _bindingFlags);
            // The buffer array is fetched once; its last non-null char tells whether the previous
            // buffer fill ended in CR, for a line break split across fills.
            char[] charBuffer = (char[]) fieldInfo.GetValue(m_Rdr);
            char previousLastChar = GetLastNonNullCharAtEndOfCharBuffer(charBuffer);

			m_TheLine = null;
            try
            {
			    // Empty lines and lines starting with the comment character are skipped, though
			    // each one still raises m_LineNumber.
			    while(m_TheLine==null || m_TheLine == "" || 
                                         m_TheLine[0]==m_CommentChar )
			    {
                    previousLastChar = GetLastNonNullCharAtEndOfCharBuffer(charBuffer);

				    m_TheLine = m_Rdr.ReadLine();
                    if(m_TheLine==null)
                    {
                        return false;
                    }
                    lastCharPosition = (int) _fi_charPos.GetValue(m_Rdr);

                    // Line-ending style is decided from the first line only: if it ends in CRLF,
                    // later lines ending in a bare LF are treated as embedded line breaks.
                    if(m_LineNumber==0 
                        && lastCharPosition > 1 
                        && charBuffer[lastCharPosition - 1] == '\n'
                            && charBuffer[lastCharPosition - 2] == '\r')
                    {
                        // uh oh, got a crlf, so we need to continue processing even though
                        // MDA doesnt want to (when the server is on windows)
                        _firstLineTerminatedByCrLf=true;
                    }

                    if(_firstLineTerminatedByCrLf)
                    {
                        // Keeps joining lines while the one just read ended in a bare LF. When the
                        // LF is the first char in the buffer, the CR check uses the char left over
                        // from the previous fill.
                        while(   (lastCharPosition > 1 
                            && charBuffer[lastCharPosition - 1] == '\n' 
                            && charBuffer[lastCharPosition - 2] != '\r')
                         || (lastCharPosition == 1
                            && charBuffer[lastCharPosition - 1] == '\n'
                            && previousLastChar != '\r'))
                        {
                            previousLastChar =
                            GetLastNonNullCharAtEndOfCharBuffer(charBuffer);
                            string appendLine = m_Rdr.ReadLine();
                            if (appendLine == null)
                            {
                                break;
                            }
                            // The joined line keeps its embedded break as a single "\n", whatever
                            // the file held there.
                            m_TheLine = (m_TheLine + "\n" + appendLine);
                            lastCharPosition = (int)_fi_charPos.GetValue(m_Rdr);
                        }
                    }
                    m_RawLine = m_TheLine;
                    m_LineNumber++;
                    if(m_TheLine.Length > 0 
                        && m_TheLine[0]==m_CommentChar)
                    {
                        // Comment lines are keyed by their 1-based physical line number, counted
                        // after any joining.
                        m_CommentLines.Add((m_LineNumber).ToString(), m_TheLine);
                        m_CommentLineNumbers.Add(m_LineNumber);
                    }
                    if(m_RemoveTabs)
                    {
                        m_TheLine=m_TheLine.Replace("\t","");
                    }
                    if(restoreNewLine)
                    {
                        // A literal backslash-n in the file becomes a real newline only when the
                        // caller asks for it.
                        m_TheLine=m_TheLine.Replace("\\n", "\n");
                    }
			    }

                m_LineVals=CsvSplit(m_TheLine,m_Separator,m_TrimSpaces);
            }
            catch(Exception)
            {
                // Any read or split error closes the reader, so every later call also returns
                // false.
                m_Rdr.Close();
                return false;
            }
            if(m_ColumnNames==null && HasColumnsNames)
            {
                m_RawColumnNamesLine=m_RawLine;
                m_ColumnNames=m_LineVals;
                // The header row is stored and the first data row is read straight away, so
                // callers never see the header as data.
                return ReadNextLine(restoreNewLine);
            }
            m_Dict.Clear();
            int i;
            for(i=0;i<m_LineVals.Length;i++)
            {
                if(m_ColumnNames!=null && 
                    m_ColumnNames.Length>i && 
                    m_ColumnNames[i].Length>0 &&
                    !m_Dict.Contains(m_ColumnNames[i]))
                {
                    m_Dict.Add(m_ColumnNames[i], m_LineVals[i]);
                }
                else
                {
                    // Columns beyond the header, blank header names and repeated names go in under
                    // "#Col_" plus the index. For example a third value with only two names is
                    // stored as "#Col_2".
                    m_Dict.Add("#Col_"+i,m_LineVals[i]);
                }
            }
			return true;
        }
        private char GetLastNonNullCharAtEndOfCharBuffer(char[] charBuffer)
        {
            char nullChar = Convert.ToChar("\0");
            char lastChar = nullChar;
            // Scans from the end because unused buffer space is '\0'; a fully empty buffer returns
            // '\0'.
            for (int i = charBuffer.Length - 1; i >= 0; i--)
            {
                if (charBuffer[i] != nullChar)
                {
                    lastChar = charBuffer[i];
                    break;
                }
            }
            return lastChar;
        }

        public static string[] CsvSplit(string line, string separatorString)
        {
            return CsvSplit(line, separatorString, false);
        }

        public static string[] CsvSplit(string line, string separatorString,
                                        bool trimSpaces)
        {
            ArrayList myCsvArray = new ArrayList();
            bool inQuotes = false;

            StringBuilder tokenBuffer = new StringBuilder();
            char separatorChar = Char.MinValue;
            bool useStrSeparator = true;

            if(separatorString.Length==1)
            {
                separatorChar = separatorString[0];
                useStrSeparator = false;
            }

            for(int i=0;i<line.Length;i++)
            {
                // A quote starts quoted text; a quote straight after a closing quote keeps one
                // literal quote. For example "a""b" gives a"b.
                if(!inQuotes && line[i]=='\"')
                {
                    inQuotes = true;

                    //  The following should allow internal double quotes to be added
                    if(i>0 && line[i-1]=='\"')
                    {
                        tokenBuffer.Append(line[i]);
                    }
                }
                else if(line[i]=='\"')
                {
                    inQuotes = false;
                }
                else if(useStrSeparator==false)
                {
                    // A separator inside quotes is kept as text instead of ending the field.
                    if(inQuotes && line[i]==separatorChar)
                    {
                        tokenBuffer.Append(line[i]);
                    }
                    else if(line[i]==separatorChar)
                    {
                        if(trimSpaces)
                        {
                            myCsvArray.Add(tokenBuffer.ToString().Trim());
                        }
                        else
                        {
                            myCsvArray.Add(tokenBuffer.ToString());
                        }
                        tokenBuffer.Length=0;
                    }
                    else
                    {
                        tokenBuffer.Append(line[i]);
                    }
                }
                else
                {
                    bool sepString;
                    if ((sepString = NextCharsAreSeparator(line, i,
                        separatorString)) != false && inQuotes)
                    {
                        tokenBuffer.Append(separatorString);
                        i = i + separatorString.Length - 1;
                    }
                    else if (sepString)
                    {

                        if (trimSpaces)
                        {
                            myCsvArray.Add(tokenBuffer.ToString().Trim());
                        }
                        else 
                        {
                            myCsvArray.Add(tokenBuffer.ToString());
                        }
                        tokenBuffer.Length = 0;
                        i = i + separatorString.Length - 1;
                    }
                    else
                    {
                        tokenBuffer.Append(line[i]);
                    }
                }
            }
            // An empty unquoted last field is not added here; the trailing separator check below
            // adds it, so "a,b," gives three fields.
            if(tokenBuffer.Length>0 || (line.Length>0 && line[line.Length-1]=='\"'))
            {
                if(trimSpaces)
                {
                    myCsvArray.Add(tokenBuffer.ToString().Trim());
                }
                else 
                {
                    myCsvArray.Add(tokenBuffer.ToString());
                }
            }
            if(useStrSeparator)
            {
                // For multi-char separators the line must be longer than the separator, so a line
                // that is only the separator gives no fields.
                if(line.Length>separatorString.Length &&
                    NextCharsAreSeparator(line,line.Length-separatorString.Length,separatorString))
                {
                    myCsvArray.Add("");
                }
            }
            else
            if(line.Length>0 && line[line.Length-1]==separatorChar)
            {
                myCsvArray.Add("");
            }

            return (string[])myCsvArray.ToArray(typeof(string));
        }

        // Examine the next chars in the string to see if the next bytes
        // match the separator string.
        private static bool NextCharsAreSeparator(string line, int position, 
                                                  string separatorString)
        {
            // If there are not enough chars left string to examine, then the next char 
            // couldnt possibly match the separator, so return false.
            if (line.Length < position + separatorString.Length)
            {
                return false;
            }

            if (line.Substring(position, separatorString.Length) == separatorString)
            {
                return true;
            }
            return false;
        }


        public void Close()
        {
            if(m_Rdr!=null)
            {
                m_Rdr.Close();
            }
            m_Rdr = null;

            if(m_RdrFileStream != null)
            {
                m_RdrFileStream.Dispose();
            }
            m_RdrFileStream = null;

            if(m_Dict!=null)
            {
                m_Dict.Clear();
            }
            m_Dict = null;
            m_ColumnNames = null;
        }

        /// <summary>
        /// Can be called only before ReadNextLine is called.
        /// Returns null if end of file is reached.
        /// </summary>
        /// <returns></returns>
        public QuataTro.Automation.ICsvData GetCsvData()
        {
            // Returns null when no file is open or it has been closed.
            if (m_Rdr == null || !m_Rdr.BaseStream.CanRead)
            {
                return null;
            }

            CsvData csvData = new CsvData();
            
            while (ReadNextLine())
            {
                if (this.ColumnNames == null || this.ColumnNames.Length == 0)
                {
                    // A file with no header row makes the whole result null, not just empty.
                    return null;
                }
                foreach (string colName in ColumnNames)
                {
                    if (!csvData.Contains(colName))
                    {
                        csvData.Add(colName);
                    }
                    // Each column gains one value per row, so value index i lines up with data row
                    // i in every column.
                    csvData[colName].ColumnValues.Add(this[colName]);
                }
            }
            // Comment line numbers are passed on so CsvData.LineNumber can map a row index back to
            // its line in the file.
            csvData.CommentLineNumbers = m_CommentLineNumbers;

            return csvData;
        }
        
    }
}
