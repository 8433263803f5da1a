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
        if (string.IsNullOrEmpty(soundGroup)) {
            return;
        }
        MasterAudio.PlaySound3DAtTransform(soundGroup, source);
    }

    public void StopSoundsOnTransform(Transform source) {
        MasterAudio.StopAllSoundsOfTransform(source);
    }

    /// <summary>
    /// Starts a voice-over, cutting off the one playing.
    /// </summary>
    public void PlayVO(string soundGroup) {
        if (StartVO(soundGroup)) {
            MasterAudio.PlaySound(soundGroup);
        }
    }

    /// <summary>
    /// Plays a voice-over and ends when it has finished or another voice-over (or KillVO) cut it
    /// off.
    /// </summary>
    public IEnumerator PlayVOCo(string soundGroup) {
        if (!StartVO(soundGroup)) {
            yield break;
        }
        int mine = voCount;

        IEnumerator wait = MasterAudio.PlaySoundAndWaitUntilFinished(soundGroup);
        while (voCount == mine && wait.MoveNext()) {
            yield return wait.Current;
        }
        if (voCount == mine) {
            currentVO = null;
        }
    }

    // Cuts off the voice-over playing and makes soundGroup the current one; false for no sound.
    bool StartVO(string soundGroup) {
        KillVO();
        if (string.IsNullOrEmpty(soundGroup)) {
            return false;
        }
        currentVO = soundGroup;
        return true;
    }

    public void KillVO() {
        voCount++;
        if (currentVO != null) {
            MasterAudio.StopAllOfSound(currentVO);
            currentVO = null;
        }
    }

    public void PlayGroupOnSource(string sourceObject, string soundGroup) {
        Play3dSound(soundGroup, transform.Find(sourceObject));
    }

    public void StopGroupOnSource(string sourceObject, string soundGroup) {
        MasterAudio.StopSoundGroupOfTransform(transform.Find(sourceObject), soundGroup);
    }
}
