/*
 * Serves game-wide colors, line widths and pulse timings from one scene Palette component through
 * static properties, so callers need no reference to it. Every property goes through the private
 * instance getter, which finds a Palette in the scene and caches it; when none exists, each
 * property returns a hard-coded fallback instead. Awake keeps only the Palette that getter
 * resolves and destroys any other copy. GetLookyLooColor1 and GetLookyLooColor2 map an object type
 * to its first or second color, and SimpleBlinger reads the pulse timings once per frame to set
 * global shader values.
 */
using UnityEngine;

public class Palette : MonoBehaviour
{
	/// <summary>
	/// Backing cache for the instance getter; it stays null until the first property read or Awake
	/// triggers a scene search.
	/// </summary>
	private static Palette _instance;
	/// <summary>
	/// Colors come in numbered pairs per object type, read by GetLookyLooColor1 and
	/// GetLookyLooColor2. Values set in the inspector override these initializers.
	/// </summary>
	[SerializeField]
	private Color footprintWalk1 = Color.yellow, 
		footprintWalk2 = Color.yellow,
		footprintRun1 = Color.red,
		footprintRun2 = Color.red,
		hidingPlace1 = new Color (0.5f,0,1,1),
		hidingPlace2 = new Color (0.5f,0,1,1),
		movingThing1 = Color.white,
		movingThing2 = Color.white,
		collectible1 = Color.white,
		collectible2 = Color.white,
		door1 = Color.white,
		door2 = Color.white,
		lightSwitch1 = Color.white,
		lightSwitch2 = Color.white,
		monster1 = Color.red,
		monster2 = Color.red,
		triggerer1 = Color.red,
		triggerer2 = Color.red,
		typewriter1 = Color.white,
		typewriter2 = Color.green,
		ghostBodyColor = new Color(0,0.5f,0.5f,1),
		boundsLineColor1 = new Color(0,0,1,0.25f),
		boundsLineColor2 = new Color(0,0,1,1);
	/// <summary>
	/// Serialized line widths; without a Palette both accessors fall back to 1.
	/// </summary>
	[SerializeField]
	private float boundsLineWidth1 = 1,
		boundsLineWidth2 = 6;
	[SerializeField]
	private Color movingThingOutlineNormal = new Color(0, 0.5f, 0.5f, 1),
		movingThingOutlineActive = new Color(0, 0, 1, 1),
		movingThingBling = Color.white,
		uiHoverReticleFill = Color.green;

	/// <summary>
	/// SimpleBlinger takes the level time modulo maxPulseSpeed and keeps alpha at zero while that
	/// value is below minPulseSpeed. With 3 and 9, a time of 6 gives pulse 6 and percent (6 - 3) /
	/// (9 - 3) = 0.5, so alpha peaks at 1. It divides by max minus min, so keep max above min.
	/// </summary>
	[SerializeField]
	private float
		minPulseSpeed = 3,
		maxPulseSpeed = 9,
		minOutlineWidth = 0.008f,
		maxOutlineWidth = 0.008f,
		minRimPower = 3,
		maxRimPower = 3,
		highlightFlashRate = .5f;
	/// <summary>
	/// highlightPassive1 defaults to Color.clear, which is fully transparent.
	/// </summary>
	[SerializeField]
	private Color
		highlightCollectibleDefault = Color.magenta,
		highlightPassive1 = Color.clear,
		highlightPassive2 = Color.cyan,
		highlightActive1 = Color.green,
		highlightActive2 = Color.green;
	/// <summary>
	/// Each accessor returns the serialized value when a Palette is found, else a fallback. For the
	/// numbered type colors the fallback is white, not the field default, so FootprintWalk1 is
	/// yellow with a Palette and white without one.
	/// </summary>
	public static Color FootprintWalk1
	{
		get
		{
			if (instance != null)
				return instance.footprintWalk1;
			else
				return Color.white;
		}
	}

	public static Color FootprintRun1
	{
		get
		{
			if (instance != null)
				return instance.footprintRun1;
			else
				return Color.white;
		}
	}

	public static Color HidingPlace1
	{
		get
		{
			if (instance != null)
				return instance.hidingPlace1;
			else
				return Color.white;
		}
	}

	public static Color MovingThing1
	{
		get
		{
			if (instance != null)
				return instance.movingThing1;
			else
				return Color.white;
		}
	}

	public static Color Collectible1
	{
		get
		{
			if (instance != null)
				return instance.collectible1;
			else
				return Color.white;
		}
	}

