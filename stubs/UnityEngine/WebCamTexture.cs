// Stand-in for the Unity engine (UnityEngine.WebCamTexture, UnityEngine.WebCamDevice): plain C# replacement, a device camera whose frames are one plain colour.
using System;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        private string _name;
        private bool _isFrontFacing;

        // What the stand-in device delivers: frames of this colour, turned and mirrored as its sensor is mounted.
        public Color frameColor;
        public int rotationAngle;
        public bool verticallyMirrored;

        public WebCamDevice(string name, bool isFrontFacing)
        {
            _name = name;
            _isFrontFacing = isFrontFacing;
            frameColor = Color.black;
            rotationAngle = 0;
            verticallyMirrored = false;
        }

        public string name { get { return _name; } }
        public bool isFrontFacing { get { return _isFrontFacing; } }
    }

    public sealed class WebCamTexture : Texture
    {
        // The device's cameras; the host or a test sets them (none by default).
        public static WebCamDevice[] devices { get; set; } = new WebCamDevice[0];

        // Before its first frame arrives a camera texture reports 16x16, as Unity's does.
        private const int PlaceholderSize = 16;

        private WebCamDevice device;
        private int playFrame;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
        }

        public string deviceName { get; private set; }
        public int requestedWidth { get; private set; }
        public int requestedHeight { get; private set; }
        public bool isPlaying { get; private set; }

        private bool hasFrame { get { return isPlaying && Time.frameCount > playFrame; } }

        public override int width { get { return hasFrame ? requestedWidth : PlaceholderSize; } }
        public override int height { get { return hasFrame ? requestedHeight : PlaceholderSize; } }

        // A new frame arrives every frame after the one Play was called in.
        public bool didUpdateThisFrame { get { return hasFrame; } }
        public int videoRotationAngle { get { return isPlaying ? device.rotationAngle : 0; } }
        public bool videoVerticallyMirrored { get { return isPlaying && device.verticallyMirrored; } }

        public void Play()
        {
            if (isPlaying)
            {
                return;
            }
            device = Array.Find(devices, d => d.name == deviceName);
            if (device.name == null)
            {
                Debug.LogError("Could not find specified video device: " + deviceName);
                return;
            }
            isPlaying = true;
            playFrame = Time.frameCount;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public Color[] GetPixels()
        {
            Color[] pixels = new Color[width * height];
            Color color = hasFrame ? device.frameColor : Color.black;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
            return pixels;
        }
    }
}
