/*
 * A menu button that cycles through localized labels and, when fired, calls msg on LevelLogic
 * through SendMessage, passing the current selection. A button with a uGUI Text is driven from
 * outside through Fire or Touched. Buttons without one handle input in Update, either by a tap or,
 * in VR mode, by gazing at the screen centre until a reticle fills.
 */
using System.Collections.Generic;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;
using UnityEngine.UI;

using DALVERO.Core;

public class MenuButton : MonoBehaviour
{
	public string msg;
	public int integer;
	
	/// <summary>
	/// Index that Fire steps over once while cycling; -1 matches no index.
	/// </summary>
	internal int skipMe = -1;
	
	private BoxCollider box;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public List<ManagedEntryRef> selections;
	public int defaultSelection;
	private int selection;
	private TextMesh textMesh;
	private Text uiText;
	private LensFlare flare;
	
	private bool initialized = false;

	private void Awake()
	{
		box = GetComponent<BoxCollider>();
		textMesh = GetComponent<TextMesh>();
		flare = GetComponent<LensFlare>();
		uiText = GetComponentInChildren<Text>();

		Init(defaultSelection);
	}

	private void Init(int s)
	{
		selection = s;
		if(selections.Count > 0)
		{
			if(uiText == null)
			{
				// The search in Awake ignores inactive children, so inactive ones are searched
				// here as well.
				Text[] uiTexts = GetComponentsInChildren<Text>(true);
				if(uiTexts.Length > 0)
				{
					uiText = uiTexts[0];
				}
				else
				{
					Debug.LogError("Cannot find text component.", this);
				}
			}

			if(uiText != null)
			{
				uiText.text = Util.As<LocalizedStringEntry>(selections[selection]).GetLocalizedString();
			}
		}
	}

	public void SetSelection(int s)
	{
		Init(s);
	}

	private float timer = 0.0f;

	void Update()
	{
		if(uiText != null)
		{
			return;
		}

		if(Application.isLoadingLevel)
			gameObject.SetActive(false);
		// After firing, timer is -1 and counts back up to 0, so input is ignored for about one
		// second.
		if(timer < 0)
		{
			timer += Time.deltaTime;
		}
		else if(LevelLogic.instance.mode == CameraController.Mode.VR || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			Vector3 pos = new Vector3(Screen.width/2,Screen.height/2,0);
			if(LevelLogic.instance.mode != CameraController.Mode.VR)
			{
				pos = Input.mousePosition;
			}

			Ray touchRay = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			if(!box.Raycast(touchRay, out hit, 100.0f))
			{
				timer = 0;
				return;
			}
			else
			{
				timer += Time.deltaTime;
				ReticleFiller.Color = Color.yellow;
				// The fill reaches 1 when timer hits 0.5 seconds, which is the same point at which
				// the gaze fires below.
				ReticleFiller.Fill = timer * 2.0f;
			}

			if(timer >= (1.0f/2.0f) || (LevelLogic.instance.mode != CameraController.Mode.VR && Input.GetMouseButtonUp(0)))
			{
				Fire();
				timer = -1;
			}
		}
		else
		{
			timer = 0;
		}
	}
	
	public void Touched(Vector3 pos)
	{
		Ray touchRay = Camera.main.ScreenPointToRay(pos);
		RaycastHit hit;
		if(!box.Raycast(touchRay, out hit, 100.0f))
			return;
		Fire();
	}
	
	public void ShowOptions()
	{
		
	}
	
	public void Fire()
	{
		if(selections.Count > 0)
		{
			// Example: with three entries, selection 1 and skipMe 2, the next value is 2, so it
			// steps again and wraps to 0.
			selection++;
			selection %= selections.Count;

			if(selection == skipMe)
			{
				selection++;
				selection %= selections.Count;
			}

			if(uiText != null)
			{
				uiText.text = Util.As<LocalizedStringEntry>(selections[selection]).GetLocalizedString();
			}
		}

		// Sent even when there are no selections; the argument is then the unchanged selection.
		LevelLogic.instance.SendMessage(msg, selection);
	}

	public void FireWithInt()
	{
		LevelLogic.instance.SendMessage(msg, integer);
	}
}
