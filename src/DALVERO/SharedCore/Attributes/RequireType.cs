using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Limits what a reference field may point at in the inspector. The type is given either as a
    /// Type or by its full name; order ranks it against other attributes on the same field.
    /// </summary>
    public class RequireType : Attribute {
        public readonly Type type;
        public readonly string typeName;

        public int order = 0;

        public RequireType(Type type) {
            this.type = type;
        }

        public RequireType(string typeName) {
            this.typeName = typeName;
        }
    } // End of class RequireType
}
