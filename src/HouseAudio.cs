using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

/// <summary>
/// The house's sounds, all played through Master Audio: 3D sounds on transforms, one voice-over at
/// a time, and the ambient groups on the named audio-source children of this object.
/// </summary>
public class HouseAudio : MonoBehaviour {
    private static HouseAudio _instance;
    public static HouseAudio instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<HouseAudio>();
            }
            return _instance;
        }
    }

    private string currentVO;
    private int voCount;

    public void Play3dSound(string soundGroup, Transform source) {
        if (string.IsNullOrEmpty(soundGroup) || source == null) {
            return;
        }
        MasterAudio.PlaySound3DAtTransform(soundGroup, source);
    }

    public void StopSoundsOnTransform(Transform source) {
        if (source != null) {
            MasterAudio.StopAllSoundsOfTransform(source);
        }
    }

    /// <summary>
    /// Starts a voice-over, cutting off the one playing.
    /// </summary>
    public void PlayVO(string soundGroup) {
        KillVO();
        if (string.IsNullOrEmpty(soundGroup)) {
            return;
        }
        currentVO = soundGroup;
        MasterAudio.PlaySound(soundGroup);
    }

    /// <summary>
    /// Plays a voice-over and ends when it has finished or another voice-over (or KillVO) cut it
    /// off.
    /// </summary>
    public IEnumerator PlayVOCo(string soundGroup) {
        KillVO();
        if (string.IsNullOrEmpty(soundGroup)) {
            yield break;
        }
        currentVO = soundGroup;
        int mine = voCount;

        IEnumerator wait = MasterAudio.PlaySoundAndWaitUntilFinished(soundGroup);
        while (voCount == mine && wait.MoveNext()) {
            yield return wait.Current;
        }
        if (voCount == mine) {
            currentVO = null;
        }
    }

    public void KillVO() {
        voCount++;
        if (currentVO != null) {
            MasterAudio.StopAllOfSound(currentVO);
            currentVO = null;
        }
    }

    public void PlayGroupOnSource(string sourceObject, string soundGroup) {
        Transform source = FindSource(sourceObject);
        if (source != null) {
            Play3dSound(soundGroup, source);
        }
    }

    public void StopGroupOnSource(string sourceObject, string soundGroup) {
        Transform source = FindSource(sourceObject);
        if (source == null || string.IsNullOrEmpty(soundGroup)) {
            return;
        }
        MasterAudio.StopSoundGroupOfTransform(source, soundGroup);
    }

    Transform FindSource(string sourceObject) {
        Transform source = transform.Find(sourceObject);
        if (source == null) {
            Debug.LogError("HouseAudio has no audio source named " + sourceObject);
        }
        return source;
    }
}
