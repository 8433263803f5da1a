using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Hides the field in the inspector while the named bool method of the same object returns
    /// false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorHide : Attribute {
        public readonly string conditionMethodName;

        public InspectorHide(string conditionMethodName) {
            this.conditionMethodName = conditionMethodName;
        }
    } // End of class InspectorHide
}
