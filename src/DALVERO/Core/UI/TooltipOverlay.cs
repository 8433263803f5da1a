namespace DALVERO.Core.UI
{
    /// <summary>
    /// Shows the tooltip of whatever target the pointer is over. Default is the shared overlay that
    /// clickable elements use when nothing else is set.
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

        /// <summary>The text on show: the target's tooltip, or null when there is no target.</summary>
        public string Text
        {
            get { return Target == null ? null : Target.Tooltip; }
        }
    }
}
