/*
 * Holds the player's hiding and caught flags and passes movement queries on to the
 * PlayerNodeController singleton taken in Start. Being caught records the monster and aligns the
 * chair through the CameraController on the same object, until Release clears it.
 */
using UnityEngine;
using DALVERO.Core;
using DarkTonic.MasterAudio;

public class Player : MonoBehaviour {
    public float standingSpeed = 2.0f;
    public float standingHeight = 1.5f;
    internal Vector3 headPos;

    public string enterSoundDefault;
    public string exitSoundDefault;
    public string runSound;

    public Transform blinkCam;

    private bool hiding;

    private PlayerNodeController nodeController;

    void Awake() {
        // Replaces the prefab reference with a spawned copy, so after Awake blinkCam points at the
        // instance in the scene.
        blinkCam = Instantiate(blinkCam);
    }

    void Start () {
        nodeController = PlayerNodeController.instance;
        if (nodeController == null) {
            Debug.LogError("No Node Controller found, need that to move around");
        }
    }

    public void SetHiding(bool b) {
        hiding = b;
    }

    public bool IsHiding() {
        return hiding;
    }
    bool caught;
    internal Transform catcher;
    public void StopAndBeCaught(Transform monster) {
        // Only the first monster is recorded; later calls are ignored until Release.
        if (caught) {
            return;
        }
        caught = true;
        catcher = monster;
        GetComponent<CameraController>().AlignChairToHeadYaw();
    }

    public void Release() {
        caught = false;
        catcher = null;
    }

    public bool IsCaught() {
        return caught;
    }

    public bool IsMoving() {
        return nodeController.IsPlayerMoving();
    }

    public void Arrive() {
        nodeController.ArriveAtCurrent();
    }

    public BoxCollider GetCurrentPeekBox() {
        return nodeController.GetCurrentPeekBox();
    }

	public void PlayRunSound() {
		// A null or empty name plays nothing.
		if (string.IsNullOrEmpty(runSound)) {
			return;
		}
        HouseAudio.instance.Play3dSound(runSound, transform);
	}
}
