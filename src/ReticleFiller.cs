using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the "filling up" of a reticle as you stare at a room object for a time.
/// </summary>
public class ReticleFiller : MonoBehaviour
{
	/// <summary>Static reference to whatever most recently had its visibility toggled.</summary>
	private static ReticleFiller instance = null;

	/// <summary>Static collection of all ReticleFiller instances (normally, there should only be one...)</summary>
	private static System.Collections.Generic.List<ReticleFiller> all = new System.Collections.Generic.List<ReticleFiller>();

	/// <summary>The filler that Enable(false) last turned off.</summary>
	private static ReticleFiller disabledByEnable;

	/// <summary><para>For convenience, allow global manipulation of the fill value of the most recent instance of ReticleFiller.</para>
	/// <para>If no instances exist, this property is ignored.</para></summary>
	public static float Fill
	{
		// Writes go to the most recently enabled filler only; others keep their own fill.
		set
		{
			if (instance == null) return;
			instance.SetFill(value);
		}
	}

	/// <summary><para>For convenience, allow global manipulation of the color of the fill of the most recent instance of ReticleFiller.</para>
	/// <para>If no instances exist, this property is ignored.</para></summary>
	public static Color Color
	{
		set
		{
			if (instance == null) return;
			instance.SetColor(value);
		}
	}

	/// <summary><para>Convenince method to make it easier to turn reticlefiller on and off in a timeline</para></summary>
	public static void Enable(bool b)
	{
		// This toggles the GameObject, so it fires OnEnable or OnDisable and resets or hands over
		// the static instance. The filler it turned off is kept, so Enable(true) brings it back
		// even when OnDisable left no instance.
		ReticleFiller filler = (b && instance == null) ? disabledByEnable : instance;
		if (filler == null) return;
		if (!b) disabledByEnable = filler;
		filler.gameObject.SetActive(b);
	}


	[Tooltip("Fill will fade in 1/decayRate seconds.  Set decayRate <= 0 to make fill fade instantly.")]
	[SerializeField]
	private float decayRate = 1;

	[Tooltip("This  renderer's material's fill property will be set to equal our current fill value.")]
	[SerializeField]
	private Renderer fillRenderer;

	[SerializeField]
	private Image fillImage;

	[Tooltip("This renderer's material's fill property will be set to equal our one minus our current fill value.")]
	[SerializeField]
	private Renderer emptyRenderer;

	[SerializeField]
	private Image emptyImage;

	[SerializeField]
	private RectTransform cursor;

	/// <summary>
	/// The name of the float property exposed by this script's fillRenderer and emptyRenderer's shaders whose
	/// value we'll be manipulating.
	/// </summary>
	[SerializeField]
	private string fillPropertyName = "_Fill";
	[SerializeField]
	private string fillColorName = "_Color";

	/// <summary>
	/// fidge is public but this class never reads it.
	/// </summary>
	public float fidge = 1;

	[SerializeField]
	private Fader fader = null;

	private Canvas canvas;
	private LevelLogic ll;
	private CameraController cc;
	
	private Color color = Color.white;
	/// <summary>
	/// Frame of the last SetFill; -1 means no fill is held and decay is idle.
	/// </summary>
	private int stamp = -1;
	internal float touchCursorSize = 2f;
	private float scale = 1;
	private MaterialPropertyBlock block;
	private bool center = true;

	/// <summary>
	/// Replaced in Start with a plane through the cursor's local position, so this value only holds
	/// until then.
	/// </summary>
	private Plane probePlane = new Plane(-Vector3.forward, Vector3.forward * 665);
	private float timeAccrued; // how much time since we started drawing
	private float zoomTime = 0.25f; // how much time to zoom to full size
	private Vector3 originalCursorScale;
	private float fill = 0f;

	private bool draw;

	void Awake()
	{
		block = new MaterialPropertyBlock();
		canvas = GetComponentInChildren<Canvas>();
		originalCursorScale = cursor.localScale;
	}

