namespace DALVERO.SharedCore {
    /// <summary>
    /// The service that holds the catalog entries. It is handed to ManagedEntry.Initialize, so an
    /// entry can reach the catalog while it initializes.
    /// </summary>
    public interface IManagedEntryService {
    } // End of interface IManagedEntryService
}
