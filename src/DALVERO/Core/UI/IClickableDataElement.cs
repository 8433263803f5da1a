namespace DALVERO.Core.UI
{
    using DALVERO.Core.UI.Internal;

    /// <summary>A clickable UI element that shows a data value, so a list can hand it its data</summary>
    public interface IClickableDataElement : IClickableElement, IScrollingListObject
    {
    }
}
