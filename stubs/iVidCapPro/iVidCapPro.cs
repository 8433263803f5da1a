// Stand-in for the iVidCapPro plugin (iVidCapPro, iOS video capture): plain C# replacement, keeps the session state, encodes nothing.
using System.Collections.Generic;
using UnityEngine;

public class iVidCapPro : MonoBehaviour
{
    public enum VideoDisposition { Save_Video_To_Album, Save_Video_To_Documents, Discard_Video }
    public enum SessionStatusCode { OK, StartStreamingOperationError, SessionAlreadyInProgress }
    public enum CaptureAudio { No_Audio }
    public enum CaptureFramerateLock { Unlocked }

    public delegate void SessionErrorDelegate(SessionStatusCode status);
    public delegate void SessionCompleteDelegate();

    // Session state, readable by the host and tests (stand-in only).
    public bool isDebug { get; private set; }
    public bool isRecording { get; private set; }
    public RenderTexture customRenderTexture { get; private set; }
    public string videoName { get; private set; }
    public string audioFile { get; private set; }
    public int framesRecorded { get; private set; }
    public readonly List<string> savedVideos = new List<string>();

    /// <summary>
    /// Error delegates are stored here but never called, so no listener hears of a failed session.
    /// The plugin does call them when a session fails.
    /// </summary>
    private SessionErrorDelegate sessionErrorDelegates;
    private SessionCompleteDelegate sessionCompleteDelegates;
    private int sessionStartFrame;

    public void SetDebug(bool debug)
    {
        isDebug = debug;
    }

    public void SetCustomRenderTexture(RenderTexture rt)
    {
        customRenderTexture = rt;
    }

    public void ClearSessionErrorDelegates()
    {
        sessionErrorDelegates = null;
    }

    public void ClearSessionCompleteDelegates()
    {
        sessionCompleteDelegates = null;
    }

    public void RegisterSessionErrorDelegate(SessionErrorDelegate del)
    {
        sessionErrorDelegates += del;
    }

    public void RegisterSessionCompleteDelegate(SessionCompleteDelegate del)
    {
        sessionCompleteDelegates += del;
    }

    public SessionStatusCode BeginRecordingSession(string videoName, int frameWidth, int frameHeight, float recordingFrameRate,
                                                   CaptureAudio captureAudio, CaptureFramerateLock captureFramerateLock)
    {
        // One session at a time: a begin during another fails.
        if (isRecording)
            return SessionStatusCode.SessionAlreadyInProgress;
        this.videoName = videoName;
        audioFile = null;
        framesRecorded = 0;
        sessionStartFrame = Time.frameCount;
        isRecording = true;
        EngineHost.Print("iVidCapPro: recording '" + videoName + "' " + frameWidth + "x" + frameHeight);
        return SessionStatusCode.OK;
    }

    public void EndRecordingSession(VideoDisposition action, ref int framesRecorded)
    {
        EndRecordingSessionWithAudioFiles(action, null, null, ref framesRecorded);
    }

    public void EndRecordingSessionWithAudioFiles(VideoDisposition action, string audioFile1, string audioFile2, ref int framesRecorded)
    {
        if (!isRecording)
        {
            framesRecorded = 0;
            return;
        }

        isRecording = false;
        audioFile = audioFile1;
        this.framesRecorded = framesRecorded = Time.frameCount - sessionStartFrame;
        EngineHost.Print("iVidCapPro: recording '" + videoName + "' ended, " + framesRecorded + " frames, " + action);

        if (action != VideoDisposition.Discard_Video)
        {
            // Only the name is recorded here and no video file is written. The plugin writes the
            // recorded video.
            savedVideos.Add(videoName + ".mov");
            if (sessionCompleteDelegates != null)
            {
                sessionCompleteDelegates();
            }
        }
    }
}
