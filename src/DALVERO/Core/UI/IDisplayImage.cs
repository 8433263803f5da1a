namespace DALVERO.Core.UI
{
    using UnityEngine;

    /// <summary>Data with an image to show</summary>
    public interface IDisplayImage
    {
        Sprite DisplayImage { get; }
    }
}
