using System;

namespace DALVERO.SharedCore.Attributes {
    /// <summary>
    /// Tells the editor tooling whether to generate a Unity component wrapper for the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateUnityWrapper : Attribute {
        public readonly bool generate;

        public GenerateUnityWrapper(bool generate) {
            this.generate = generate;
        }
    } // End of class GenerateUnityWrapper
}
