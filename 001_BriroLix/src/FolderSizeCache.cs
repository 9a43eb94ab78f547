/*
 * Caches nullable decimal values per absolute path, grouped by drive letter. FolderSizeCache hands
 * out one CacheEntriesCollection per letter, creating it on first read, and Invalidate drops a
 * whole drive. Each collection can merge in new values, copy itself, and prune paths whose state
 * is not true.
 */
#region usings

using System.Linq;
using System.Collections.Generic;

#endregion

namespace BriroLix
{
    public class FolderSizeCache
    {
        Dictionary<char, CacheEntriesCollection> entries;

        #region properties

        public CacheEntriesCollection this[char driveLetter]
        {
            get
            {
                // Reading an unknown letter creates and stores an empty collection, so the getter
                // never returns null.
                return GetOrCreateCacheFor(driveLetter);
            }
            set
            {
                entries[driveLetter] = value;
            }
        }

        #endregion

        #region constructors

        public FolderSizeCache()
        {
            entries = new Dictionary<char, CacheEntriesCollection>();
        }

        #endregion

        #region methods

        public void Invalidate(char driveLetter)
        {
            entries.Remove(driveLetter);
        }

        CacheEntriesCollection GetOrCreateCacheFor(char driveLetter)
        {
            if (!entries.ContainsKey(driveLetter))
            {
                entries[driveLetter] = new CacheEntriesCollection();
            }
            return entries[driveLetter];
        }

        #endregion
    }

    public class CacheEntriesCollection
    {
        Dictionary<string, decimal?> entries;

        #region properties

        public List<string> Paths
        {
            get
            {
                // Paths returns a new list of the keys, so RefreshAccordingToStates can remove
                // entries while iterating it.
                return entries.Keys.ToList();
            }
        }

        public decimal? this[string absolutePath]
        {
            get
            {
                // A missing path and a path stored as null both read as null.
                if (entries.ContainsKey(absolutePath))
                {
                    return entries[absolutePath];
                }
                return null;
            }
            set
            {
                entries[absolutePath] = value;
            }
        }

        #endregion

        #region constructors

        public CacheEntriesCollection()
        {
            entries = new Dictionary<string, decimal?>();
        }

        public CacheEntriesCollection(Dictionary<string, decimal?> newEntries)
        {
            // The given dictionary is stored, not copied, so later changes made through either
            // reference are shared.
            entries = newEntries;
        }

        #endregion

        #region methods

        public CacheEntriesCollection Copy()
        {
            // Merging into an empty collection copies every entry, nulls included, into a new
            // dictionary.
            CacheEntriesCollection newCache = new CacheEntriesCollection();
            newCache.Merge(this);
            return newCache;
        }

        public void Merge(CacheEntriesCollection newCache)
        {
            Merge(newCache.entries);
        }

        /// <summary>
        /// Incoming values overwrite existing ones, except that a null never replaces a known
        /// value. For example, existing {a: 5} merged with {a: null, b: 7} gives {a: 5, b: 7}.
        /// </summary>
        public void Merge(Dictionary<string, decimal?> newCache)
        {
            foreach (string key in newCache.Keys)
            {
                decimal? value = this[key];
                if (value.HasValue)
                {
                    if (!newCache[key].HasValue)
                    {
                        continue;
                    }
                }
                this[key] = newCache[key];
            }
        }

        public void Invalidate()
        {
            entries.Clear();
        }

        public void RefreshAccordingToStates(Dictionary<string, bool> states)
        {
            foreach (string path in Paths)
            {
                // A path is kept only when states holds it with true; missing or false paths are
                // removed.
                if (!states.ContainsKey(path) || !states[path])
                {
                    entries.Remove(path);
                }
            }
        }

        #endregion

    }
}
