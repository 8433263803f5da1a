/*
 * Shows the data's DisplayImage on a serialized Image after the base class stores the data.
 */
namespace DALVERO.Core.UI
{
    using UnityEngine;
    using UnityEngine.UI;

	public class UI_ClickableDisplayImage<DAT> : UI_ClickableDataElement<DAT>, IClickableDisplayImage
        where DAT : IDisplayImage
	{
		[SerializeField]
		protected Image _image_displayImage;

        public override void SetData(DAT data_)
        {
            base.SetData(data_);

            if (_image_displayImage != null) {
                // Null data keeps the sprite already shown instead of clearing it.
                _image_displayImage.sprite = data_ == null ? _image_displayImage.sprite : data_.DisplayImage;
            }
        }
    }

    public class UI_ClickableDisplayImage : UI_ClickableDisplayImage<IDisplayImage>
    {
    }
}
