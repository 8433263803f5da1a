/*
 * Scrolls the main texture offset along u, v or both after an initial delay, wrapping the offset
 * into the range 0 to 1.
 */
using UnityEngine;

/// <summary>
/// Pretty simple script for scrolling textures across objects.
/// </summary>
[AddComponentMenu("FX/Texture Scrolling")]
public class Texture_scrolling_Script : MonoBehaviour
{
	public bool u;
	public bool v;
	public float scrollSpeed = 0.5f;
	public float delay;
	internal float elapsedTime;

	private Renderer scrollRenderer;

	private void OnEnable()
	{
		elapsedTime = 0;
		scrollRenderer = GetComponent<Renderer>();
	}

	private void Update()
	{
		elapsedTime += Time.deltaTime;
		float offset = 0;
		if (elapsedTime > delay)
		{
			// With speed 0.5, delay 1 and 3.5 seconds elapsed: (3.5 - 1) * 0.5 = 1.25, and % 1
			// gives 0.25.
			offset =  (elapsedTime - delay) * scrollSpeed % 1;
		}

		if (u && v)
		{
			scrollRenderer.material.SetTextureOffset("_MainTex", new Vector2(offset, offset));
		}
		else if (u)
		{
			scrollRenderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
		}
		else if (v)
		{
			scrollRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
		}

	}
}
