/*
 * Turns its Image off on every frame, so the cursor never shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class MergeCursor : MonoBehaviour {

    private Image image;

	void Start () {
        image = GetComponent<Image>();
	}
	
	void Update () {
        image.enabled = false;
        
	}
}
