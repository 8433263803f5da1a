/*
 * Exception type for failures while initializing a managed entry; its three constructors pass
 * their arguments directly to System.Exception.
 */
using System;

namespace DALVERO.SharedCore {
    public class ManagedEntryInitializationException : Exception {
        public ManagedEntryInitializationException() : base() {}
        public ManagedEntryInitializationException(string message) : base(message) {}
        public ManagedEntryInitializationException(string message, Exception innerException) : base(message, innerException) {}
    } // End of class ManagedEntryInitializationException
}
