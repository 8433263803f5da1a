using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Shows the field in the inspector without letting it be edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorReadOnly : Attribute {
    } // End of class InspectorReadOnly
}
