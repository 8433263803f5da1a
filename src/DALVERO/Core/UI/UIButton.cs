namespace DALVERO.Core.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// A Button with one click action per mouse button and hover actions. A left
    /// click runs through onClick, so anything that presses the button reaches the left action.
    /// </summary>
    public class UIButton : Button, IDragHandler, IEndDragHandler
    {
        [NonSerialized]
        private Dictionary<PointerEventData.InputButton, Action> _clickEvents = new Dictionary<PointerEventData.InputButton, Action>();
        [NonSerialized]
        private UnityEvent _hookedOnClick;

        private Action _hoverEnter;
        private Action _hoverExit;

        /// <summary>Whether hovering this button should show a tooltip (read by the tooltip display)</summary>
        public bool TooltipEnabled { get; set; }

        private Action<Vector3> _dragBegin;
        private Action<Vector3, Vector3, Vector3> _drag;
        private Action _dragRelease;
        private bool _dragging;

        /// <summary>
        /// With dragging on, a drag begins once the pointer is further than the threshold from
        /// where it was pressed.
        /// </summary>
        public bool EnableDragging { get; set; }
        public float DraggingThresholdDistance { get; set; }

        /// <summary>Replaces the drag callbacks: begin (start), update (start, current, velocity), release</summary>
        public void SetDragFunctions(Action<Vector3> dragBegin_, Action<Vector3, Vector3, Vector3> drag_, Action dragRelease_)
        {
            _dragBegin = dragBegin_;
            _drag = drag_;
            _dragRelease = dragRelease_;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_dragging) {
                if (!EnableDragging || (eventData.position - eventData.pressPosition).magnitude <= DraggingThresholdDistance) {
                    return;
                }
                _dragging = true;
                if (_dragBegin != null) {
                    _dragBegin(eventData.pressPosition);
                }
            }
            if (_drag != null) {
                _drag(eventData.pressPosition, eventData.position, eventData.delta / Time.deltaTime);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_dragging) {
                return;
            }
            _dragging = false;
            if (_dragRelease != null) {
                _dragRelease();
            }
        }

        /// <summary>Replaces both hover actions; null clears one</summary>
        public void SetHoverEvents(Action hoverEnter_, Action hoverExit_)
        {
            _hoverEnter = hoverEnter_;
            _hoverExit = hoverExit_;
        }

        /// <summary>Removes the click action of every mouse button, and the hover actions when asked</summary>
        public void ClearClickEvents(bool clearHoverEvents_)
        {
            _clickEvents.Clear();
            if (clearHoverEvents_) {
                _hoverEnter = null;
                _hoverExit = null;
            }
        }

        /// <summary>Replaces the action for that mouse button</summary>
        public void SetClickEvent(Action clickEvent_, PointerEventData.InputButton inputButton_)
        {
            _clickEvents[inputButton_] = clickEvent_;

            // onClick is listened to once; a copied button gets its own listener.
            if (!object.ReferenceEquals(_hookedOnClick, onClick)) {
                onClick.AddListener(_OnLeftClick);
                _hookedOnClick = onClick;
            }
        }

        /// <summary>
        /// Left clicks go through Button (onClick); other buttons run their action directly when the
        /// button is active and interactable.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) {
                base.OnPointerClick(eventData);
                return;
            }
            if (!isActiveAndEnabled || !IsInteractable()) {
                return;
            }
            _RunClickEvent(eventData.button);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_hoverEnter != null) {
                _hoverEnter();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_hoverExit != null) {
                _hoverExit();
            }
        }

        private void _OnLeftClick()
        {
            _RunClickEvent(PointerEventData.InputButton.Left);
        }

        private void _RunClickEvent(PointerEventData.InputButton inputButton_)
        {
            Action clickEvent;
            if (_clickEvents.TryGetValue(inputButton_, out clickEvent) && clickEvent != null) {
                clickEvent();
            }
        }
    }
}
