// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI): plain C# replacement, no layout or drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveAllListeners() { _calls.Clear(); }

        /// <summary>Calls the listeners in the order they were added; ones added during the call wait for the next.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Kept within 0..1 as in Unity.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Math.Max(0f, Math.Min(1f, value)); }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        private Graphic _targetGraphic;

        public bool interactable { get; set; } = true;

        /// <summary>The graphic the selectable tints: the first Graphic on its object (Unity fills it in when the component is added).</summary>
        public Graphic targetGraphic
        {
            get
            {
                if (_targetGraphic == null)
                {
                    _targetGraphic = GetComponent<Graphic>();
                }
                return _targetGraphic;
            }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
        }

        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>What the event system calls on a click: a left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !isActiveAndEnabled || !IsInteractable())
            {
                return;
            }
            onClick.Invoke();
        }
    }
}
