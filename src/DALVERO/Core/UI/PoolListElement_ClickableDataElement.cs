/*
 * Wraps a pooled clickable object in a scrolling list element and remembers its per-button click
 * actions, tooltip handler and tooltip text. The element keeps the object currently in _listObject
 * in step with that state. Setters store each value and push it into the object right away when
 * one is present. Respawn pushes all stored values again, after base.Respawn, so an object that is
 * swapped in or respawned still gets them. Optional abilities (IClickable, ITooltipTarget,
 * ISetTooltip, ITooltip) are checked at run time and skipped when the object lacks them.
 */
namespace DALVERO.Core.UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using DALVERO.Core.UI.Internal;

	/// <summary>Base class for elements in a list that have a callback on click and a data element</summary>
	/// <typeparam name='POOLOBJ'>Pooled object</typeparam>
	public class PoolListElement_ClickableDataElement<POOLOBJ> : DALVERO.Core.UI.Internal.BaseScrollingPoolListElement, IPoolListElement_ClickableDataElement
		where POOLOBJ : IClickableDataElement
	{
		/// <summary>
		/// Reads the current _listObject as POOLOBJ through DynamicCast. Every method below treats
		/// a null result as "no pooled object yet" and then only stores its state.
		/// </summary>
		protected POOLOBJ _poolObject
		{
			get { return _listObject.DynamicCast< POOLOBJ>(); }
			set { _listObject = value; }
		}

		public void SetParams(params object[] data_)
		{
			this.SetData(data_);
		}

		/// <summary>
		/// Holds one action per mouse button. Setting a button again replaces its earlier action.
		/// </summary>
		protected Dictionary<PointerEventData.InputButton,Action> _clickEvents = new Dictionary<PointerEventData.InputButton,Action>();
		protected ITooltipHandler _tooltipHandler;

		protected string _tooltipOverride;
		public string Tooltip { 
			get {
				// A pooled object that implements ITooltip supplies the tooltip itself, and
				// _tooltipOverride is used only when it does not.
				return (_poolObject != null && typeof(ITooltip).IsAssignableFrom(_poolObject.GetType()) ? ((ITooltip)_poolObject).Tooltip : _tooltipOverride);
			}
			set {
				_tooltipOverride = value;
				if (_poolObject != null && typeof(ISetTooltip).IsAssignableFrom(_poolObject.GetType())) {
					((ISetTooltip)_poolObject).Tooltip = value;
				}
			} 
		}

		/// <summary>Sets the object to receive tooltip hover detection events</summary>
		public virtual void SetTooltipHandler(ITooltipHandler handler_)
		{
			this._tooltipHandler = handler_;
		}

		public virtual void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left)
		{
			// The action is stored before it is forwarded, so it can be applied again on Respawn
			// even when no pooled object exists yet.
			_clickEvents[inputButton_] = event_;
			if (_poolObject != null) {
				if (typeof(IClickable).IsAssignableFrom(_poolObject.GetType())) {
					((IClickable)_poolObject).SetClickEvent(event_, inputButton_);
				}
				// The tooltip handler is pushed along with the click event, so the object gets
				// both in one call.
				if (typeof(ITooltipTarget).IsAssignableFrom(_poolObject.GetType())) {
					((ITooltipTarget)_poolObject).SetTooltipHandler( _tooltipHandler );
                }

            }
		}

        GameObject ITooltipTarget.GameObject
        {
            get { return this.GameObject; }
        }

        public override void Respawn()
        {
            base.Respawn();

			if (_poolObject != null) {
				foreach(var i in _clickEvents) {
					// Every stored action is applied again because the respawned object may hold
					// none of them.
					_poolObject.SetClickEvent(i.Value, i.Key);
                }
                if (typeof(ITooltipTarget).IsAssignableFrom(_poolObject.GetType())) {
                    ((ITooltipTarget)_poolObject).SetTooltipHandler(_tooltipHandler);
                }
                // Respawn pushes the raw _tooltipOverride, while RefreshTooltips pushes the
                // resolved Tooltip property.
                if (typeof(ISetTooltip).IsAssignableFrom(_poolObject.GetType())) {
					((ISetTooltip)_poolObject).Tooltip = _tooltipOverride;
				}
			}
		}

		/// <summary>Re-assigns the click events to its PoolObject</summary>
        public virtual void RefreshClickEvents()
        {
			if(_poolObject != null) {
				foreach(var i in _clickEvents) {
					_poolObject.SetClickEvent(i.Value, i.Key);
				}
			}
		}
		
		/// <summary>Re-assigns the tooltips to its PoolObject</summary>
        public virtual void RefreshTooltips()
        {
			if(_poolObject != null) {
				if(typeof(ITooltipTarget).IsAssignableFrom(_poolObject.GetType())) {
					((ITooltipTarget)_poolObject).SetTooltipHandler(this._tooltipHandler);
				}
				// This uses Tooltip, so a pooled object that implements both ITooltip and
				// ISetTooltip gets its own value written back to it.
				if(typeof(ISetTooltip).IsAssignableFrom(_poolObject.GetType())) {
					((ISetTooltip)_poolObject).Tooltip = this.Tooltip;
				}
			}
		}
    }
}
