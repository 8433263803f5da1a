// Stand-in for the iVidCapPro plugin (iVidCapProEdit, iOS video editing): plain C# replacement, no photo album.
using UnityEngine;

public class iVidCapProEdit : MonoBehaviour
{
    public enum StatusCode { Success, Failed }

    public bool isDebug { get; private set; }

    public void SetDebug(bool debug)
    {
        isDebug = debug;
    }

    // Succeeds only for a video that a capture session on this object saved (file name within the Video directory).
    public StatusCode CopyVideoFileToPhotoAlbum(string filePath)
    {
        iVidCapPro capture = GetComponent<iVidCapPro>();
        if (capture != null && capture.savedVideos.Contains(filePath))
        {
            EngineHost.Print("iVidCapProEdit: copied '" + filePath + "' to the photo album");
            return StatusCode.Success;
        }
        return StatusCode.Failed;
    }
}
