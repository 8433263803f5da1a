namespace DALVERO.Core.UI
{
    /// <summary>Something whose tooltip text can be set from outside</summary>
    public interface ISetTooltip
    {
        string Tooltip { set; }
    }
}
