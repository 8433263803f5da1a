namespace DALVERO.Core.UI
{
    /// <summary>Data with a name to show</summary>
    public interface IDisplayName
    {
        string DisplayName { get; }
    }
}
