/*
 * Exercises the device camera singleton against the test engine host. Each test resets the host
 * and uses Phone to set up a fake iPhone with a back and a front camera. It then drives warm-up,
 * recording, snapshots or the share screen, and checks the camera's flags, the capture plugin's
 * state and how often each callback ran. Time moves only through EngineHost.Frame and
 * EngineHost.Run, so each check after a WarmUp or StartRecording depends on the frames run before
 * it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeviceCameraTests
{
    /// <summary>
    /// Every call in these tests asks for the front camera, the one Phone gives the test colour and
    /// orientation.
    /// </summary>
    const DeviceCamera_WebCamTexture.CameraPosition Front = DeviceCamera_WebCamTexture.CameraPosition.FRONT;

    /// <summary>
    /// Sets the platform to iPhone and lists a back camera and a front one whose frames are
    /// frameColor, rotated 180 degrees and mirrored vertically, then returns the camera singleton.
    /// Snapshots read that colour back, and the share-screen test reads the rotation and mirroring
    /// from the web cam texture. Calling it again mid-test only resets the platform and the device
    /// list.
    /// </summary>
    static DeviceCamera Phone(Color frameColor)
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        WebCamDevice front = new WebCamDevice("Front Camera", true);
        front.frameColor = frameColor;
        front.rotationAngle = 180;
        front.verticallyMirrored = true;
        WebCamTexture.devices = new WebCamDevice[] { new WebCamDevice("Back Camera", false), front };
        return DeviceCamera.instance;
    }

    [Fact]
    public void WarmUpStartsTheCameraAndAlwaysCallsDone()
    {
        EngineHost.Reset();
        DeviceCamera placed = new GameObject("Placed camera").AddComponent<DeviceCamera>();
        DeviceCamera cam = Phone(Color.red);
        Assert.Same(placed, cam); // a camera placed in the scene is the one used
        iVidCapPro plugin = cam.GetComponent<iVidCapPro>();
        int done = 0;

        // Warm-up without recording: within half a second done runs once and the camera ends
        // stopped.
        cam.WarmUp(Front, false, () => done++, true);
        EngineHost.Run(0.5f);
        Assert.Equal(1, done);
        Assert.False(cam.IsCameraStarted);

        // Warm-up with recording: one frame later a recording is running. By half a second it has
        // ended, done has run a second time and the camera stays started, while the plugin has
        // saved no video.
        cam.WarmUp(Front, true, () => done++);
        EngineHost.Frame();
        Assert.True(cam.IsCameraRecording);
        EngineHost.Run(0.5f);
        Assert.Equal(2, done);
        Assert.False(cam.IsCameraRecording);
        Assert.True(cam.IsCameraStarted);
        Assert.Empty(plugin.savedVideos);

        cam.StopCamera();
        // With the camera stopped and no devices listed, both warm-ups, with and without
        // recording, still run done, taking the count from 2 to 4, and the camera never starts.
        WebCamTexture.devices = new WebCamDevice[0];
        cam.WarmUp(Front, false, () => done++);
        cam.WarmUp(Front, true, () => done++);
        EngineHost.Run(0.5f);
        Assert.Equal(4, done);
        Assert.False(cam.IsCameraStarted);

        // the plugin fails to begin: no recording is left behind, and done is called
        Phone(Color.red);
        int frames = 0;
        // Holding a plugin session open makes the warm-up's own recording fail to begin. The
        // session is then ended, with frames as the required ref argument, so the plugin is idle
        // for the steps that follow.
        plugin.BeginRecordingSession("Busy", 8, 8, 30f, iVidCapPro.CaptureAudio.No_Audio, iVidCapPro.CaptureFramerateLock.Unlocked);
        cam.WarmUp(Front, true, () => done++);
        EngineHost.Run(0.5f);
        Assert.Equal(5, done);
        Assert.False(cam.IsCameraRecording);
        plugin.EndRecordingSession(iVidCapPro.VideoDisposition.Discard_Video, ref frames);

        // no recording during another one, nor off iOS: done is called at once
        cam.StartRecording("Scare", Front);
        // The Scare recording is already running, so this warm-up calls done at once, making 6.
        // After the switch to Android the next one does too, making 7, and Scare keeps recording.
        cam.WarmUp(Front, true, () => done++);
        Application.platform = RuntimePlatform.Android;
        cam.WarmUp(Front, true, () => done++);
        Assert.Equal(7, done);
        Assert.True(cam.IsCameraRecording);
    }

    [Fact]
    public void RecordingRunsOnIOSAndSavesTheMicrophoneAsWav()
    {
        EngineHost.Reset();
        DeviceCamera cam = Phone(Color.red);
        iVidCapPro plugin = cam.GetComponent<iVidCapPro>();
        // Saved files go to a fresh temporary directory for this run.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.RequestUserAuthorization(UserAuthorization.Microphone);
        int started = 0, complete = 0;

        // Off iOS, StartRecording starts nothing, logs a message containing "not supported" and
        // does not call started.
        Application.platform = RuntimePlatform.Android;
        cam.StartRecording("Scare", Front, () => started++);
        Assert.False(cam.IsCameraStarted);
        Assert.Contains(EngineHost.TakeLog(), l => l.Contains("not supported"));

        Application.platform = RuntimePlatform.IPhonePlayer;
        // On iOS, one frame later the plugin records into the camera's render texture, which is 64
        // pixels wide, and the microphone is recording. The second StartRecording during this
        // recording never calls started, which stays at 1.
        cam.StartRecording("Scare", Front, () => started++, null, true, 30, 64, 48);
        EngineHost.Frame();
        cam.StartRecording("Other", Front, () => started++);
        Assert.Equal(1, started);
        Assert.True(plugin.isRecording);
        Assert.Same(cam.RenderTexture, plugin.customRenderTexture);
        Assert.Equal(64, cam.RenderTexture.width);
        Assert.True(DeviceMicrophone.instance.IsMicrophoneRecording);

        // One second at 30 frames a second gives 30 recorded frames, with up to two frames of
        // slack allowed.
        EngineHost.Run(1f);
        // Stopping with Save_Video_To_Documents calls complete before it returns.
        cam.StopRecording(false, false, iVidCapPro.VideoDisposition.Save_Video_To_Documents, () => complete++);
        Assert.Equal(1, complete);
        Assert.False(cam.IsCameraRecording);
        Assert.InRange(plugin.framesRecorded, 30, 32);
        // The plugin's audio file is a WAV: bytes 0 to 3 read RIFF and 8 to 11 WAVE, offset 20
        // holds format 1 (PCM), offset 34 holds 16 bits per sample, and offset 40 holds the data
        // size. At two bytes per sample, that size covers 43,000 to 45,000 samples for the second
        // recorded.
        byte[] wav = File.ReadAllBytes(plugin.audioFile);
        Assert.Equal("RIFFWAVE", System.Text.Encoding.ASCII.GetString(wav, 0, 4) + System.Text.Encoding.ASCII.GetString(wav, 8, 4));
        Assert.Equal(1, BitConverter.ToInt16(wav, 20));
        Assert.Equal(16, BitConverter.ToInt16(wav, 34));
        Assert.InRange(BitConverter.ToInt32(wav, 40), 2 * 43000, 2 * 45000);
        // Only the saved Scare video can be copied to the album. Other was never recorded, because
        // the second StartRecording was turned down.
        Assert.True(cam.CopyFileToDeviceAlbum("Scare.mov"));
        Assert.False(cam.CopyFileToDeviceAlbum("Other.mov"));

        cam.StartRecording("Again", Front, () => started++);
        // The reset runs started again for the Again session, taking the count to 3, and the
        // plugin keeps the name Again.
        cam.ResetRecording();
        Assert.Equal(3, started);
        Assert.Equal("Again", plugin.videoName);
        // Discarding calls complete, making 2, and the plugin still holds only the one video saved
        // earlier. After this stop the microphone is not even started.
        cam.StopRecording(false, true, iVidCapPro.VideoDisposition.Discard_Video, () => complete++);
        Assert.Equal(2, complete);
        Assert.Single(plugin.savedVideos);
        Assert.False(DeviceMicrophone.instance.IsMicrophoneStarted);
    }

    [Fact]
    public void SnapshotsCopyTheFrameOrAColour()
    {
        EngineHost.Reset();
        DeviceCamera cam = Phone(Color.red);

        // Filling the snapshot buffer makes TakeSnapshot return that colour even before the camera
        // has run.
        cam.FillSnapshotBuffer(Color.gray);
        Assert.Equal(Color.gray.r, cam.TakeSnapshot().GetPixel(0, 0).r);

        // After a warm-up sized 32 by 24, snapshots come from the camera frame: the far-corner
        // pixel (31, 23) has the red frame colour.
        cam.WarmUp(Front, false, null, false, false, 0.1f, 32, 24);
        EngineHost.Run(0.5f);
        Texture2D snap = cam.TakeSnapshot();
        Assert.Equal(32, snap.width);
        Assert.Equal(Color.red.g, snap.GetPixel(31, 23).g);
        // The texture TakeSnapshot returned is the buffer itself, so filling the buffer blue
        // changes snap as well.
        cam.FillSnapshotBuffer(Color.blue);
        Assert.Equal(Color.blue.b, snap.GetPixel(0, 0).b);
    }

    [Fact]
    public void ProgressionsRecordAndSharePathWorks()
    {
        EngineHost.Reset();
        DeviceCamera cam = Phone(Color.green);
        bool pipShown = false;

        // InitDeviceCamera, then StartRecording and StopRecording as Progression calls them.
        cam.SetDebugMode(true);
        // The snapshot is taken inside done, as soon as the warm-up ends.
        cam.WarmUp(Front, false, () => cam.TakeSnapshot());
        EngineHost.Run(0.5f);
        // The started callback records the texture's vertical mirroring, true for the front camera
        // set up by Phone. Any status code passed to the second callback stops the recording and
        // discards it.
        cam.StartRecording("ScareVideo", Front, () => pipShown = cam.WebCamTexture.videoVerticallyMirrored,
            (iVidCapPro.SessionStatusCode code) => cam.StopRecording(false, false, iVidCapPro.VideoDisposition.Discard_Video), false, 30, 1920, 1080);
        EngineHost.Run(0.2f);
        Assert.True(pipShown);
        Texture2D thumb = cam.TakeSnapshot();
        // Saving with an empty completion is enough for the album copy of ScareVideo.mov to
        // succeed.
        cam.StopRecording(false, false, iVidCapPro.VideoDisposition.Save_Video_To_Documents, () => { });
        Assert.True(cam.CopyFileToDeviceAlbum("ScareVideo.mov"));

        // ShareScareStateEnter: a 180 degree, vertically mirrored frame is flipped horizontally only.
        GameObject dialogObject = new GameObject("ShareScreen");
        ShareYourScareDialog dialog = dialogObject.AddComponent<ShareYourScareDialog>();
        dialog.mainPanel = new GameObject("MainPanel");
        dialog.mainPanel.SetActive(false);
        dialog.snapshotImage = new GameObject("Snapshot").AddComponent<RawImage>();
        dialog.SetShareTarget(ShareYourScareDialog.ShareTarget.Video);
        dialog.SetCustomSnapshotTexture(thumb, false, Monster.Type.Slappy);
        // With rotation 180 and vertical mirroring, flip is true and the second argument is true
        // != true, which is false, so the image is scaled by -1 on x and 1 on y.
        bool flip = cam.WebCamTexture.videoRotationAngle == 180;
        dialog.SetCustomSnapshotOrientation(flip, flip != cam.WebCamTexture.videoVerticallyMirrored);
        dialog.ShowMainPanel();
        Assert.True(dialog.mainPanel.activeSelf);
        Assert.Same(thumb, dialog.snapshotImage.texture);
        Assert.Equal(-1f, dialog.snapshotImage.transform.localScale.x);
        Assert.Equal(1f, dialog.snapshotImage.transform.localScale.y);

        // Leaving the share screen stops the camera and the microphone.
        cam.StopCamera();
        Assert.False(cam.IsCameraStarted);
        Assert.False(DeviceMicrophone.instance.IsMicrophoneRecording);
    }
}
