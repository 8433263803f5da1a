namespace DALVERO.Core.UI
{
    /// <summary>A list element that shows its data on a pooled clickable object</summary>
    public interface IPoolListElement_ClickableDataElement : ITooltipTarget
    {
    }
}
