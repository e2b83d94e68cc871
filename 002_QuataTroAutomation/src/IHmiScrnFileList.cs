using System.Collections;
using System.ComponentModel;

namespace QuataTro.Automation
{
    /// <summary>
    /// List of screen files indexed by screen name; the indexer returns the first match.
    /// </summary>
    public interface IHmiScrnFileList : ICollection
    {
        // Indexers
        [Description("Indexes the first HmiScreenEntry instance with the given screen name.")]
        IHmiScrnFile this[string name] { get; }

        // Methods
        IHmiScrnFile Add(string name);
        /// <summary>
        /// Remove, Contains and Clear all work by screen name.
        /// </summary>
        void Remove(string name);

        bool Contains(string name);
        void Clear();

        /// Used by SysSatusFormScreenFiles to view the system screens on the system setup form

        bool GetMasterScreenFiles();

        /// <summary>
        /// Counts the entries with Use set.
        /// </summary>
        int CountUsed { get; }

        /// <summary>
        /// True when both lists agree on which files are used.
        /// </summary>
        bool UsageEqualTo(IHmiScrnFileList screenList);

        /// <summary>
        /// Holds the system component that owns the list.
        /// </summary>
        object SysComponent { get; set; }
    }
}