	public static Color Door1
	{
		get
		{
			if (instance != null)
				return instance.door1;
			else
				return Color.white;
		}
	}

	public static Color LightSwitch1
	{
		get
		{
			if (instance != null)
				return instance.lightSwitch1;
			else
				return Color.white;
		}
	}

	public static Color Monster1
	{
		get
		{
			if (instance != null)
				return instance.monster1;
			else
				return Color.white;
		}
	}

	public static Color Triggerer1
	{
		get
		{
			if (instance != null)
				return instance.triggerer1;
			else
				return Color.white;
		}
	}

	public static Color Typewriter1
	{
		get
		{
			if (instance != null)
				return instance.typewriter1;
			else
				return Color.white;
		}
	}

	public static Color FootprintWalk2
	{
		get
		{
			if (instance != null)
				return instance.footprintWalk2;
			else
				return Color.white;
		}
	}

	public static Color FootprintRun2
	{
		get
		{
			if (instance != null)
				return instance.footprintRun2;
			else
				return Color.white;
		}
	}

	public static Color HidingPlace2
	{
		get
		{
			if (instance != null)
				return instance.hidingPlace2;
			else
				return Color.white;
		}
	}

	public static Color MovingThing2
	{
		get
		{
			if (instance != null)
				return instance.movingThing2;
			else
				return Color.white;
		}
	}

	public static Color Collectible2
	{
		get
		{
			if (instance != null)
				return instance.collectible2;
			else
				return Color.white;
		}
	}

	public static Color Door2
	{
		get
		{
			if (instance != null)
				return instance.door2;
			else
				return Color.white;
		}
	}

	public static Color LightSwitch2
	{
		get
		{
			if (instance != null)
				return instance.lightSwitch2;
			else
				return Color.white;
		}
	}

	public static Color Monster2
	{
		get
		{
			if (instance != null)
				return instance.monster2;
			else
				return Color.white;
		}
	}

	public static Color Triggerer2
	{
		get
		{
			if (instance != null)
				return instance.triggerer2;
			else
				return Color.white;
		}
	}

	public static Color Typewriter2
	{
		get
		{
			if (instance != null)
				return instance.typewriter2;
			else
				return Color.white;
		}
	}

	public static Color GhostBodyColor
	{
		get
		{
			if (instance != null)
				return instance.ghostBodyColor;
			else
				return Color.white;
		}
	}

	public static Color BoundsLineColor1
	{
		get
		{
			if (instance != null)
				return instance.boundsLineColor1;
			else
				return Color.white;
		}
	}

	public static Color BoundsLineColor2
	{
		get
		{
			if (instance != null)
				return instance.boundsLineColor2;
			else
				return Color.white;
		}
	}

	public static float BoundsLineWidth1
	{
		get
		{
			if (instance != null)
				return instance.boundsLineWidth1;
			else
				return 1;
		}
	}

	/// <summary>
	/// Falls back to 1 like BoundsLineWidth1, not to the field default of 6.
	/// </summary>
	public static float BoundsLineWidth2
	{
		get
		{
			if (instance != null)
				return instance.boundsLineWidth2;
			else
				return 1;
		}
	}

	public static Color MovingThingOutlineNormal
	{
		get
		{
			if (instance != null)
				return instance.movingThingOutlineNormal;
			else
				return Color.white;
		}
	}
	public static Color MovingThingOutlineActive
	{
		get
		{
			if(instance != null)
				return instance.movingThingOutlineActive;
			else
				return Color.white;
		}
	}
	public static Color MovingThingBling 
	{
		get
		{
			if (instance != null)
				return instance.movingThingBling;
			else
				return Color.white;
		}
	}
	public static Color UIHoverReticleFill
	{
		get
		{
			if (instance != null)
				return instance.uiHoverReticleFill;
			else
				return Color.white;
		}
	}

	/// <summary>
	/// The pulse, outline, rim and flash fallbacks repeat the field initializers, so timing is
	/// unchanged whether or not a Palette exists.
	/// </summary>
	public static float MinPulseSpeed
	{
		get
		{
			if (instance != null)
				return instance.minPulseSpeed;
			else
				return 3;
		}
	}
	public static float MaxPulseSpeed
	{
		get
		{
			if (instance != null)
				return instance.maxPulseSpeed;
			else
				return 9f;
		}
	}

