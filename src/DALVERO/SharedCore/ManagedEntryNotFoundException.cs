/*
 * Exception type raised when a managed entry cannot be found; each constructor forwards its
 * arguments to System.Exception.
 */
using System;

namespace DALVERO.SharedCore {
    public class ManagedEntryNotFoundException : Exception {
        public ManagedEntryNotFoundException() : base() {}
        public ManagedEntryNotFoundException(string message) : base(message) {}
        public ManagedEntryNotFoundException(string message, Exception innerException) : base(message, innerException) {}
    } // End of class ManagedEntryNotFoundException
}
