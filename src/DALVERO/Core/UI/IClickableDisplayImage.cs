namespace DALVERO.Core.UI
{
    /// <summary>A clickable data element that shows its data's image</summary>
    public interface IClickableDisplayImage : IClickableDataElement
    {
    }
}
