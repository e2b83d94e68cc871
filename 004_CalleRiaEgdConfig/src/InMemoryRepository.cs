using System.Collections.Specialized;
using EgdCfgClientLibrary;

namespace CalleRia.EgdConfig
{
	public partial class InMemoryRepository : HasLastConfigErrorBase, IEgdRepositoryReader
	{
		private RepositoryProperties m_Properties;
		// key = repository key, value =  IStandardEgdXmlDocument (doc)
		protected System.Collections.IDictionary m_ConfigObjectDict;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="properties">
		/// The <c>RepositoryProperties</c> object that identifies
		/// this repository.</param>
		public InMemoryRepository(RepositoryProperties properties)
		{
			// Save Repository properties
			m_Properties = properties;
			// Create hash table (dictionary) with configuration objects.
			m_ConfigObjectDict = new HybridDictionary();
		}

		/// <summary>
		/// Returns an object (interface) that provides general access
		/// to the top-level properties of a repository.
		/// </summary>
		/// <returns>Repository properties as configured in the repository.</returns>
		public IEgdRepositoryProperties GetRepositoryProperties()
		{
			return m_Properties;
		}

		/// <summary>Returns a string that acts as a key that can be used
		/// to uniquely identify an EGD document in an XML repository.</summary>
		/// The key consists of two parts: <p></p>
		/// 1) EgdDocType and <p></p>
		/// 2) producerID.
		private string GetKey(EgdConfigDocType docType, uint producerId)
		{
			// For example, ProducedData with producer 5 gives the key "ProducedData/5".
			return docType.ToString() + "/" + producerId;
		}

		/// <summary>
		/// Return a standard EGD xml document of DocType=EAD, EMP etc.
		/// </summary>
		/// <remarks>
		/// Returns <c>null</c> and sets the last error if not found.
		/// </remarks>
		public IStandardEgdXmlDocument GetObject(EgdConfigDocType docType, uint producerId)
		{
			string key = GetKey(docType, producerId);
			IStandardEgdXmlDocument doc;
			ClearLastError();
			// The dictionary indexer returns null for a missing key rather than throwing.
			doc = (IStandardEgdXmlDocument) (m_ConfigObjectDict[key]);
			if (doc == null)
			{
				// The last error is set only on a miss, and a hit clears it, as callers check
				// IsError after each call.
				SetLastError(
					ConfigStatusCode.DeviceDoesNotExist,
					EgdCoeConfigResources.ErrorMsg_INVALID_PRODUCER_ID_DeviceDoesNotExist,
					producerId);
			}
			return doc;
		}

		/// <summary>
		/// Stores a standard EGD xml document of DocType=EAD, EMP etc.
		/// </summary>
		public void PutObject(IStandardEgdXmlDocument doc, uint producerId)
		{
			// The key comes from the document's own DocType. Storing a second document with the
			// same type and producer replaces the first.
			string key = GetKey(doc.DocType, producerId);
			m_ConfigObjectDict[key] = doc;
		}

		/// <summary>
		/// Compares this repository's configuration summary with that of serverRepositoryReader.
		/// </summary>
		public bool CompareRepositories(out EgdNodeDiff[] nodeDiffs, IEgdCfgClientDotNet serverRepositoryReader)
		{
			return EgdCfgClient.CompareRepositories(this, out nodeDiffs, serverRepositoryReader);
		}
	}
}
