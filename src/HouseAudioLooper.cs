/*
 * Starts a looping 3D sound group on this transform one frame after being enabled. On disable, it
 * stops the sounds on the transform if HouseAudio still exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;


public class HouseAudioLooper : MonoBehaviour {
    public string loopingSoundGroup;

    void OnEnable() {
        StartCoroutine(PlaySoundInAFrame());
    }

    IEnumerator PlaySoundInAFrame() {
        yield return 0;
        HouseAudio.instance.Play3dSound(loopingSoundGroup, transform);
    }

    void OnDisable() {
        if (HouseAudio.instance) {
            HouseAudio.instance.StopSoundsOnTransform(transform);
        }
    }
}
