/*
 * Validates XML text against a caller-built list of XSD schema files and keeps the resulting
 * errors and warnings for later reading. Schema paths are queued with AddSchemaFile. ValidateFile,
 * ValidateString and ValidateObject each reset the results, wrap their input in a text reader and
 * pass it to ValidateDoc, which streams the whole document through a schema-validating XmlReader.
 * Validation events and caught exceptions both become EgdValidationResult objects in one shared
 * list, while ValidateDoc and its callback keep the error and warning counters. Results stay until
 * the next validate call, so the accessors always describe the most recent run.
 */
namespace CalleRia.EgdConfig
{
    using System;
    using System.Collections;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;

    using EgdCfgClientLibrary;


    public class SchemaEnabledXmlValidator
    {
        #region Private_Data

        /// <summary>
        /// Schema file paths in the order they were added. Each is loaded into fresh reader
        /// settings on every ValidateDoc call, so changes take effect on the next validation.
        /// </summary>
        private ArrayList m_Schemas;
        /// <summary>
        /// Results of the latest run as EgdValidationResult objects. It is null until a first
        /// result or run, and the getters treat null as no results.
        /// </summary>
        private ArrayList m_Errors;

        /// <summary>
        /// Only a non-zero value makes ValidateDoc return false; warnings never fail a run.
        /// </summary>
        private int m_ErrorCount;
        private int m_WarningCount;

        #endregion

        #region Construction_and_Destruction

        public SchemaEnabledXmlValidator()
        {
            m_Schemas = new ArrayList();
            m_Errors  = null;
        }

        #endregion

        #region Selectors

        public int ErrorCount
        {
            get { return(m_ErrorCount); }
        }

        public int WarningCount
        {
            get { return(m_WarningCount); }
        }

        /// <summary>
        /// Returns a typed copy of the result list in the order it was recorded, or an empty array
        /// when no run has produced a list yet.
        /// </summary>
        public EgdValidationResult[] GetResultObjects()
        {
            if (m_Errors == null)
                return new EgdValidationResult[0];

            return (EgdValidationResult[])m_Errors.ToArray(typeof(EgdValidationResult));
        }

        /// <summary>
        /// Maps each result to its message text, keeping the order of GetResultObjects; the output
        /// does not tell warnings from errors.
        /// </summary>
        public string[] ValidationResults()
        {
            EgdValidationResult[] results = GetResultObjects();
            if (results == null || results.Length == 0)
                return new string[0];

            string[] arrResults = new string[results.Length];

            for (int i = 0; i < results.Length; ++i)
            {
                if (results[i].IsWarning)
                {
                    arrResults[i] = results[i].Message;
                }
                else
                {
                    arrResults[i] = results[i].Message;
                }
            }

            return arrResults;
        }

        /// <summary>
        /// Each message is followed by CRLF, including the last one, so messages "a" and "b" give
        /// "a\r\nb\r\n". No results give an empty string.
        /// </summary>
        public string GetValidationResultsAsString()
        {
            string[] results = ValidationResults();

            if (results == null || results.Length == 0)
                return String.Empty;

            StringBuilder sb = new StringBuilder();
            int len = results.GetLength(0);
            for (int i = 0; i < len; ++i)
                sb.Append(results[i] + "\r\n");

            string strResults = sb.ToString();
            sb = null;

            return strResults;
        }

        #endregion

        #region Mutators

        /// <summary>
        /// The list is not checked for duplicates, so a path added twice is handed to the schema
        /// set twice.
        /// </summary>
        public void AddSchemaFile(string schemaFileName)
        {
            if (m_Schemas == null)
                m_Schemas = new ArrayList();

            m_Schemas.Add(schemaFileName);
        }

        public void ClearSchemas()
        {
            if (m_Schemas != null)
                m_Schemas.Clear();
        }

        /// <summary>
        /// Resets the counters and empties the list in place; ValidateDoc later replaces the list
        /// anyway.
        /// </summary>
        private void ClearErrors()
        {
            m_ErrorCount   = 0;
            m_WarningCount = 0;

            if (m_Errors != null)
                m_Errors.Clear();
        }

        private void AddError(EgdValidationResult err)
        {
            if (m_Errors == null)
                m_Errors = new ArrayList();
            m_Errors.Add(err);
        }

