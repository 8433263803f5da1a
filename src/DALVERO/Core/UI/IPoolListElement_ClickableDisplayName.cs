namespace DALVERO.Core.UI
{
    /// <summary>A list element that shows its data's name on a pooled clickable object</summary>
    public interface IPoolListElement_ClickableDisplayName : IPoolListElement_ClickableDataElement
    {
    }
}
