using UnityEngine;
using System.Collections;
using System;
using System.IO;
using Dalvero.Utils;

[RequireComponent(typeof(iVidCapPro))]
[RequireComponent(typeof(iVidCapProEdit))]
public class DeviceCamera : DeviceCamera_WebCamTexture
{
	public override void SetDebugMode (bool isDebugMode)
	{
		base.SetDebugMode (isDebugMode);

		// Set the Debug Mode on the device camera and microphone if we are running on iOS
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			iVidCapPro.SetDebug(isDebugMode);
			iVidCapProEdit.SetDebug(isDebugMode);
		}
	}
	
	/// <summary>
	/// Warms up the recording system by starting the camera.
	/// 
	/// When shouldWarmupRecordingPlugin is set, a short recording is started and then discarded so that
	/// both the camera and the recording plugin are ready before the first real recording.
	/// </summary>
    public void WarmUp(CameraPosition cameraPosition = CameraPosition.FRONT, bool shouldWarmupRecordingPlugin = true, Action doneCallback = null,
	                          bool shouldStopCameraAfter = false, bool shouldStopMicAfter = false, float timeBeforeStopping = 0.2f,
	                          int cameraResolutionRequestWidth = 1920, int cameraResolutionRequestHeight = 1080)
	{
		// Without the plugin warm-up the camera alone is started; on error the done callback still
		// fires so callers are never left waiting.
		if( !shouldWarmupRecordingPlugin )
		{
			// If we don't need to warm up the recording plugin, we can just stop the camera after one frame
			StartCamera(cameraPosition:cameraPosition, startedCallback: () =>
            {
                StartCoroutine(StopCameraAfterWarmup(doneCallback, shouldStopCameraAfter, shouldStopMicAfter, timeBeforeStopping));
			}, errorCallback: (error) => {
				if( doneCallback != null )
				{
					doneCallback();
				}
			}, detectWaitTime:0.2f, cameraResolutionRequestWidth:cameraResolutionRequestWidth, cameraResolutionRequestHeight:cameraResolutionRequestHeight);
		}
		else
		{
			// Start and stop a recording after some time so that we can warm up both the camera and
			// the recording plugin before setting up the video editor.
			StartRecording(videoName:string.Empty, cameraPosition:cameraPosition, recordingStartedCallback: ()=>
      {
        StartCoroutine(StopRecordingAfterWarmup(doneCallback, shouldStopCameraAfter, shouldStopMicAfter, timeBeforeStopping));
			}, errorCallback: (error) => {
				if( doneCallback != null )
				{
					doneCallback();
				}
			}, captureMicrophone:true,
            cameraResolutionRequestWidth: cameraResolutionRequestWidth,
            cameraResolutionRequestHeight: cameraResolutionRequestHeight);
		}
	}

	/// <summary>
	/// When we stop the camera we don't want the first image to be full black because the camera was still
	/// warming up. Wait a little bit before calling StopCamera() to give that initial image time to get
	/// replaced with a real one.
	/// </summary>
	/// <returns>The camera after warmup.</returns>
	private IEnumerator StopRecordingAfterWarmup(Action doneCallback, bool shouldStopCameraAfter, bool shouldStopMicAfter, float timeBeforeStopping = 0.2f)
	{
		yield return new WaitForSeconds(timeBeforeStopping);
		// The camera and microphone may be kept running so the next real recording starts quickly.
		StopRecording(shouldStopCamera: shouldStopCameraAfter, shouldStopMicrophone: shouldStopMicAfter, videoDisposition: iVidCapPro.VideoDisposition.Discard_Video, videoCompleteCallback: () =>
			{
				if(doneCallback != null)
				{
					doneCallback();
				}
			});
	}
	
	private IEnumerator StopCameraAfterWarmup(Action doneCallback, bool shouldStopCameraAfter, bool shouldStopMicAfter, float timeBeforeStopping = 0.2f)
	{
		yield return new WaitForSeconds(timeBeforeStopping);
		
		if(shouldStopCameraAfter)
		{
			StopCamera();
		}
		
		if(shouldStopMicAfter)
		{
			DeviceMicrophone.instance.StopMicrophone();
		}

		if(doneCallback != null)
		{
			doneCallback();
		}
	}

	/// <summary>
	/// Only acts while recording; it restarts with the stored settings of the last StartRecording
	/// call.
	/// </summary>
	public void ResetRecording(float secondsToWaitBeforeStarting = 0.0f)
	{
		if(IsCameraRecording)
		{
			// Camera and microphone are kept running so the restart does not have to warm them up
			// again.
			StopRecording(shouldStopCamera: false, shouldStopMicrophone: false, videoDisposition: iVidCapPro.VideoDisposition.Discard_Video, videoCompleteCallback: null);
			
			if(secondsToWaitBeforeStarting > 0)
			{
				StartCoroutine(StartRecordingAfterReset(secondsToWaitBeforeStarting));
			}
			else
			{
                // The stored settings carry no resolution, so a restart uses the default request
                // size.
                StartRecording(videoName: currentVideoName, cameraPosition: currentVideoCameraPosition, recordingStartedCallback: currentVideoRecordingStartedCallback,
					               errorCallback:currentVideoErrorCallback, captureMicrophone: currentVideoIsRecordingMicrophone, frameRate: currentVideoFramerate);
			}
		}
	}

    private IEnumerator StartRecordingAfterReset(float secondsToWaitBeforeStarting)
    {
        yield return new WaitForSeconds(secondsToWaitBeforeStarting);
            
        StartRecording(videoName: currentVideoName, cameraPosition: currentVideoCameraPosition, recordingStartedCallback: currentVideoRecordingStartedCallback,
                       errorCallback:currentVideoErrorCallback, captureMicrophone: currentVideoIsRecordingMicrophone, frameRate: currentVideoFramerate);
    }

	public void StartRecording(string videoName, CameraPosition cameraPosition, Action recordingStartedCallback = null,
	                                  iVidCapPro.SessionErrorDelegate errorCallback = null, bool captureMicrophone = true, float frameRate = 30.0f,
	                                  int cameraResolutionRequestWidth = 1920, int cameraResolutionRequestHeight = 1080)
	{
        // Recording works only on iPhone; on every other platform this call logs and reports the
        // error.
        if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Debug.LogError("DeviceCamera.StartRecording(): recording not supported on non iOS, doing nothing, platform: " + Application.platform);
            if (errorCallback != null)
            {
                errorCallback(iVidCapPro.SessionStatusCode.StartStreamingOperationError);
            }
            return;
        }

		// A second start during a recording is ignored and reported as an error; recording state
		// is tracked by whether the render texture exists.
		if(IsCameraRecording)
		{
			if (errorCallback != null)
			{
				errorCallback(iVidCapPro.SessionStatusCode.StartStreamingOperationError);
			}
			return;
		}

		// If we try to record without permission for the microphone, it will just crash.
		// In an Android build, the video will just be recorded without audio.
		if(captureMicrophone && !IsMicrophoneAuthorized )
		{
			captureMicrophone = false;
		}

		// Stored so that ResetRecording can start the same session again.
		currentVideoName = videoName;
		currentVideoCameraPosition = cameraPosition;
		currentVideoRecordingStartedCallback = recordingStartedCallback;
		currentVideoErrorCallback = errorCallback;
		currentVideoFramerate = frameRate;
		currentVideoIsRecordingMicrophone = captureMicrophone;

		// The camera may start asynchronously; the session is finished from its started callback.
		if(!IsCameraStarted)
		{
            StartCamera(cameraPosition: cameraPosition, startedCallback: () =>
            {
                FinishStartingRecording(videoName, recordingStartedCallback, errorCallback, captureMicrophone, frameRate);
            }, errorCallback: (error) =>
            {
                if (errorCallback != null)
                {
                    errorCallback(iVidCapPro.SessionStatusCode.StartStreamingOperationError);
                }
            }, detectWaitTime: 0.2f, cameraResolutionRequestWidth: cameraResolutionRequestWidth, cameraResolutionRequestHeight: cameraResolutionRequestHeight);
		}
		else
		{
            FinishStartingRecording(videoName, recordingStartedCallback, errorCallback, captureMicrophone, frameRate);
		}
	}

	private void FinishStartingRecording(string videoName, Action recordingStartedCallback, iVidCapPro.SessionErrorDelegate errorCallback, bool captureMicrophone, float frameRate)
	{
        // Any old texture is released first, because its presence alone means a recording is
        // active.
        ReleaseRenderTexture();
        	
		renderTexture = new RenderTexture(ResolutionWidth, ResolutionHeight, 0, RenderTextureFormat.ARGB32);
		renderTexture.generateMips = false;
		renderTexture.antiAliasing = 1;
		renderTexture.Create();
		
		iVidCapPro.SetCustomRenderTexture(renderTexture);
		// Delegates from an earlier session are cleared so only this session's error callback is
		// registered.
		iVidCapPro.ClearSessionErrorDelegates();
		iVidCapPro.ClearSessionCompleteDelegates();
		iVidCapPro.RegisterSessionErrorDelegate(errorCallback);
        
		// The video track records no audio; microphone sound is added as a WAV file when the
		// recording stops.
		iVidCapPro.SessionStatusCode recordingResult = iVidCapPro.BeginRecordingSession(videoName, renderTexture.width, renderTexture.height, frameRate, iVidCapPro.CaptureAudio.No_Audio, iVidCapPro.CaptureFramerateLock.Unlocked);
		
		// On a failed begin the texture is released and the error callback fires instead.
		if( recordingResult == iVidCapPro.SessionStatusCode.OK )
		{
			if( captureMicrophone )
			{
				currentVideoIsRecordingMicrophone = true;
				
				if( !DeviceMicrophone.instance.IsMicrophoneStarted )
				{
					DeviceMicrophone.instance.StartMicrophone(AudioBufferSizeSeconds);
				}
				
				DeviceMicrophone.instance.StartRecordingMicrophone();
			}

			// Copies camera frames into the render texture every frame until the texture is
			// released.
			StartCoroutine(this.UpdateRenderTexture());
			
			if( recordingStartedCallback != null )
			{
				recordingStartedCallback();
			}
		}
		else
		{
			ReleaseRenderTexture();
			if( errorCallback != null )
			{
				errorCallback(recordingResult);
			}
		}
	}
		
    /// <summary>
    /// Copies the file to device album.
    /// 
    /// Note: filename is only the name of the video within the Video directory. Not the full path.
    /// </summary>
    public bool CopyFileToDeviceAlbum(string filename)
    {
		// This function is only used when we want to actually save a video to the photo album
		// which doesn't always happen anymore since some share videos don't require sharing
		// to the server.
		
		iVidCapProEdit.StatusCode status = iVidCapProEdit.CopyVideoFileToPhotoAlbum(filename);
		
		if(status != iVidCapProEdit.StatusCode.Success)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Stops the recording.
	/// 
	/// Video disposition is how the video should be handled after recording. A discarded video
	/// still gets its complete callback called.
	/// </summary>
	/// <param name="shouldStopCamera">Should stop camera.</param>
	/// <param name="videoDisposition">Video disposition.</param>
    public void StopRecording(bool shouldStopCamera, bool shouldStopMicrophone, iVidCapPro.VideoDisposition videoDisposition = iVidCapPro.VideoDisposition.Save_Video_To_Album, iVidCapPro.SessionCompleteDelegate videoCompleteCallback = null)
	{
		// Checks only that the camera has started, not that a recording is active.
		if( !IsCameraStarted )
		{
			return;
		}

		int stopResult = 0;

		// Registered before ending so the plugin can call it once a saved video is complete.
		iVidCapPro.RegisterSessionCompleteDelegate(videoCompleteCallback);
		
		// If we started recording the microphone, stop it now
		if( currentVideoIsRecordingMicrophone && DeviceMicrophone.instance.IsMicrophoneRecording )
		{
            bool shouldDiscard = videoDisposition == iVidCapPro.VideoDisposition.Discard_Video;
			AudioClip clip = DeviceMicrophone.instance.StopRecordingMicrophone(shouldDiscardAudio: shouldDiscard);
            
            if(shouldStopMicrophone)
            {
                DeviceMicrophone.instance.StopMicrophone();
            }
			
			if(clip != null)
			{
				// Save WAV file to disk
				string wavFilename = Path.Combine(Application.persistentDataPath, TempAudioFilename);
				SaveWav.Save(wavFilename, clip);
				
				iVidCapPro.EndRecordingSessionWithAudioFiles(videoDisposition, wavFilename, null, ref stopResult);
				
				// The clip is destroyed only after the plugin has been handed the WAV path.
				UnityEngine.Object.Destroy(clip);
				clip = null;
			}
			else
			{
				iVidCapPro.EndRecordingSession(videoDisposition, ref stopResult);
			}
		}
		else
		{
			iVidCapPro.EndRecordingSession(videoDisposition, ref stopResult);
		}
        
		// Clean up memory
		ReleaseRenderTexture();
		
		iVidCapPro.ClearSessionCompleteDelegates();
		
		// Kill these delegates because we have a new render texture ref
		iVidCapPro.ClearSessionErrorDelegates();

		if(shouldStopCamera)
		{
			StopCamera();
		}

		// The plugin does not call the complete delegate for a discarded video, so it is called
		// here by hand.
		if(videoDisposition == iVidCapPro.VideoDisposition.Discard_Video)
		{
			if(videoCompleteCallback != null)
			{
				// Call it manually since they don't get called when discarding the video
				videoCompleteCallback();
			}
		}
	}
	
    private IEnumerator UpdateRenderTexture()
    {
		if(!IsCameraStarted || renderTexture == null)
		{
			yield break;
		}

		// Stops once the texture is released elsewhere.
		while(renderTexture != null)
		{
			Graphics.Blit(WebCamTexture, renderTexture);
			yield return null;
		}

        if (renderTexture != null)
        {
            Destroy(renderTexture);
            renderTexture = null;
        }
    }
    
	private void ReleaseRenderTexture()
	{
		if(renderTexture != null)
		{
			renderTexture.DiscardContents();
			renderTexture.Release();
			
			Destroy(renderTexture);
			renderTexture = null;
		}
	}

    public RenderTexture RenderTexture
    {
        get
        {
            return renderTexture;
        }
    }

    public bool IsCameraRecording
    {
        get
        {
            // Recording is tracked by the render texture alone, not by any plugin state.
            return renderTexture != null;
        }
    }

	// Singleton instance
	private static DeviceCamera _instance;
	public static DeviceCamera instance
	{
		get
		{
			// Created on first access and kept across scene loads; RequireComponent adds the
			// plugin components.
			if( _instance == null )
			{
				GameObject contentGameObject = new GameObject("DeviceCamera");
				_instance = contentGameObject.AddComponent<DeviceCamera>();
				
				// Make sure we persist across scenes!
				DontDestroyOnLoad(contentGameObject);
			}

			return _instance;
		}
		
		private set
		{
			_instance = value;
		}
	}

    private iVidCapPro iVidCapPro;
    private iVidCapProEdit iVidCapProEdit;
    private RenderTexture renderTexture;

    private string currentVideoName = string.Empty;
    private bool currentVideoIsRecordingMicrophone = false;
    private CameraPosition currentVideoCameraPosition;
    private float currentVideoFramerate = 30.0f;
    private Action currentVideoRecordingStartedCallback;
    private iVidCapPro.SessionErrorDelegate currentVideoErrorCallback;
    
	public int AudioBufferSizeSeconds
	{
		get
		{
			return audioBufferSizeSeconds;
		}
		set
		{
			audioBufferSizeSeconds = value;
		}
	}
	int audioBufferSizeSeconds = 1;
	
	private const string TempAudioFilename = "TempAudioFilenameForVideoRecording.wav";

    void Awake()
    {
        // Also persists a DeviceCamera that was placed in a scene rather than created by the
        // singleton, and makes it the singleton.
        DontDestroyOnLoad(gameObject);
        instance = this;
        
        this.iVidCapPro = GetComponent<iVidCapPro>();
        this.iVidCapProEdit = GetComponent<iVidCapProEdit>();
        
        if(this.iVidCapPro == null ||
           this.iVidCapProEdit == null)
        {
            Debug.LogError("DeviceCamera_iVidCapPro misses required components");
        }
    }
}
