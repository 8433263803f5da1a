/*
 * Pooled UI element that routes a UIButton's clicks, hover and drag to its own callbacks and
 * manages a tooltip for that button. OnPreseed binds the drag and hover handlers, and OnSpawn
 * resets tooltip visibility, turns dragging off and picks a default tooltip handler. Hovering
 * makes this element the handler's target, and leaving or clicking releases it only when this
 * element is still the target.
 */
namespace DALVERO.Core.UI
{
    using UnityEngine;
    using UnityEngine.Serialization;

    using SharedCore;
    using SharedCore.Attributes;

    // namespace-scope imports
    using EventType = UnityEngine.EventSystems.EventTriggerType;
    using PointerEventData = UnityEngine.EventSystems.PointerEventData;
	using RequireType = SharedCore.Attributes.RequireType;

    /// <summary>Base class for elements in a list that have a callback on click</summary>
    public class UI_ClickableElement : PoolObject, IClickableElement, ITooltip
	{
		#region Inspector

		/// <summary>
		/// FormerlySerializedAs keeps references assigned in the Inspector under the old field
		/// name.
		/// </summary>
		[SerializeField]
		[FormerlySerializedAs("_uiButton")]
		protected UIButton _button = null;

		[SerializeField]
		protected string _tooltipOverride = null;

		[SerializeField, RequireType(typeof(LocalizedStringEntry))]
		protected ManagedEntryRef _tooltipEntry = new ManagedEntryRef();
		public ManagedEntryRef TooltipEntry {
			get { return _tooltipEntry; }
			set { _tooltipEntry = value; }
		}

		[SerializeField]
		protected string _tooltipFallback = string.Empty;

		#endregion

		#region Variables

		[System.NonSerialized]
		protected ITooltipHandler _tooltipHandler = null;

		#endregion

		#region Properties

		/// <summary>
		/// The text is resolved in order: a non-empty override, then a valid localized entry, then
		/// the fallback, and finally an empty string.
		/// </summary>
		public virtual string Tooltip
		{
			set
			{
				_tooltipOverride = value;

				if(_button != null) {
					// Only the override is checked here, so setting null or an empty string
					// disables the button tooltip even if an entry or fallback exists.
					_button.TooltipEnabled = !string.IsNullOrEmpty(value);
				}
			}
			get { 
				if(!string.IsNullOrEmpty(_tooltipOverride)) {
					return _tooltipOverride;
				} else if(TooltipEntry.IsValid) {
					return TooltipEntry.As<LocalizedStringEntry>().ToString();
				} else {
					return _tooltipFallback ?? string.Empty;
				}
			}
		}

		protected Camera _inputCamera;

		#endregion

		#region Events

		/// <summary>
		/// These fire without arguments from the drag handlers that OnPreseed binds to the button.
		/// </summary>
		public System.Action DragBegin;
		public System.Action DragUpdate;
		public System.Action DragRelease;

		protected virtual void _Event_Clicked(System.Action event_)
		{
            // The ReferenceEquals check keeps a click from clearing a tooltip that another element
            // now owns. The tooltip is cleared before the click action runs.
            if (this._tooltipHandler != null && object.ReferenceEquals(this._tooltipHandler.Target, this)) {
                this._tooltipHandler.Target = null;
            }

			if(event_ != null) {
				event_();
			}
		}

		protected virtual void _OnHoverEnter()
		{
			if(_tooltipHandler != null) {
				_tooltipHandler.Target = this;
			}
		}

		protected virtual void _OnHoverExit()
		{
			if(_tooltipHandler != null && object.ReferenceEquals(_tooltipHandler.Target, this)) {
				_tooltipHandler.Target = null;
			}
		}

		#endregion

		public void SetInputCamera(Camera cam_)
		{
			_inputCamera = cam_;
		}

		/// <summary>
		/// Has no effect without a button. A threshold of 0 is the default.
		/// </summary>
		public void EnableDragging(bool enable, float dragThreshold = 0)
		{
			if(_button != null) {
				_button.EnableDragging = enable;
				_button.DraggingThresholdDistance = dragThreshold;
			}
		}

		public void SetButtonVisible(bool b)
		{
			if(_button != null && _button.image != null) {
				_button.image.gameObject.SetActive(b);
			}
		}

		public virtual void EnableButton(bool b)
		{
			Debug.Log("Method UI_ClickableElement.EnableButton(bool) - not implemented");
		}

		#region Overrides

		public override void OnPreseed()
		{
            base.OnPreseed();

			if(_button != null) {
				_button.SetDragFunctions(OnDragBegin, OnDrag, OnDragRelease);
				_button.SetHoverEvents(this._OnHoverEnter, this._OnHoverExit);
			}
		}

        public override void OnSpawn()
        {
            base.OnSpawn();
            
            if(_button != null) {
                // This uses the resolved Tooltip, so an entry or fallback also enables the button
                // tooltip.
                _button.TooltipEnabled = !string.IsNullOrEmpty(this.Tooltip);
				_button.EnableDragging = false;
			}

			// some elements need to put null for their tooltip handler, so otherwise we use the default tooltip handler.
            if (_tooltipHandler == null) {
                this._tooltipHandler = TooltipOverlay.Default;
            }
        }

		#endregion

		public virtual void ClearClickEvents(bool clearHoverEvents_ = true)
		{
			if(_button != null) {
				_button.ClearClickEvents(clearHoverEvents_);
			}
		}

		public override void SetClickEvent(System.Action event_, PointerEventData.InputButton inputButton_)
		{
			base.SetClickEvent(event_, inputButton_);

            if (_button != null) {
                // Every binding goes through _Event_Clicked, so a click always releases this
                // element's tooltip first. The lambda captures event_ for this button only.
                _button.SetClickEvent(() => {
                    this._Event_Clicked(event_);
                }, inputButton_);

                // Hover events are registered again here as well as in OnPreseed, so hover
                // tracking is present whenever a click event is set.
                _button.SetHoverEvents(this._OnHoverEnter, this._OnHoverExit);
            }
		}

		public virtual void SetTooltipHandler(ITooltipHandler tooltipHandler_)
		{
			this._tooltipHandler = tooltipHandler_;
		}

		#region Drag Event Handlers

		/// <summary>
		/// The drag handlers ignore their position and velocity arguments and just raise the
		/// matching action.
		/// </summary>
		public virtual void OnDragBegin(Vector3 startDragPosition_)
		{
			if(this.DragBegin != null) {
				this.DragBegin();
			}
		}
		public virtual void OnDrag(Vector3 originalPosition_, Vector3 currentPosition_, Vector3 dragVelocity_)
		{
			if(this.DragUpdate != null) {
				this.DragUpdate();
			}
		}
		public virtual void OnDragRelease()
		{
			if(this.DragRelease != null) {
				this.DragRelease();
			}
		}

		#endregion
	}
}
