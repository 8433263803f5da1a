using UnityEngine;
using UnityEngine.UI;
using DALVERO.Core;

/// <summary>
/// The "share your scare" screen shown after a death: the snapshot (photo or video thumbnail) of the
/// player on its RawImage, turned to match the device camera, and what is to be shared.
/// </summary>
public class ShareYourScareDialog : PoolObject
{
    public enum ShareTarget
    {
        Photo,
        Video
    }

    public GameObject mainPanel;
    public RawImage snapshotImage;

    internal ShareTarget shareTarget;

    public void SetShareTarget(ShareTarget target)
    {
        shareTarget = target;
    }

    public void SetCustomSnapshotTexture(Texture2D texture, bool isPhoto, Monster.Type killedBy)
    {
        snapshotImage.texture = texture;
    }

    /// <summary>
    /// Mirrors the snapshot image on the asked axes (a negative scale), unmirrored otherwise.
    /// </summary>
    public void SetCustomSnapshotOrientation(bool flipHorizontal, bool flipVertical)
    {
        Vector3 scale = snapshotImage.transform.localScale;
        scale.x = flipHorizontal ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        scale.y = flipVertical ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
        snapshotImage.transform.localScale = scale;
    }

    public void ShowMainPanel()
    {
        mainPanel.SetActive(true);
    }
}
