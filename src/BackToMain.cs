/*
 * On click, clears the monster list, leaves the level, loads the chapter menu scene, then despawns
 * the share screen; Trigger does the same.
 */
using UnityEngine;
using DALVERO.Core;

public class BackToMain : MonoBehaviour {
    public void ButtonClicked() {
        Monster.DestroyList();
        Progression.instance.LeaveLevel();

        Application.LoadLevel("MainWithChapters");

        Progression.instance.shareScreenRef.Despawn();
    }

    public void Trigger() {
        ButtonClicked();
    }
}
