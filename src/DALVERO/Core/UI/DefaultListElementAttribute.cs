namespace DALVERO.Core.UI
{
    using System;

    /// <summary>
    /// Read from a class to find which list element type to use for it by default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultListElementAttribute : Attribute
    {
        public readonly Type elemType;

        /// <summary>Construct the attribute with the default type of the element</summary>
        /// <param name="elemType_">Object type of list element to associate with the class it prefixes</param>
        public DefaultListElementAttribute(Type elemType_)
        {
            this.elemType = elemType_;
        }
    }
}
