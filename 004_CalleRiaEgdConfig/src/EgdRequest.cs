/*
 * Builds the HTTP requests sent to the configuration server. Static factories each pick an action,
 * an HTTP method, producer and document selectors, a body and headers. The constructors turn those
 * selectors into a query string once, in this order: Action, producer ID(s), document type(s),
 * Active, then any parameters a factory appends. MakeWebRequest joins that query to a base URL and
 * copies the method and headers onto an HttpWebRequest. Writing the body and reading the response
 * are left to the caller, guided by RequestBodyBytes or RequestBodyString, ExpectBinaryResponse
 * and ExpectXmlErrorObject.
 */
using System;
using System.Net;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    // The EgdRequest class encapsulates all of the actual details of how to request various actions of the server
    // in such a way that derived classes can add other actions down the road
    internal class EgdRequest
    {
        public ConfigActions Action;
        protected string m_Method;
        protected byte[] m_RequestBodyBytes;
        protected string m_RequestBodyString;
        protected string m_QueryString;
        protected WebHeaderCollection m_Headers;
        /// <summary>
        /// Null leaves the document selector out of the query; one element produces Type=, several
        /// produce DocTypes= joined by semicolons.
        /// </summary>
        public EgdCfgClientLibrary.EgdConfigDocType[] DocType = null;
        public uint[] ProducerId = null;
        public bool Active = false;
        /// <summary>
        /// Of the factories here, only MakeBackupDocuments sets this, since its response is zip
        /// bytes rather than text.
        /// </summary>
        protected bool m_ExpectBinaryResponse = false;
        protected bool m_ExpectXmlErrorObject = false;

        /// <summary>
        /// Multi-selector form used for backups; either array may be null, which drops that
        /// selector. ProducerId and DocType must be assigned before StartQueryString reads them.
        /// </summary>
        protected EgdRequest( ConfigActions action, string method, uint[] producerIds, EgdCfgClientLibrary.EgdConfigDocType[] docTypes, bool active )
        {
            Action = action;
            m_Method = method;
            if ( docTypes != null )
            {
                DocType = new EgdCfgClientLibrary.EgdConfigDocType[docTypes.GetLength( 0 )];
            }
            DocType = docTypes;
            if ( producerIds != null )
            {
                ProducerId = new uint[producerIds.GetLength( 0 )];
            }
            ProducerId = producerIds;
            Active = active;
            RequestBodyBytes = null;
            RequestBodyString = null;
            StartQueryString();
            // Active is appended after the selectors, so it always follows them in the query.
            AppendToQuery( "Active", Active );
            SetExpectXmlErrorObjectFromMethod();
        }

        /// <summary>
        /// Single-value form always adds ProducerID and Type, even for producer 0 or doc type
        /// Unknown, which the chained constructors below pass.
        /// </summary>
        protected EgdRequest( ConfigActions action, string method, EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, bool active )
        {
            Action = action;
            m_Method = method;
            DocType = new EgdCfgClientLibrary.EgdConfigDocType[] { docType };
            ProducerId = new uint[] { producerId };
            Active = active;
            RequestBodyBytes = null;
            RequestBodyString = null;
            StartQueryString();
            AppendToQuery( "Active", Active );
            SetExpectXmlErrorObjectFromMethod();
        }

        protected EgdRequest( ConfigActions action, string method, uint producerId, bool active )
            : this( action, method, EgdCfgClientLibrary.EgdConfigDocType.Unknown, producerId, active )
        {
        }

        /// <summary>
        /// For example, MakeDeleteAllDevices(true) yields
        /// "?Action=DeleteAllDevices&amp;ProducerID=0&amp;Type=Unknown&amp;Active=true".
        /// </summary>
        protected EgdRequest( ConfigActions action, string method, bool active )
            : this( action, method, EgdCfgClientLibrary.EgdConfigDocType.Unknown, 0u, active )
        {
        }

        /// <summary>
        /// Bare form: DocType and ProducerId stay null and no Active is added, so the query is just
        /// "?Action=...", or null if the action is _Invalid.
        /// </summary>
        protected EgdRequest( ConfigActions action, string method )
        {
            Action = action;
            m_Method = method;
            RequestBodyBytes = null;
            RequestBodyString = null;
            StartQueryString();
        }

        private void SetExpectXmlErrorObjectFromMethod()
        {
            // The comparison is ordinal and case-sensitive, so "get" counts as a method that
            // expects an XML error object.
            if ( string.CompareOrdinal( m_Method, "GET" ) == 0 || string.CompareOrdinal( m_Method, "HEAD" ) == 0 )
            {
                m_ExpectXmlErrorObject = false;
            }
            else
            {
                m_ExpectXmlErrorObject = true;
            }
        }

        public bool ExpectXmlErrorObject
        {
            get { return m_ExpectXmlErrorObject; }
        }

        public string Method
        {
            get { return m_Method; }
        }

        public byte[] RequestBodyBytes
        {
            get { return m_RequestBodyBytes; }
            set
            {
                m_RequestBodyString = null;
                m_RequestBodyBytes = value;
            }
        }

        /// <summary>
        /// Setting either body clears the other; an empty string is stored as null, so empty and
        /// null both mean no text body.
        /// </summary>
        public string RequestBodyString
        {
            get { return m_RequestBodyString; }
            set
            {
                m_RequestBodyBytes = null;
                m_RequestBodyString = value;
                if ( value == string.Empty )
                {
                    m_RequestBodyString = null;
                }
            }
        }

        public bool ExpectBinaryResponse
        {
            get { return m_ExpectBinaryResponse; }
        }

        public static EgdRequest MakeGetVersion()
        {
            EgdRequest request = new EgdRequest( ConfigActions.GetVersion, "GET" );
            // Overrides the GET default set by nothing here, since the bare constructor never
            // calls SetExpectXmlErrorObjectFromMethod.
            request.m_ExpectXmlErrorObject = true;
            return request;
        }

        public static EgdRequest MakeGetDocument( EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, bool active, IEgdTimeSpec clientsConfigTime )
        {
            // The summary document is requested with producer 0 whatever ID was passed.
            if ( docType == EgdCfgClientLibrary.EgdConfigDocType.ConfigurationSummary )
            {
                producerId = 0u;
            }
            EgdRequest request = new EgdRequest( ConfigActions.GetDoc, "GET", docType, producerId, active );
            if ( clientsConfigTime == null )
            {
                return request;
            }
            // A time whose seconds and nanoseconds are both zero is treated like null, so no time
            // parameters are added.
            if ( clientsConfigTime.Seconds == 0u && clientsConfigTime.Nanoseconds == 0 )
            {
                return request;
            }
            request.AppendToQuery( "ConfigTimeSecs", (object)clientsConfigTime.Seconds );
            request.AppendToQuery( "ConfigTimeNSecs", (object)clientsConfigTime.Nanoseconds );
            return request;
        }

        public static EgdRequest MakePutDocument( EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, bool active, bool overwrite, string xmlContent )
        {
            EgdRequest request = new EgdRequest( ConfigActions.PostDoc, "POST", docType, producerId, active );
            // Overwrite lands after Active, e.g. "...&Active=false&Overwrite=true".
            request.AppendToQuery( "Overwrite", overwrite );
            request.RequestBodyString = xmlContent;
            request.m_Headers = new WebHeaderCollection();
            request.m_Headers.Set( "Content-Type", "text/xml" );
            return request;
        }

        public static EgdRequest MakeDeleteDocument( EgdCfgClientLibrary.EgdConfigDocType docType, uint producerId, bool active )
        {
            return new EgdRequest( ConfigActions.DeleteDoc, "DELETE", docType, producerId, active );
        }

        public static EgdRequest MakeDeleteDevice( uint producerId, bool active )
        {
            return new EgdRequest( ConfigActions.DeleteDevice, "DELETE", producerId, active );
        }

        public static EgdRequest MakeDeleteAllDevices( bool active )
        {
            return new EgdRequest( ConfigActions.DeleteAllDevices, "DELETE", active );
        }

        public static EgdRequest MakeBackupDocuments( bool active, uint[] producerIds, EgdCfgClientLibrary.EgdConfigDocType[] docTypes )
        {
            EgdRequest request = new EgdRequest( ConfigActions.BackupDocs, "GET", producerIds, docTypes, active );
            request.m_ExpectBinaryResponse = true;
            request.m_Headers = new WebHeaderCollection();
            request.m_Headers.Set( "Accept", "application/zip" );
            return request;
        }

        public static EgdRequest MakeRestoreDocuments( bool active, byte[] zippedContent )
        {
            EgdRequest request = new EgdRequest( ConfigActions.RestoreDocs, "POST", active );
            request.RequestBodyBytes = zippedContent;
            request.m_Headers = new WebHeaderCollection();
            request.m_Headers.Set( "Content-Type", "application/zip" );
            return request;
        }

        /// <summary>
        /// Resets the query so the first append starts with "?". For example, producers {5, 12} and
        /// a single doc type give "?Action=BackupDocs&amp;ProducerIDs=5;12&amp;Type=&lt;member
        /// name&gt;".
        /// </summary>
        protected void StartQueryString()
        {
            m_QueryString = null;
            if ( Action != ConfigActions._Invalid )
            {
                AppendToQuery( "Action", (object)Action );
            }
            if ( ProducerId != null )
            {
                if ( ProducerId.GetLength( 0 ) == 1 )
                {
                    AppendToQuery( "ProducerID", (object)ProducerId[0] );
                }
                else
                {
                    // A zero-length producer array reaches ProducerId[0] here and throws
                    // IndexOutOfRangeException.
                    string producerIds = ProducerId[0].ToString( "d" );
                    for ( int i = 1; i < ProducerId.GetLength( 0 ); i++ )
                    {
                        producerIds = producerIds + ";" + ProducerId[i].ToString( "d" );
                    }
                    AppendToQuery( "ProducerIDs", (object)producerIds );
                }
            }
            if ( DocType != null )
            {
                if ( DocType.GetLength( 0 ) == 1 )
                {
                    AppendToQuery( "Type", (object)DocType[0] );
                    return;
                }
                string docTypes = DocType[0].ToString();
                for ( int i = 1; i < DocType.GetLength( 0 ); i++ )
                {
                    docTypes = docTypes + ";" + DocType[i].ToString();
                }
                AppendToQuery( "DocTypes", (object)docTypes );
            }
        }

        protected void AppendToQuery( string name, bool val )
        {
            if ( m_QueryString == null )
            {
                // bool.ToString gives "True" or "False", lowered to "true" or "false".
                m_QueryString = "?" + name + "=" + val.ToString().ToLower();
                return;
            }
            m_QueryString = m_QueryString + "&" + name + "=" + val.ToString().ToLower();
        }

        protected void AppendToQuery( string name, object val )
        {
            if ( m_QueryString == null )
            {
                // The value is inserted as its ToString text; enums give their member name and
                // null gives an empty value.
                m_QueryString = "?" + name + "=" + val;
                return;
            }
            m_QueryString = m_QueryString + "&" + name + "=" + val;
        }

        public HttpWebRequest MakeWebRequest( string baseUrl )
        {
            // A null query string concatenates as empty, so the URI is baseUrl alone.
            Uri uri = new Uri( baseUrl + m_QueryString );
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create( uri );
            webRequest.Method = Method;
            if ( m_Headers != null )
            {
                foreach ( string key in m_Headers.AllKeys )
                {
                    // Accept and Content-Type are restricted headers that Headers.Set rejects, so
                    // they are skipped here and assigned through the properties below.
                    if ( !WebHeaderCollection.IsRestricted( key ) )
                    {
                        webRequest.Headers.Set( key, m_Headers[key] );
                    }
                }
                // The indexer returns null for an absent key, so a header the factory did not set
                // leaves that property null.
                webRequest.Accept = m_Headers["Accept"];
                webRequest.ContentType = m_Headers["Content-Type"];
            }
            return webRequest;
        }
    }
}
