/*
 * Outside the editor, on screens whose width divided by Util.dpi exceeds 5, this makes the sibling
 * MenuButton skip one entry.
 */
using UnityEngine;

public class MenuButtonVRSkipper : MonoBehaviour
{
	public int entryToSkip;

	private void Start()
	{
		if(!Application.isEditor)
		{
			float screenWidthInches = Screen.width / DALVERO.Core.Util.dpi;
			if(screenWidthInches > 5.0f)
			{
				GetComponent<MenuButton>().skipMe = entryToSkip;
			}
		}
	}
}
