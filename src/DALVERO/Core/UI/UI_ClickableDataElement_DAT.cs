namespace DALVERO.Core.UI
{
    using UnityEngine;
    using DALVERO.Core.UI.Internal;

    /// <summary>Base class for Clickable components that hold one data value of type DAT</summary>
    public class UI_ClickableDataElement<DAT> : UI_ClickableElement, IClickableDataElement, ISetTooltip, ITooltipTarget
    {
        [System.NonSerialized]
        protected DAT _data;

        /// <summary>Keeps the value; derived classes show it and call this base</summary>
        public virtual void SetData(DAT data_)
        {
            _data = data_;
        }

        /// <summary>
        /// Data from a list: a value of another type than DAT arrives as default(DAT).
        /// </summary>
        void IScrollingListObject.SetData(object data_)
        {
            SetData(data_.DynamicCast<DAT>());
        }

        GameObject ITooltipTarget.GameObject
        {
            get { return gameObject; }
        }
    }
}
