/*
 * Shows exactly one logo for the device's system language. Awake hides all eight logo objects,
 * then activates the one matching the detected language.
 */
using UnityEngine;

public class LogoPicker : MonoBehaviour
{
	public GameObject englishLogo;
	public GameObject frenchLogo;
	public GameObject italianLogo;
	public GameObject germanLogo;
	public GameObject spanishLogo;
	public GameObject koreanLogo;
	public GameObject chineseLogo;
	public GameObject japaneseLogo;

	private void Awake()
	{
		var lang = Application.systemLanguage;
		englishLogo.SetActive(false);
		frenchLogo.SetActive(false);
		italianLogo.SetActive(false);
		germanLogo.SetActive(false);
		spanishLogo.SetActive(false);
		koreanLogo.SetActive(false);
		chineseLogo.SetActive(false);
		japaneseLogo.SetActive(false);
		// Hiding everything first means the logo activated here is the only one visible, whatever
		// state the scene saved.
		switch(lang)
		{
			case SystemLanguage.English:
			// English and every language not listed fall through to the English logo.
			default:
				englishLogo.SetActive(true);
				break;
			case SystemLanguage.French:
				frenchLogo.SetActive(true);
				break;
			case SystemLanguage.Italian:
				italianLogo.SetActive(true);
				break;
			case SystemLanguage.German:
				germanLogo.SetActive(true);
				break;
			case SystemLanguage.Spanish:
				spanishLogo.SetActive(true);
				break;
			case SystemLanguage.Korean:
				koreanLogo.SetActive(true);
				break;
			// All three Chinese variants share one logo.
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				chineseLogo.SetActive(true);
				break;
			case SystemLanguage.Japanese:
				japaneseLogo.SetActive(true);
				break;
		}
	}
}
