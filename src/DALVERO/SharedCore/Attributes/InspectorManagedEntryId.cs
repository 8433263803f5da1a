using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Marks the field that holds a ManagedEntry's id, so the inspector can show and assign it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorManagedEntryId : Attribute {
    } // End of class InspectorManagedEntryId
}
