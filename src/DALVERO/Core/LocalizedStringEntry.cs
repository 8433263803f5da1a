using System;
using System.Collections.Generic;
using UnityEngine;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    /// <summary>
    /// A catalog entry holding one text per language. The text for Application.systemLanguage is
    /// shown, and English stands in for a language the entry lacks.
    /// </summary>
    [Serializable]
    public class LocalizedStringEntry : ManagedEntry
    {
        public readonly Dictionary<SystemLanguage, string> texts = new Dictionary<SystemLanguage, string>();

        /// <summary>
        /// The text for the system language, else the English one, else an empty string.
        /// </summary>
        public string GetLocalizedString()
        {
            string text;
            if (texts.TryGetValue(Application.systemLanguage, out text))
                return text;
            if (texts.TryGetValue(SystemLanguage.English, out text))
                return text;
            return string.Empty;
        }

        /// <summary>
        /// Fills {0}, {1}... of the localized text with args_. With no args the text is returned
        /// as is, so braces in it need no escaping.
        /// </summary>
        public string GetLocalizedParamString(params string[] args_)
        {
            string text = GetLocalizedString();
            if (args_.Length == 0)
                return text;
            return string.Format(text, args_);
        }

        /// <summary>
        /// The localized text, which is what a tooltip showing this entry displays.
        /// </summary>
        public override string ToString()
        {
            return GetLocalizedString();
        }
    }
}
