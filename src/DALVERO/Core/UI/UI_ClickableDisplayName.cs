namespace DALVERO.Core.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>Universal component that implements all general functions such as display name</summary>
	public class UI_ClickableDisplayName : UI_ClickableDisplayName<IDisplayName>
	{
	}

	/// <summary>Universal component that implements all general functions such as display name</summary>
	public class UI_ClickableDisplayName<DAT> : UI_ClickableDataElement<DAT>, IClickableDisplayName
		where DAT : IDisplayName
	{
		[SerializeField]
		protected Text _text_displayName;

		/// <summary>
		/// Colours captured at preseed, used by SetColor whenever a null colour asks for the
		/// original.
		/// </summary>
		[System.NonSerialized]
		protected Color _color_button_preseed = new Color();
		[System.NonSerialized]
		protected Color _color_text_preseed = new Color();

        public override void OnPreseed()
        {
            base.OnPreseed();

			// Uses the button's own Image, or else the first one in its children; SetColor must
			// look them up in the same order.
			if(this._button != null) {
				// support setting the image's color when we need to
				UnityEngine.UI.Image img = this._button.GetComponent<UnityEngine.UI.Image>();
				if(img != null) {
					this._color_button_preseed = img.color;
				} else {
					img = this._button.GetComponentInChildren<UnityEngine.UI.Image>();
					if(img != null) {
						this._color_button_preseed = img.color;
					}
				}
			}

			if(this._text_displayName != null) {
				this._color_text_preseed = this._text_displayName.color;
			}
		}

        public override void SetData(DAT data_)
        {
            base.SetData(data_);

            if (_text_displayName != null) {
                // Null data or a null name both show an empty label.
                _text_displayName.text = data_ == null ? string.Empty : (data_.DisplayName ?? string.Empty);
            }
        }

		/// <summary>Set the colors of the object.</summary>
		/// <param name="buttonColor_">The color of the button, if it exists.</param>
		/// <param name="textColor_">The color of the text, if it exists.</param>
		public void SetColor(Color? buttonColor_, Color? textColor_)
		{
			if(this._button != null) {
				// support setting the image's color when we need to
				UnityEngine.UI.Image img = this._button.GetComponent<UnityEngine.UI.Image>();
				if(img != null) {
					// A null colour restores the one captured in OnPreseed.
					img.color = buttonColor_ ?? this._color_button_preseed;
				} else {
					img = this._button.GetComponentInChildren<UnityEngine.UI.Image>();
					if(img != null) {
						img.color = buttonColor_ ?? this._color_button_preseed;
					}
				}
			}

			if(this._text_displayName) {
				this._text_displayName.color = textColor_ ?? this._color_text_preseed;
			}
		}
	}
}
