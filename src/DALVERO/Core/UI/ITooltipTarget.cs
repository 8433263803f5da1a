namespace DALVERO.Core.UI
{
    using UnityEngine;

    /// <summary>Something that reports hovering to a tooltip handler</summary>
    public interface ITooltipTarget
    {
        GameObject GameObject { get; }

        void SetTooltipHandler(ITooltipHandler handler_);
    }
}
