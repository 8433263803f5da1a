/*
 * Only exposes a public CameraController reference and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraOffsetDisplay : MonoBehaviour {
    public CameraController camController;
}
