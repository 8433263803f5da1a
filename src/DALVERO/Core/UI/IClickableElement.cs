namespace DALVERO.Core.UI
{
    /// <summary>A clickable UI element</summary>
    public interface IClickableElement : IClickable
    {
    }
}
