using System;
using System.Collections.Generic;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    /// <summary>
    /// The catalog of managed entries, keyed by id. It is a plain object that exists on first
    /// access and is not tied to a scene, so entries survive scene loads.
    /// </summary>
    public class EntryManager : IManagedEntryService
    {
        private static EntryManager _instance;
        public static EntryManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new EntryManager();
                return _instance;
            }
        }

        private readonly Dictionary<int, ManagedEntry> _entries = new Dictionary<int, ManagedEntry>();

        /// <summary>
        /// Initializes the entry and then keeps it under its id, replacing an entry with the same
        /// id. If initialization throws, the entry is not kept and the failure is rethrown wrapped
        /// in a ManagedEntryInitializationException.
        /// </summary>
        public void Add(ManagedEntry entry)
        {
            try
            {
                entry.RunInitialization(this);
            }
            catch (Exception e)
            {
                throw new ManagedEntryInitializationException("Entry \"" + entry.internalName + "\" (id " + entry.id + ", " + entry.GetType().FullName + ") failed to initialize.", e);
            }
            _entries[entry.id] = entry;
        }

        /// <summary>
        /// An invalid ref (id 0, "no entry") gives null; an id with no entry throws a
        /// ManagedEntryNotFoundException. An entry of another type than T gives null.
        /// </summary>
        public T Get<T>(ManagedEntryRef entryRef) where T : ManagedEntry
        {
            if (!entryRef.IsValid)
                return null;

            ManagedEntry entry;
            if (!_entries.TryGetValue(entryRef.Id, out entry))
                throw new ManagedEntryNotFoundException("No entry for " + entryRef + ".");
            return entry as T;
        }
    }
}
