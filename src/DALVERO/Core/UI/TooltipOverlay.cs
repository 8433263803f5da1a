namespace DALVERO.Core.UI
{
    /// <summary>
    /// Keeps the target the pointer is over, whose tooltip it would show (nothing is drawn here).
    /// Default is the shared overlay that clickable elements use when nothing else is set.
    /// </summary>
    public class TooltipOverlay : ITooltipHandler
    {
        private static TooltipOverlay _default;
        public static ITooltipHandler Default
        {
            get
            {
                if (_default == null)
                    _default = new TooltipOverlay();
                return _default;
            }
        }

        /// <summary>The element whose tooltip is shown; null hides the tooltip.</summary>
        public ITooltip Target { get; set; }
    }
}
