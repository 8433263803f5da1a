namespace DALVERO.Core.UI.Parameter
{
    /// <summary>
    /// Wraps any data value so it can be shown where an IDisplayName is expected; the name is the
    /// value's ToString().
    /// </summary>
    public class DisplayName_FromParameter : IDisplayName
    {
        private readonly object _parameter;

        public DisplayName_FromParameter(object parameter_)
        {
            _parameter = parameter_;
        }

        public string DisplayName
        {
            get { return _parameter.ToString(); }
        }
    }
}