	void Start()
	{
		cc = CameraController.instance;

		// if we are on vr, how big will the cursor be?
		if(cc == null)
		{
			ll = LevelLogic.instance;
		}

		// Physical screen width in inches; on a 6 inch wide screen the scale is 12 / 6 = 2, so the
		// cursor grows on narrower screens.
		float width = Screen.width / DALVERO.Core.Util.dpi;
		scale = 12 / width; // scale the cursor relative to the screen's physical width
		cursor.transform.localScale = Vector3.one * scale * touchCursorSize;
		// Plane in camera-local space, at the cursor's depth, facing the camera, for touch
		// raycasts in Update.
		probePlane = new Plane(-Vector3.forward, cursor.transform.localPosition);
	}

	void OnEnable()
	{
		// Added on every enable; OnDisable removes it so the list holds each filler at most once.
		all.Add(this);
		// make us the latest and greatest (because our visibility has been toggled)
		instance = this;

		// set our image to normal.
		fill = 0;
		RefreshMaterialFill();
		// Reset after RefreshMaterialFill so the cleared fill does not count as a fresh SetFill.
		stamp = -1;

		SetColor(Color.white);

		timeAccrued = 0; // this is how we reset the counting so we do a full zoom
		draw = false; // don't draw right away

		center = true;

		if (fader)
		{
			fader.Hide(); // don't take effect until we are drawing
		}
	}

	void Update()
	{

		// store off old value of draw
		bool wasDrawing = draw;

		// will we draw?
		draw = true;
		center = true;

		// are we standalone or vr?
		if (cc != null)
		{
			// Standalone means touch: the cursor shows only while the screen is held and follows
			// the finger instead of centring.
			if (cc.mode == CameraController.Mode.STANDALONE)
			{
				// in touch we only get our value when the player is touching the screen
				draw = Input.GetMouseButton(0);

				center = false;
			}
		}

		if (ll != null)
		{
			// Checked only when no CameraController existed at Start, since ll is assigned only
			// then.
			if (ll.mode != CameraController.Mode.VR)
			{
				// in touch we only get our value when the player is touching the screen
				draw = Input.GetMouseButton(0);

				center = false;
			}

		}

		// if we have finished the night and are offering vr, we don't want this thing going
		if (cc != null && cc.mode != CameraController.Mode.STANDALONE && Progression.instance.IsVictory())
		{
			draw = false;
		}
	

		timeAccrued += Time.deltaTime; // this is how we remember when we started drawing	

		// first step, detect that we are drawing.
		if (!wasDrawing && draw)
		{
			// start over!
			timeAccrued = 0;
			if (fader)
				fader.FadeIn(zoomTime);
		}

		// no need to scale above the original scale
		if(draw && timeAccrued > zoomTime)
		{
			timeAccrued = zoomTime; // cap at max zoom
		}

		// The clamp top of 2 lets the cursor overshoot while not drawing, because the cap above
		// only applies while drawing.
		float percent = Mathf.Clamp(timeAccrued / zoomTime,0,2); // progress is scaled over time for a zoom effect

		// second step, detect we stopped drawing
		if(wasDrawing && !draw)
		{
			if (fader)
				fader.FadeOut(zoomTime, true);
		} // else if we are drawing, we don't need to play with appearance anymore. that is handled by the classes that use this


		// adjust where our cursor is
		if (!center)
		{
			cursor.transform.localScale = Vector3.one * scale * touchCursorSize * percent;

			if(draw)
			{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The ray is moved into camera space because probePlane is defined there.
			Ray localRay = new Ray(Camera.main.transform.InverseTransformPoint(ray.origin),Camera.main.transform.InverseTransformDirection(ray.direction));

			float enter;
			if (probePlane.Raycast(localRay, out enter))
			{
				// figure out where the actual world point is
				Vector3 p = localRay.GetPoint(enter);
					// Back to world space before placing the cursor; only moves while touching, so
					// it stays put while fading out.
					p = Camera.main.transform.TransformPoint(p); // local space to world
				cursor.transform.position = p;
			}
			}

		}
		else
		{
			cursor.transform.localScale = Vector3.one;
			cursor.transform.localPosition = new Vector3(0,0,cursor.transform.localPosition.z); // keep it centered
		}


		if (stamp > 0)
		{
			// Decay waits two frames after the last SetFill, so a caller setting fill each frame
			// holds it steady.
			if (fill > 0 && Time.frameCount > stamp + 2)
			{

				if (decayRate <= 0)
				{
					//Set our fill value to 0 (i.e. empty) immediately.
					fill = 0;

					// we want it empty on next attempt, also color back to white
					stamp = -1;
					SetColor(Color.white);
				}
				else
				{
					//Otherwise, decrement our fill value according to our decay rate.
					fill = Mathf.Max(0, fill - Time.deltaTime * decayRate);

					if (fill <= 0)
					{
						// we want it empty again, also color back to white
						stamp = -1;
						SetColor(Color.white);
					}
				}

				RefreshMaterialFill();
			}
		}

	}

