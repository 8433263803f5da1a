/*
 * Adds colour and display-name handling on top of the clickable list element. Button and text
 * colours are stored and applied again on Respawn. Data that does not already implement
 * IDisplayName is wrapped before it is passed to the base SetData.
 */
namespace DALVERO.Core.UI
{
	using UnityEngine;

	using Parameter;

    /// <summary>
    /// UI_ClickableDataElement that will load into the PooledResource UIObjectLoader when put in a scroll-rect
    /// </summary>
    [DefaultListElement(typeof(IPoolListElement_ClickableDisplayName))]
    public class PoolListElement_ClickableDisplayName : PoolListElement_ClickableDisplayName<IClickableDisplayName>
    {
    }

    public class PoolListElement_ClickableDisplayName<POOLOBJ> : PoolListElement_ClickableDataElement<POOLOBJ>, IPoolListElement_ClickableDisplayName
        where POOLOBJ : IClickableDisplayName
    {
		/// <summary>
		/// A null colour is passed through as-is. In UI_ClickableDisplayName, a null colour
		/// restores the colour captured in OnPreseed.
		/// </summary>
		protected Color? _color_button = null;
		protected Color? _color_text = null;

		public void SetColor(Color? buttonColor_, Color? textColor_)
		{
			_color_button = buttonColor_;
			_color_text = textColor_;
			
			if(this._poolObject != null) {
				this._poolObject.SetColor(buttonColor_, textColor_);
			}
		}

        public override void Respawn()
        {
            base.Respawn();

			if(this._poolObject != null) {
				// Runs after base.Respawn, so the colours are applied on top of the click and
				// tooltip state.
				this._poolObject.SetColor(this._color_button, this._color_text);
			}
		}

		public override void SetData(object data_)
		{
            // data_ must not be null, because GetType is called on it. Any value that is not an
            // IDisplayName, such as a plain parameter, is wrapped in DisplayName_FromParameter
            // first.
            if (!typeof(IDisplayName).IsAssignableFrom(data_.GetType())) {
                base.SetData(new DisplayName_FromParameter(data_));
            } else {
			    base.SetData(data_);
            }
        }
    }
}
