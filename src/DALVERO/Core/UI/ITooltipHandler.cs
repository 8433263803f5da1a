namespace DALVERO.Core.UI
{
    /// <summary>Receives the element the pointer is hovering, to show its tooltip</summary>
    public interface ITooltipHandler
    {
        ITooltip Target { get; set; }
    }
}
