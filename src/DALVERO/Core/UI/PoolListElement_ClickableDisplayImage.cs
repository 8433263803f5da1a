namespace DALVERO.Core.UI
{
    using UnityEngine;
    using UnityEngine.UI;


	using Parameter;

    /// <summary>
    /// UI_ClickableDataElement that will load into the PooledResource UIObjectLoader when put in a scroll-rect
    /// </summary>
    [DefaultListElement(typeof(IPoolListElement_ClickableDisplayImage))]
    public class PoolListElement_ClickableDisplayImage : PoolListElement_ClickableDisplayImage<IClickableDisplayImage>
    {
    }

    /// <summary>
    /// Adds no members; it binds the click and tooltip behaviour to objects that show an image.
    /// </summary>
    public class PoolListElement_ClickableDisplayImage<POOLOBJ> : PoolListElement_ClickableDataElement<POOLOBJ>, IPoolListElement_ClickableDisplayImage
        where POOLOBJ : IClickableDisplayImage
    {
    }
}
