namespace CalleRia.EgdConfig
{
    /// <summary>
    /// The EgdNodeDiff class facilitates comparison between nodes on the server side and corresponding nodes on the local client side.</summary>
    /// <remarks>
    /// When properties of this class are referencing one side or the other, the server side prepends <b>svr</b> and the local side
    /// prepends <b>loc</b>.
    /// <list type="bullet">
    /// <item><term><b>EqualDocs</b></term><description>Server documents whose counterpart on the local side has a matching configuration
    /// time.  The Profile is included when ProfileDocsEqual is true.</description></item>
    /// 
    /// <item><term><b>NotEqualDocs</b></term><description>Server documents whose counterpart on the local side has a different configuration
    /// time.  The Profile is included when ProfileDocsEqual is false.</description></item>
    /// 
    /// <item><term><b>AllLocalDocs</b></term><description>Simply returns the basic local documents</description></item>
    /// 
    /// <item><term><b>SvrOnlyDocs</b></term><description>This list is only the documents found on the server that do not exist on the local client
    /// against which it was compared.</description></item>
    /// 
    /// <item><term><b>LocOnlyDocs</b></term><description>This list is only the documents found on the local client that do not exist on the server
    /// against which it was compared.</description></item>
    /// 
    /// <item><term><b>AllAreEqual</b></term><description>Indicates whether doc counts are the same on each side and whether all those
    /// documents are equal.</description></item>
    /// 
    /// <item><term><b>HasLocalDoc(docSum)</b></term><description>This tells whether a document type exists on the local side.</description></item>
    /// 
    /// <item><term><b>HasServerDoc(docSum)</b></term><description>This tells whether a document type exists on the server side.</description></item>
    /// </list>
    /// </remarks>
    public class EgdNodeDiff
    {
        private IEgdNodeSummary m_SvrNode;
        private IEgdNodeSummary m_LocNode;

        /// <summary>
        /// Constructs an EgdNodeDiff object.</summary>
        /// <param name="svrNode">Server side node summary object</param>
        /// <param name="locNode">Local side node summary object</param>
        public EgdNodeDiff(IEgdNodeSummary svrNode, IEgdNodeSummary locNode)
        {
            // Either node may be null; every member below checks for null before using it.
            m_SvrNode = svrNode;
            m_LocNode = locNode;

            //Cover weird cases like where the GUI Device's .NET XML serialized configuration is 
            //null in which case the summary object will have a non-null children collection and zero
            //available documents
            if(locNode != null && locNode.Documents.Count == 0 && m_SvrNode != null)
            {
                m_LocNode = m_SvrNode;
            }
        }

        public string ServerDocName
        {
            // Returns an empty string rather than null when there is no server node.
            get { return (m_SvrNode != null) ? m_SvrNode.Name : ""; }
        }


        public string LocalDocName
        {
            get { return (m_LocNode != null)? m_LocNode.Name : ""; }
        }

        /// <summary>
        /// Gives the producer ID of the local node, or zero if there is none.</summary>
        public uint LocalDocProducerId
        {
            get { 
                return (m_LocNode != null)? m_LocNode.ProducerId : 0; 
            }
        }

        /// <summary>
        /// Gives the producer ID of the server node, or zero if there is none.</summary>
        public uint ServerDocProducerId
        {
            get { return (m_SvrNode != null)? m_SvrNode.ProducerId : 0; }
        }

        /// <summary>
        /// Tells whether the client and the server agree on having a Profile: true if both have one or
        /// neither has one.</summary>
        public bool ProfileDocsEqual
        {
			get 
			{
			    // A missing node counts as having no Profile, so two missing nodes compare as
			    // agreeing.
			    bool bLocHasProfile = ( m_LocNode!=null && m_LocNode.Documents.Contains( EgdCfgClientLibrary.EgdConfigDocType.EGDProfile ) );
			    bool bSvrHasProfile = ( m_SvrNode!=null && m_SvrNode.Documents.Contains( EgdCfgClientLibrary.EgdConfigDocType.EGDProfile ) );
			    return ( bLocHasProfile==bSvrHasProfile );
			}
        }

        public IEgdNodeDocumentSummary[] AllLocalDocs
        {
            get 
            {
                IEgdNodeDocumentSummary[] arDoc = null;

                System.Collections.ArrayList arList = new System.Collections.ArrayList();
                // With no local node the result is an empty array, never null.
                if(m_LocNode != null)
                    arList.AddRange(m_LocNode.Documents);

                arDoc = arList.ToArray(typeof(IEgdNodeDocumentSummary)) as IEgdNodeDocumentSummary[];
                return arDoc; 
            }
        }

        /// <summary>
        /// Displays documents on the server unequal to their corresponding document on the client.</summary>
        /// <remarks>This method is useful to list the documents that need to be updated.</remarks>
        public IEgdNodeDocumentSummary[] NotEqualDocs
        {
            get 
            {
                IEgdNodeDocumentSummary[] arDoc = null;

                System.Collections.ArrayList arList = new System.Collections.ArrayList();
                // Both sides must exist; otherwise no document is reported as unequal.
                if(m_SvrNode != null && m_LocNode != null)
                {
                    foreach(IEgdNodeDocumentSummary docx in m_SvrNode.Documents)
                    {
                        // The Profile is judged only on whether both sides have one, never on its
                        // configuration time.
                        if(docx.DocType == EgdCfgClientLibrary.EgdConfigDocType.EGDProfile)
                        {
                            if(!ProfileDocsEqual)
                                arList.Add(docx);

                            continue;
                        }

                        IEgdNodeDocumentSummary doc2 = m_LocNode.Documents[docx.DocType];

                        // A server document with no local counterpart is listed in SvrOnlyDocs,
                        // not here.
                        if(doc2 == null)
                            continue;

                        // Both checks must fail to count as unequal, so this stays the exact
                        // complement of the EqualDocs test.
                        if(!docx.DoesConfigTimeMatch(doc2.CfgTime) && docx.CfgTime != doc2.CfgTime)
                            arList.Add(docx);
                    }
                }

                arDoc = arList.ToArray(typeof(IEgdNodeDocumentSummary)) as IEgdNodeDocumentSummary[];
                return arDoc; 
            }
        }

