/*
 * Fills a UI Text with the localized string of the referenced entry when the component wakes,
 * looking the entry up through EntryManager; calling SetText again repeats the lookup and
 * overwrites the text.
 */
using UnityEngine;
using System.Reflection;
using UnityEngine.UI;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core
{
    [System.Serializable]
    [AddComponentMenu("")]
    public class Localize : MonoBehaviour
    {
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef localizedString;
        /// <summary>
        /// Hidden in the inspector yet dereferenced in SetText, so it has to be assigned before
        /// Awake runs.
        /// </summary>
        [HideInInspector]
        public Text uiText;

        protected LocalizedStringEntry _localizedStringEntry;


        protected void Awake()
        {
            SetText();
        }

        public void SetText()
        {
            _localizedStringEntry = EntryManager.instance.Get<LocalizedStringEntry>(localizedString);
            uiText.text = _localizedStringEntry.GetLocalizedString();
        }

        #region Logging
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