	void OnDisable()
	{
		if (instance == this)
			instance = null;

		if(all != null)
		{
			if (all.Contains(this))
				all.Remove(this);

			// Walks from the newest entry back, pruning dead ones, and makes the newest live
			// filler the static instance.
			for (int i = all.Count - 1; i >= 0; i--)
			{
				if (all[i] == null || !all[i].isActiveAndEnabled)
				{
					//Remove empty entries (this can happen if a ReticleFiller was destroyed while disabled.)
					all.RemoveAt(i);
				}
				else
				{
					//Found an active entry!  Point to it.  (We've removed the one being disabled if we matched it.)
					instance = all[i];
					break;
				}
			}
		}

		if (fader)
		{
			fader.Hide();
		}
	}

	/// <summary>
	/// Get our current fill value.
	/// </summary>
	public float GetFill()
	{
		return fill;
	}

	/// <summary>
	/// Set our fill value, where 0 is empty and 1 is full.  Clamped to [0,1].
	/// Note: Fill may decay over time if our decay rate is greater than 0.
	/// </summary>
	/// <param name="fill">The fill.</param>
	public void SetFill(float fill)
	{
		this.fill = Mathf.Clamp01(fill);

		RefreshMaterialFill();

		// Marks this frame so Update holds off decay while fill keeps being set.
		stamp = Time.frameCount;
	}

	/// <summary>
	/// Pass through a MaterialPropertyBlock with our updated color.
	/// </summary>
	/// <param name="color">Color.</param>
	private void SetColor(Color color)
	{
		this.color = color;

		// note: we don't modify the original material!
		if (fillRenderer != null)
		{
			// Reads the block first so the fill float already set on it is kept; the shared
			// material itself is untouched.
			fillRenderer.GetPropertyBlock(block);
			block.SetColor(fillColorName, color);
			fillRenderer.SetPropertyBlock(block);
		}

		if (fillImage != null)
		{
			fillImage.color = color;
		}
	}

	/// <summary>
	/// Update our fillRenderer and emptyRenderer materials, if any, with our current fill value.
	/// </summary>
	private void RefreshMaterialFill()
	{

		if (fillRenderer != null)
		{
			fillRenderer.GetPropertyBlock(block);
			block.SetFloat(fillPropertyName, fill);
			fillRenderer.SetPropertyBlock(block);
		}

		if (fillImage != null)
		{
			fillImage.fillAmount = fill;
		}

		if (emptyRenderer != null)
		{
			emptyRenderer.GetPropertyBlock(block);
			block.SetFloat(fillPropertyName, 1 - fill);
			emptyRenderer.SetPropertyBlock(block);
		}

		if (emptyImage != null)
		{
			emptyImage.fillAmount = 1 - fill;
		}
	}

	/// <summary>
	/// Toggles only the child canvas, so Update and decay keep running while hidden.
	/// </summary>
	public void Draw(bool b)
	{
		canvas.gameObject.SetActive(b);
	}
}