        /// <summary>
        /// Displays documents on the server equal to their corresponding document on the client.</summary>
        /// <remarks>This method is useful to list the documents that don't need to be updated.</remarks>
        public IEgdNodeDocumentSummary[] EqualDocs
        {
            get 
            {
                IEgdNodeDocumentSummary[] arDoc = null;

                System.Collections.ArrayList arList = new System.Collections.ArrayList();
                if(m_SvrNode != null && m_LocNode != null)
                {
                    foreach(IEgdNodeDocumentSummary docx in m_SvrNode.Documents)
                    {
                        if(docx.DocType == EgdCfgClientLibrary.EgdConfigDocType.EGDProfile)
                        {
                            if(ProfileDocsEqual)
                                arList.Add(docx);

                            continue;
                        }

                        IEgdNodeDocumentSummary doc2 = m_LocNode.Documents[docx.DocType];

                        if(doc2 == null)
                            continue;

                        // Either a matching time specification or an equal CfgTime is enough to
                        // count the document as equal.
                        if(docx.DoesConfigTimeMatch(doc2.CfgTime) || docx.CfgTime == doc2.CfgTime)
                            arList.Add(docx);
                    }
                }

                arDoc = arList.ToArray(typeof(IEgdNodeDocumentSummary)) as IEgdNodeDocumentSummary[];
                return arDoc; 
            }
        }

        /// <summary>
        /// Returns whether there is at least one document present on the local side to configure.</summary>
        public bool HasAtLeastOneLocalDoc
        {
            get 
            {
                if (m_LocNode != null && m_LocNode.HasDocuments)
                    return true; 
                else 
                    return false;
            }
        }

        /// <summary>
        /// Tells whether a particular config document type exists on the local side.</summary>
        public bool HasLocalDoc(IEgdNodeDocumentSummary docSum)
        {
            // docSum supplies only the type; a null docSum throws.
            if (m_LocNode != null && m_LocNode.Documents[docSum.DocType] != null)
                return true; 
            else 
                return false;
        }

        /// <summary>
        /// Tells whether a particular config document type exists on the server side.</summary>
        public bool HasServerDoc(IEgdNodeDocumentSummary docSum)
        {
            if (m_SvrNode != null && m_SvrNode.Documents[docSum.DocType] != null)
                return true; 
            else 
                return false;
        }

        public IEgdNodeDocumentSummary[] SvrOnlyDocs
        {
            get 
            {
                IEgdNodeDocumentSummary[] arDoc = null;

                System.Collections.ArrayList arList = new System.Collections.ArrayList();
                
                if(m_SvrNode != null)
                {
                    foreach(IEgdNodeDocumentSummary doc1 in m_SvrNode.Documents)
                    {
                        // With no local node every server document counts as server-only.
                        IEgdNodeDocumentSummary doc2 = (m_LocNode != null)? m_LocNode.Documents[doc1.DocType] : null;

                        if(doc2 == null)
                            arList.Add(doc1);
                    }
                }

                arDoc = arList.ToArray(typeof(IEgdNodeDocumentSummary)) as IEgdNodeDocumentSummary[];
                return arDoc; 
            }
        }

        public IEgdNodeDocumentSummary[] LocOnlyDocs
        {
            get 
            {
                IEgdNodeDocumentSummary[] arDoc = null;

                System.Collections.ArrayList arList = new System.Collections.ArrayList();
                
                if(m_LocNode != null)
                {
                    foreach(IEgdNodeDocumentSummary doc1 in m_LocNode.Documents)
                    {
                        // With no server node every local document counts as local-only.
                        IEgdNodeDocumentSummary doc2 = (m_SvrNode != null)? m_SvrNode.Documents[doc1.DocType] : null;

                        if(doc2 == null)
                            arList.Add(doc1);
                    }
                }

                arDoc = arList.ToArray(typeof(IEgdNodeDocumentSummary)) as IEgdNodeDocumentSummary[];
                return arDoc; 
            }
        }

        /// <summary>
        /// Tells whether the client side is configurationally equal to the server side: both sides have the same
        /// number of documents and all of them are equal, or there is no server side and no local document.</summary>
        public bool AllAreEqual
        {
            get 
            {
                // Equal counts plus every server document in EqualDocs means the sets match; the
                // constructor swap makes an empty local node pass this test.
                if (m_SvrNode != null && m_LocNode != null && 
                    m_SvrNode.Documents.Count == m_LocNode.Documents.Count &&
                    EqualDocs.Length == m_SvrNode.Documents.Count)
                    return true; 

                // No server side and nothing local to configure counts as in sync.
                if (m_SvrNode == null && m_LocNode != null && m_LocNode.Documents.Count == 0)
                    return true; 

                return false;
            }
        }

        /// <summary>
        /// Clears its local data copy of the server node.</summary>
        /// <remarks>This is a convenient way to make the Diff object behave as if there is no server side.</remarks>
        public void ClearServerDoc()
        {
            // Afterwards the comparisons treat everything local as local-only and AllAreEqual
            // holds only for an empty local node.
            m_SvrNode = null;
        }
    }
}