	public static float MinOutlineWidth
	{
		get
		{
			if (instance != null)
				return instance.minOutlineWidth;
			else
				return 0.008f;
		}
	}
	public static float MaxOutlineWidth
	{
		get
		{
			if (instance != null)
				return instance.maxOutlineWidth;
			else
				return 0.008f;
		}
	}

	public static float MinRimPower
	{
		get
		{
			if (instance != null)
				return instance.minRimPower;
			else
				return 3;
		}
	}
	public static float MaxRimPower
	{
		get
		{
			if (instance != null)
				return instance.maxRimPower;
			else
				return 3;
		}
	}

	public static float HighlightFlashRate
	{
		get
		{
			if (instance != null)
				return instance.highlightFlashRate;
			else
				return .5f;
		}
	}

	/// <summary>
	/// These highlight fallbacks also repeat their field initializers, unlike the white fallbacks
	/// of the type colors.
	/// </summary>
	public static Color HighlightCollectibleDefault
	{
		get
		{
			if (instance != null)
				return instance.highlightCollectibleDefault;
			else
				return Color.magenta;
		}
	}

	public static Color HighlightPassive1
	{
		get
		{
			if (instance != null)
				return instance.highlightPassive1;
			else
				return Color.clear;
		}
	}
	public static Color HighlightPassive2
	{
		get
		{
			if (instance != null)
				return instance.highlightPassive2;
			else
				return Color.cyan;
		}
	}
	public static Color HighlightActive1
	{
		get
		{
			if (instance != null)
				return instance.highlightActive1;
			else
				return Color.green;
		}
	}
	public static Color HighlightActive2
	{
		get
		{
			if (instance != null)
				return instance.highlightActive2;
			else
				return Color.green;
		}
	}

	/// <summary>
	/// Unity's null check also treats a destroyed Palette as null, so the next read searches again.
	/// While no Palette exists, every property read repeats the FindObjectOfType search.
	/// </summary>
	private static Palette instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<Palette>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The first Palette the getter resolves stays; any other Palette destroys its whole
	/// GameObject, including other components on it.
	/// </summary>
	void Awake()
	{
		if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
	}

	/// <summary>
	/// run matters only for FOOT_PRINTS, choosing the run color over the walk color. Any type not
	/// listed returns green directly, whether or not a Palette exists.
	/// </summary>
	public static Color GetLookyLooColor1(LookyLoo.LookyLooType type, bool run = false)
	{
		switch (type)
		{
			case LookyLoo.LookyLooType.FOOT_PRINTS:
				if (run)
					return FootprintRun1;
				else
					return FootprintWalk1;
			case LookyLoo.LookyLooType.HIDING_PLACE:
				return HidingPlace1;
			case LookyLoo.LookyLooType.MOVING_THING:
				return MovingThing1;
			case LookyLoo.LookyLooType.COLLECTIBLE:
				return Collectible1;
			case LookyLoo.LookyLooType.DOOR:
				return Door1;
			case LookyLoo.LookyLooType.LIGHT_SWITCH:
				return LightSwitch1;
			case LookyLoo.LookyLooType.MONSTER:
				return Monster1;
			case LookyLoo.LookyLooType.TRIGGERER:
				return Triggerer1;
			case LookyLoo.LookyLooType.TYPEWRITER:
				return Typewriter1;
			default:
				return Color.green;
		}
	}
	/// <summary>
	/// Same mapping as GetLookyLooColor1, using the second color of each pair.
	/// </summary>
	public static Color GetLookyLooColor2(LookyLoo.LookyLooType type, bool run = false)
	{
		switch (type)
		{
			case LookyLoo.LookyLooType.FOOT_PRINTS:
				if (run)
					return FootprintRun2;
				else
					return FootprintWalk2;
			case LookyLoo.LookyLooType.HIDING_PLACE:
				return HidingPlace2;
			case LookyLoo.LookyLooType.MOVING_THING:
				return MovingThing2;
			case LookyLoo.LookyLooType.COLLECTIBLE:
				return Collectible2;
			case LookyLoo.LookyLooType.DOOR:
				return Door2;
			case LookyLoo.LookyLooType.LIGHT_SWITCH:
				return LightSwitch2;
			case LookyLoo.LookyLooType.MONSTER:
				return Monster2;
			case LookyLoo.LookyLooType.TRIGGERER:
				return Triggerer2;
			case LookyLoo.LookyLooType.TYPEWRITER:
				return Typewriter2;
			default:
				return Color.green;
		}
	}
}
