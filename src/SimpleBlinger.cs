using UnityEngine;

/// <summary>
/// <para>A refactored script for making objects throb and *shine* like magic.</para>
/// <para>(Updated May 13 to be a little more in concert with new-ish unity tricks like global shader variables</para>
/// <para>and in an attempt to be more efficient.)</para>
/// </summary>
[System.Serializable]
[AddComponentMenu( "DALVERO/Simple Blinger" ) ]
public class SimpleBlinger : MonoBehaviour
{
	private static bool idsInitialized;

	private static int globalOffsetParam;
	private static int globalAlphaParam;
	private static int globalHighlightPulse;

	private static void InitializeShaderIDs()
	{
		if (idsInitialized) return;
		globalOffsetParam = Shader.PropertyToID("_GlobalBlingOffset");
		globalAlphaParam = Shader.PropertyToID("_GlobalBlingAlpha");
		globalHighlightPulse = Shader.PropertyToID("_GlobalHighlightPulse");
		idsInitialized = true;
	}

	private static int globalShaderParamTimestamp = -1;

	protected virtual void Awake()
	{
		InitializeShaderIDs();
	}

	protected virtual void Update()
	{
		RefreshGlobalShaderParams();
	}

	/// <summary>
	/// Static and shared: many blingers call it, but the frame stamp limits the global shader
	/// writes to once per frame.
	/// </summary>
	protected static void RefreshGlobalShaderParams()
	{
		int frame = Time.frameCount;
		if (globalShaderParamTimestamp == frame)
		{
			//Don't call these shader functions multiple times per frame (perf is bad)
			return;
		}
		globalShaderParamTimestamp = frame;

		// we deliberatly want a delay between flushes of the outline
		float pulse = Time.timeSinceLevelLoad % Palette.MaxPulseSpeed;
		float percent;
		Vector2 offSet;
		float alpha;
		if (pulse < Palette.MinPulseSpeed)
		{
			Shader.SetGlobalFloat(globalAlphaParam, 0);
		}
		else
		{
			percent = Mathf.Clamp01((pulse - Palette.MinPulseSpeed) / (Palette.MaxPulseSpeed - Palette.MinPulseSpeed));
			offSet = Vector2.Lerp(new Vector2(0, -.5f), new Vector2(0, .5f), percent);

			// Alpha peaks at 1 halfway through the sweep: percent 0.5 gives 1, while 0 and 1 give
			// 0.
			alpha = 1 - Mathf.Abs(percent - .5f) * 2;
			Shader.SetGlobalFloat(globalAlphaParam, alpha);
			Shader.SetGlobalVector(globalOffsetParam, offSet);
		}

		// Independent of the sweep above, this oscillates between -1 and 1 at MaxPulseSpeed
		// radians per second.
		float highlightPulse = Mathf.Sin(Time.timeSinceLevelLoad * Palette.MaxPulseSpeed);
		Shader.SetGlobalFloat(globalHighlightPulse, highlightPulse);
	}
}
