namespace CalleRia.EgdConfig
{
    using System.Collections;

    using EgdCfgClientLibrary;


    /// <summary>
    /// The SupportedEgdDataTypesCollection interface.
    /// </summary>
    public interface ISupportedEgdDataTypesCollection
    {
        /// <summary>
        /// Gets the count.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The find.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// The EgdCfgClientLibrary.ISupportedEgdDataTypes.
        /// </returns>
        ISupportedEgdDataTypes Find(EgdDataTypes type);

        /// <summary>
        /// Adds a data type together with its support flag.
        /// </summary>
        ISupportedEgdDataTypes Add(EgdDataTypes type, bool supported);

        /// <summary>
        /// Returns whether the entry was added.
        /// </summary>
        bool Add(ISupportedEgdDataTypes obj);

        void Remove(EgdDataTypes type);

        IEnumerator GetEnumerator();

        /// <summary>
        /// Takes over the entries of source.
        /// </summary>
        void Copy(ISupportedEgdDataTypesCollection source);
    }
}
