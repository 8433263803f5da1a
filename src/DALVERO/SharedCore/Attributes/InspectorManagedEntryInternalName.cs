using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Marks the field that holds a ManagedEntry's internal name, so the inspector can show it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorManagedEntryInternalName : Attribute {
    } // End of class InspectorManagedEntryInternalName
}
