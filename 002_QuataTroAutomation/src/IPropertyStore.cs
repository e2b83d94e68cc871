/*
 * Generic key-value store with an indexer, a lookup attempt, a key test and removal.
 */
namespace QuataTro.Automation
{
    public interface IPropertyStore<TKey, TValue>
    {
        TValue this[TKey key] { get; set; }

        bool TryGetValue(TKey key, out TValue value);

        bool ContainsKey(TKey key);

        void Remove(TKey key);
    }
}