        /// <summary>
        /// Wraps an exception message as a parse-error result. It adds to the list without changing
        /// the error or warning counters.
        /// </summary>
        private void AddError(Exception ex)
        {
            EgdValidationResult Err = new EgdValidationResult(ex.Message);
            Err.ErrorCode = ConfigStatusCode.XML_PARSE_ERROR;
            AddError(Err);
        }

		#endregion


        #region Validating_Methods

        /// <summary>
        /// An exception while opening the file, or one that escapes ValidateDoc, becomes one
        /// parse-error result and a false return.
        /// </summary>
        public bool ValidateFile(string xmlFileName)
        {
            ClearErrors();
            try
            {
                QuataTro.Util.XmlTextReader txtRead = new QuataTro.Util.XmlTextReader(xmlFileName);
                return(ValidateDoc(txtRead));
            }
            catch (Exception ex)
            {
                AddError(ex);
				return(false);
            }
        }

        public bool ValidateString(string xmlContent)
        {
            ClearErrors();
            try
            {
                QuataTro.Util.XmlTextReader txtRead = new QuataTro.Util.XmlTextReader(new System.IO.StringReader(xmlContent));
                return(ValidateDoc(txtRead));
            }
            catch (Exception ex)
            {
                AddError(ex);
				return(false);
            }
        }

        /// <summary>
        /// The document object is serialised to XML and checked through ValidateString, which
        /// clears the results again. A serialisation failure is recorded as a parse-error result.
        /// </summary>
        public bool ValidateObject(IStandardEgdXmlDocument docObj)
        {
            ClearErrors();
            try
            {
                string xmlContent = EgdDocumentAccessor.ToXml(docObj);
                return(ValidateString(xmlContent));
            }
            catch (Exception ex)
            {
                AddError(ex);
				return(false);
            }
        }

        private bool ValidateDoc(QuataTro.Util.XmlTextReader txtReader)
        {
            // A fresh list is needed because the callback adds to m_Errors without a null check,
            // so a list must exist before any validation event fires.
            m_Errors       = new ArrayList();
            m_ErrorCount   = 0;
            m_WarningCount = 0;

            XmlReader                    xreader = null;
            XmlReaderSettings            xset = null;
            try
            {
                xset                    = new XmlReaderSettings();
                xset.ValidationType     = ValidationType.Schema;

                // Add the schemas to the reader.
                if (m_Schemas != null)
                {
                    foreach (string schema in m_Schemas)
                    {
                        // A null namespace argument makes the schema set take the namespace from
                        // each schema's own targetNamespace.
                        xset.Schemas.Add(null, schema);
                    }
                }

                // Declare the event handler to handle validation errors
                xset.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                // Create the reader.
                xreader = XmlReader.Create(txtReader, xset);
                // The loop body is empty because reading each node is what raises the validation
                // events that the callback records.
                while (xreader.Read())
                {
                    ;
                }
                txtReader = null;
            }
            catch(Exception ex)
            {
                // Malformed XML, an unloadable schema or an I/O failure ends the read here. The
                // failure counts as an error, so the method returns false.
                m_ErrorCount++;
                EgdValidationResult xmlErr = new EgdValidationResult(ex.Message);
                xmlErr.ErrorCode = ConfigStatusCode.XML_PARSE_ERROR;
                m_Errors.Add(xmlErr);
            }
            finally
            {
                // The reader is closed whether or not reading succeeded. The handler is then
                // removed; the new delegate matches the one added because delegates compare by
                // target and method.
                if (xreader != null)
                    xreader.Close();

                // unbind the event handler
                if (xset != null)
                    xset.ValidationEventHandler -= new ValidationEventHandler(ValidationCallBack);

                xreader = null;
            }

            // Only error-severity events and caught exceptions count here, so a run with warnings
            // only returns true.
            if (m_ErrorCount != 0)
                return(false);
            return(true);
        }

        /// <summary>
        /// The reader calls this for each validation event. The message is prefixed with the
        /// severity name, for example "Warning: ..." or "Error: ...", and warnings set the result's
        /// warning flag.
        /// </summary>
        protected void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            EgdValidationResult vr;
            if (args.Severity == XmlSeverityType.Warning)
            {
                vr = new EgdValidationResult(true, args.Severity.ToString() + ": " + args.Message);
                m_WarningCount++;
            }
            else
            {
                vr = new EgdValidationResult(false, args.Severity.ToString() + ": " + args.Message);
                m_ErrorCount++;
            }
            m_Errors.Add(vr);
        }

        #endregion

    } // End of class SchemaEnabledXmlValidator
} // End of namespace CalleRia.EgdConfig
