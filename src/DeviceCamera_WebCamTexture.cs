using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The device camera through Unity's WebCamTexture: starts the camera facing the asked way, keeps
/// a snapshot buffer of its frames. DeviceCamera adds the recording on top of it.
/// </summary>
public class DeviceCamera_WebCamTexture : MonoBehaviour
{
    public enum CameraPosition
    {
        FRONT,
        BACK
    }

    // Size of the snapshot buffer when it is filled before any camera frame arrived.
    private const int DefaultSnapshotWidth = 640;
    private const int DefaultSnapshotHeight = 480;

    private WebCamTexture webCamTexture;
    private Texture2D snapshotTexture;
    private bool isCameraStarted = false;
    private Coroutine startingCamera;
    private bool isDebugMode = false;

    public WebCamTexture WebCamTexture
    {
        get
        {
            return webCamTexture;
        }
    }

    public bool IsCameraStarted
    {
        get
        {
            return isCameraStarted;
        }
    }

    public bool IsMicrophoneAuthorized
    {
        get
        {
            return Application.HasUserAuthorization(UserAuthorization.Microphone);
        }
    }

    public int ResolutionWidth
    {
        get
        {
            return webCamTexture.width;
        }
    }

    public int ResolutionHeight
    {
        get
        {
            return webCamTexture.height;
        }
    }

    public virtual void SetDebugMode(bool isDebugMode)
    {
        this.isDebugMode = isDebugMode;
    }

    /// <summary>
    /// Starts the camera facing cameraPosition (any running camera is stopped first). Once its first
    /// frame arrives startedCallback is called; when there is no such camera or no frame arrives
    /// within detectWaitTime seconds, errorCallback is called instead.
    /// </summary>
    public void StartCamera(CameraPosition cameraPosition, Action startedCallback, Action<string> errorCallback, float detectWaitTime,
                            int cameraResolutionRequestWidth, int cameraResolutionRequestHeight)
    {
        StopCamera();

        string deviceName = null;
        foreach (WebCamDevice device in WebCamTexture.devices)
        {
            if (device.isFrontFacing == (cameraPosition == CameraPosition.FRONT))
            {
                deviceName = device.name;
                break;
            }
        }

        if (deviceName == null)
        {
            errorCallback("No " + cameraPosition + " camera on this device");
            return;
        }

        if (webCamTexture != null)
        {
            Destroy(webCamTexture);
        }
        webCamTexture = new WebCamTexture(deviceName, cameraResolutionRequestWidth, cameraResolutionRequestHeight);
        webCamTexture.Play();

        startingCamera = StartCoroutine(WaitForCameraFrames(startedCallback, errorCallback, detectWaitTime));
    }

    private IEnumerator WaitForCameraFrames(Action startedCallback, Action<string> errorCallback, float detectWaitTime)
    {
        float waited = 0.0f;
        while (!webCamTexture.didUpdateThisFrame)
        {
            if (waited >= detectWaitTime)
            {
                startingCamera = null;
                StopCamera();
                errorCallback("Camera " + webCamTexture.deviceName + " delivered no frames");
                yield break;
            }
            yield return null;
            waited += Time.deltaTime;
        }

        startingCamera = null;
        isCameraStarted = true;
        if (isDebugMode)
        {
            Debug.Log("DeviceCamera: camera " + webCamTexture.deviceName + " started at " + ResolutionWidth + "x" + ResolutionHeight);
        }
        startedCallback();
    }

    /// <summary>
    /// Stops the camera. The texture is kept so the last frame's orientation can still be read.
    /// </summary>
    public void StopCamera()
    {
        if (startingCamera != null)
        {
            StopCoroutine(startingCamera);
            startingCamera = null;
        }

        if (webCamTexture != null)
        {
            webCamTexture.Stop();
        }
        isCameraStarted = false;
    }

    /// <summary>
    /// Copies the camera's current frame into the snapshot buffer and returns it. Without a running
    /// camera the buffer is returned as it is (null until something filled it).
    /// </summary>
    public Texture2D TakeSnapshot()
    {
        if (isCameraStarted)
        {
            Texture2D buffer = GetSnapshotBuffer(webCamTexture.width, webCamTexture.height);
            buffer.SetPixels(webCamTexture.GetPixels());
            buffer.Apply();
        }
        return snapshotTexture;
    }

    /// <summary>
    /// Fills the snapshot buffer with one colour, a fallback for a snapshot the camera did not take.
    /// </summary>
    public void FillSnapshotBuffer(Color color)
    {
        Texture2D buffer;
        if (isCameraStarted)
        {
            buffer = GetSnapshotBuffer(webCamTexture.width, webCamTexture.height);
        }
        else if (snapshotTexture != null)
        {
            buffer = snapshotTexture;
        }
        else
        {
            buffer = GetSnapshotBuffer(DefaultSnapshotWidth, DefaultSnapshotHeight);
        }

        Color[] pixels = new Color[buffer.width * buffer.height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = color;
        }
        buffer.SetPixels(pixels);
        buffer.Apply();
    }

    // The buffer is made again only when the frame size changed.
    private Texture2D GetSnapshotBuffer(int width, int height)
    {
        if (snapshotTexture == null || snapshotTexture.width != width || snapshotTexture.height != height)
        {
            if (snapshotTexture != null)
            {
                Destroy(snapshotTexture);
            }
            snapshotTexture = new Texture2D(width, height);
        }
        return snapshotTexture;
    }
}
