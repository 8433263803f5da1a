namespace DALVERO.Core.UI
{
    /// <summary>A list element that shows its data's image on a pooled clickable object</summary>
    public interface IPoolListElement_ClickableDisplayImage : IPoolListElement_ClickableDataElement
    {
    }
}
