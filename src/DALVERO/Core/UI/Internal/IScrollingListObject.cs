namespace DALVERO.Core.UI.Internal
{
    /// <summary>An object a list element or list shows its data on</summary>
    public interface IScrollingListObject
    {
        void SetData(object data_);
    }
}
