/*
 * Shows a localized string on a TextMesh, resolving the referenced entry through EntryManager on
 * Awake, in edit mode too, and on every UpdateText; optional arguments go to
 * GetLocalizedParamString. The SetText overloads swap the stored reference and refresh, leaving
 * text and reference unchanged for a null entry or an invalid reference.
 */
using UnityEngine;

using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using DALVERO.Core;


[RequireComponent( typeof( TextMesh ) )]
[ExecuteInEditMode]
public class LocalizedTextMesh : MonoBehaviour
{
    #region Logging
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    #endregion

    private LocalizedStringEntry localizedStringEntry;
    private TextMesh textMesh;

    [SerializeField]
    [RequireType(typeof(LocalizedStringEntry))]
    private ManagedEntryRef localizedStringEntryRef = new ManagedEntryRef();

    private void Awake()
    {
        textMesh = GetComponent<TextMesh>();
        UpdateText();
    }



    /// <summary>
    /// Looks the entry up again on each call, so a changed localizedStringEntryRef takes effect on
    /// the next call.
    /// </summary>
    public void UpdateText(params string[] args_)
    {
        localizedStringEntry = EntryManager.instance.Get<LocalizedStringEntry>(localizedStringEntryRef);
        textMesh.text = localizedStringEntry.GetLocalizedParamString(args_);
    }

    public void SetText(LocalizedStringEntry localizedString_, params string[] args_)
    {
        if (localizedString_ != null)
        {
            localizedStringEntryRef = new ManagedEntryRef(localizedString_);
            UpdateText(args_);
        }
    }

    public void SetText(ManagedEntryRef localizedStringRef_, params string[] args_)
    {
        if (localizedStringRef_.IsValid)
        {
            localizedStringEntryRef = localizedStringRef_;
            UpdateText(args_);
        }
    }
}
