namespace DALVERO.Core.UI
{
    /// <summary>Something with a tooltip text to show</summary>
    public interface ITooltip
    {
        string Tooltip { get; }
    }
}
