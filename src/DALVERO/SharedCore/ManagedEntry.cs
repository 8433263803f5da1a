using System;

using DALVERO.SharedCore.Attributes;

namespace DALVERO.SharedCore {
    /// <summary>
    /// The base class for catalog entries. Refs match entries by id, so id 0 is reserved for "no
    /// entry".
    /// </summary>
    [Serializable]
    public abstract class ManagedEntry {

        [InspectorManagedEntryId]
        public int id;

        private bool isInitialized = false;

        [InspectorManagedEntryInternalName]
        public string internalName = string.Empty;

        // Start from protected constructor.

        protected ManagedEntry() {
            // Nothing special.
        }

        // Now definitions of properties.

        //! A flag indicating whether the initialization process has been run.
        public bool IsInitialized {
            get {
                return isInitialized;
            }
        }

        // Now definitions of methods.

        //! A hook to do item initialization.
        /*!
            The only restriction is that this method should not depend on some
            module functionality which is initialized after the manager service
            startup.
        */
        protected virtual void Initialize(IManagedEntryService entryService) {
            // Do absolutely nothing by default.
        }

        /// <summary>
        /// The flag is set only after Initialize returns. If the hook throws, IsInitialized stays
        /// false. Calling this again runs the hook again.
        /// </summary>
        public void RunInitialization(IManagedEntryService entryService) {
            Initialize(entryService);
            isInitialized = true;
        }

        public override string ToString() {
            return this.internalName + " (" + GetType().FullName + ")";
        }
    } // End of class ManagedEntry
}
