using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The device microphone. It records into a small looping buffer; while a recording is marked the
/// new samples are copied out of that buffer every frame, so a recording can be longer than the buffer.
/// </summary>
public class DeviceMicrophone : MonoBehaviour
{
    private const int Frequency = 44100;

    private AudioClip microphoneClip;
    private bool isRecording;
    private int lastPosition;
    private List<float> recordedSamples = new List<float>();

    public bool IsMicrophoneStarted
    {
        get
        {
            return microphoneClip != null;
        }
    }

    public bool IsMicrophoneRecording
    {
        get
        {
            return isRecording;
        }
    }

    public void StartMicrophone(int bufferSizeSeconds)
    {
        microphoneClip = Microphone.Start(null, true, bufferSizeSeconds, Frequency);
    }

    public void StopMicrophone()
    {
        isRecording = false;
        Microphone.End(null);

        if (microphoneClip != null)
        {
            Destroy(microphoneClip);
            microphoneClip = null;
        }
    }

    /// <summary>
    /// Marks the current position of the microphone; the recording holds what is heard from now on.
    /// </summary>
    public void StartRecordingMicrophone()
    {
        recordedSamples.Clear();
        lastPosition = Microphone.GetPosition(null);
        isRecording = true;
    }

    /// <summary>
    /// Ends the recording and returns a new clip of the samples heard since it started, or null when
    /// discarding (or when nothing was heard).
    /// </summary>
    public AudioClip StopRecordingMicrophone(bool shouldDiscardAudio)
    {
        CollectSamples();
        isRecording = false;

        if (shouldDiscardAudio || recordedSamples.Count == 0)
        {
            recordedSamples.Clear();
            return null;
        }

        AudioClip clip = AudioClip.Create("MicrophoneRecording", recordedSamples.Count / microphoneClip.channels, microphoneClip.channels, microphoneClip.frequency, false);
        clip.SetData(recordedSamples.ToArray(), 0);
        recordedSamples.Clear();
        return clip;
    }

    void Update()
    {
        CollectSamples();
    }

    // Copies the samples written since the last call out of the looping buffer.
    private void CollectSamples()
    {
        if (!isRecording)
        {
            return;
        }

        int position = Microphone.GetPosition(null);
        int bufferSamples = microphoneClip.samples;
        int count = (position - lastPosition + bufferSamples) % bufferSamples;
        if (count == 0)
        {
            return;
        }

        int channels = microphoneClip.channels;
        float[] buffer = new float[bufferSamples * channels];
        microphoneClip.GetData(buffer, 0);

        for (int i = 0; i < count; i++)
        {
            int sample = (lastPosition + i) % bufferSamples;
            for (int c = 0; c < channels; c++)
            {
                recordedSamples.Add(buffer[sample * channels + c]);
            }
        }

        lastPosition = position;
    }

    // Singleton instance, created on first access and kept across scene loads
    private static DeviceMicrophone _instance;
    public static DeviceMicrophone instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DeviceMicrophone>();
            }
            if (_instance == null)
            {
                GameObject microphoneObject = new GameObject("DeviceMicrophone");
                _instance = microphoneObject.AddComponent<DeviceMicrophone>();
                DontDestroyOnLoad(microphoneObject);
            }
            return _instance;
        }
    }
}
