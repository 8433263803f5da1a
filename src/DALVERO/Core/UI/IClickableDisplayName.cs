namespace DALVERO.Core.UI
{
    using UnityEngine;

    /// <summary>A clickable data element that shows its data's name</summary>
    public interface IClickableDisplayName : IClickableDataElement
    {
        /// <summary>Null colours restore the element's original ones</summary>
        void SetColor(Color? buttonColor_, Color? textColor_);
    }
}
