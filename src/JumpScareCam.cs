/*
 * Takes its duration from a child particle system and switches between single and dual camera rigs
 * depending on the camera mode.
 */
using UnityEngine;

public class JumpScareCam : MonoBehaviour {
    public GameObject singleCamParent;
    public GameObject dualCamParent;

    public float length;
	// Use this for initialization
	void Start () {
        ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
        // A length of zero means the particle duration is used, and a nonzero length is kept as it
        // is.
        if (ps != null && length == 0.0f) {
            length = ps.duration;
        }
	}

    public void SetCamerasByMode() {
        if (CameraController.instance.mode == CameraController.Mode.VR) {
            dualCamParent.SetActive(true);
            singleCamParent.SetActive(false);
        } else {
            dualCamParent.SetActive(false);
            singleCamParent.SetActive(true);
        }
    }
	
}
