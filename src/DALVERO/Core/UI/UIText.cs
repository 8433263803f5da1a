namespace DALVERO.Core.UI
{
    using UnityEngine.UI;

    /// <summary>A Text that can show a localized string entry</summary>
    public class UIText : Text
    {
        /// <summary>
        /// Shows the entry's text for the current language; entry_ must not be null.
        /// </summary>
        public void SetLocalizedText(LocalizedStringEntry entry_)
        {
            this.text = entry_.GetLocalizedString();
        }
    }
}
