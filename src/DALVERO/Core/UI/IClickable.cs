namespace DALVERO.Core.UI
{
    using System;
    using UnityEngine.EventSystems;

    /// <summary>Something that runs an action when clicked with a given mouse button</summary>
    public interface IClickable
    {
        void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_);
    }
}
