using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Draws a button beside the field that calls the named method of the same object. A field
    /// may carry several buttons. DirtyObject marks the object changed after the call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class InspectorButton : Attribute {
        public readonly string methodName;
        public readonly string label;
        public readonly bool editorOnly;

        public bool DirtyObject { get; set; }

        public InspectorButton(string methodName, string label, bool editorOnly) {
            this.methodName = methodName;
            this.label = label;
            this.editorOnly = editorOnly;
        }
    } // End of class InspectorButton
}
