/*
 * Runs the main menu and carries game-wide settings across scene loads. Awake reads the control
 * mode, reverse controls and saved night from PlayerPrefs, keeps one persistent instance and runs
 * the once-only system setup, which picks a quality level from memory and GPU. Menu buttons reach
 * the public methods by name through SendMessage; these toggle the menu panels and save settings
 * back to PlayerPrefs. Starting a level spawns a loading screen, loads either the main level or a
 * test scene, then despawns the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class LevelLogic : MonoBehaviour
{
    private static LevelLogic _instance;
    /// <summary>
    /// Found lazily on first access; Awake also assigns it, so after Awake it points at the
    /// surviving instance.
    /// </summary>
    public static LevelLogic instance
    {
        get
        {
            if( _instance == null )
                _instance = FindObjectOfType<LevelLogic>();
            return _instance;
        }
    }

    public string levelName = "BurkesHouse";

    internal CameraController.Mode mode = CameraController.Mode.GyroFullScreen;
    /// <summary>
    /// Values 0 to totalNights load the main level; larger values, reachable only through SetNight,
    /// pick a test scene.
    /// </summary>
    internal int night = 0;
    public int totalNights = 2;
    internal bool reverseControls;
    internal bool recordScare;

    public AssetManagerRef loadingScreen;
    private PoolRef loadingScreenRef;

	public SceneRef[] testScenes;

    public GameObject options, mainMenu, chapters, vrOptions, offers;
	public MenuButton[] chapterButtons;
	public Button[] optionsButtons;
    public Button offersButton;
    public MenuButton shareScareButton;
    public Text shareScareText;
    public GameObject[] offerTabs;

    /// <summary>
    /// Guarded by systemInitialized, so the session event handler is subscribed only once, even
    /// though every LevelLogic Awake calls this.
    /// </summary>
    public static void InitializeSystem()
    {
        if(systemInitialized)
        {
            return;
        }

        systemInitialized = true;

        Debug.LogError("SystemInfo.systemMemorySize: " + SystemInfo.systemMemorySize + "\n" +
            "SystemInfo.graphicsMemorySize: " + SystemInfo.graphicsMemorySize + "\n" +
            "GPU name: " + SystemInfo.graphicsDeviceName + "\n" +
            "GPU vendor: " + SystemInfo.graphicsDeviceVendor + "\n" +
            "GPU version: " + SystemInfo.graphicsDeviceVersion + "\n" +
            "Shader Level: " + SystemInfo.graphicsShaderLevel);

        // Under 600 MB of memory, or on Android with a GPU version matching the OpenGL ES 2
        // pattern, quality level 0 is used; otherwise level 1. An Android device with 1 GB
        // reporting "OpenGL ES 2.0" still gets level 0.
        useQuarterTextures = SystemInfo.systemMemorySize < 600;
        bool openGLES2 = new Regex(@"OpenGL\s*(ES)?\s*2", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).IsMatch(SystemInfo.graphicsDeviceVersion);
        Debug.LogError("Is openGL 2: " + openGLES2);

        if(Application.platform == RuntimePlatform.Android)
        {
            useQuarterTextures |= openGLES2;
        }

        if(!useQuarterTextures)
        {
            QualitySettings.SetQualityLevel(1);
            Debug.LogError("FUll texture size");
        }
        else
        {
            Debug.LogError("Reducing texture sizes because of memory constraints");
            QualitySettings.SetQualityLevel(0);
        }

        FuseSDK.SessionStartReceived += HandleSessionStartReceived;
    }

    private static void HandleSessionStartReceived()
    {
        if(canShowDirectDeal)
        {
        }
    }

    /// <summary>
    /// Acts only on screens wider than 1280 pixels. It scales the height to a 1024-wide target,
    /// then picks the widest supported resolution no wider than 1024, breaking ties by the height
    /// closest to that target.
    /// </summary>
    static void AdjustResolution()
    {
        if(Screen.width > 1280)
		{
			// Example: 2560x1440 gives a scale of 0.4 and a targetHeight of 576. Between 1024x600
			// and 1024x768, 1024x600 wins because a gap of 24 beats 192. If nothing is 1024 wide
			// or narrower, 1024x576 is requested.
			float scale = 1024.0f/Screen.width;
			int targetHeight = Mathf.RoundToInt(Screen.height * scale);
			
			int targetWidth = 1024;
			int chosenHeight = targetHeight;
			Resolution best = new Resolution();
			
			bool presetSelected = false;
			foreach (Resolution res in Screen.resolutions)
			{
				// too high, skip
				if (res.width > 1024)
					continue;
				// already have a lower res, and this one isnt better
				if (presetSelected && res.width < best.width)
					continue;
				// same width as best already, but you already have the right height
				if (presetSelected && (res.width == best.width) && (Math.Abs(targetHeight-res.height) >= Math.Abs(targetHeight-best.height)))
					continue;
				
				// otherwise, this is so far the best
				best = res;
				targetWidth = res.width;
				chosenHeight = res.height;
				presetSelected = true;
			}
			
			// best stays zero only when the loop picked nothing, so this only confirms the loop's
			// result, which feeds the log text.
			if (best.width != 0 && best.height != 0)
				presetSelected = true;
			
			int originalWidth = Screen.width;
			int originalHeight = Screen.height;
			
			Util.SetResolutionSafe(targetWidth, chosenHeight, false);

			int finalWidth = Screen.width;
			int finalHeight = Screen.height;

			Debug.LogError("Set resolution " + (presetSelected ? "preset" : "dynamic") + " " +
			               "target=" + targetWidth + "x" + chosenHeight + " " +
			               "original=" + originalWidth + "x" + originalHeight + " " +
			               "final=" + finalWidth + "x" + finalHeight);
		}
    }

    void Awake()
    {
        // -1 means no choice has been saved yet and becomes TouchOnly; any other value is cast
        // straight to the enum.
        int mode = PlayerPrefs.GetInt("ControlMode", -1);
        if(mode < 0)
        {
            this.mode = CameraController.Mode.TouchOnly;
        }
        else
        {
            this.mode = (CameraController.Mode) mode;
        }

        reverseControls = PlayerPrefs.GetInt("ReverseControls", 0) == 1;
        recordScare = PlayerPrefs.GetInt("RecordScare", 0) == 1;
        // Wraps the saved level into the range 0 to totalNights.
        night = PlayerPrefs.GetInt("CurrentLevel", 0) % (totalNights + 1);

        // When this finds another instance, such as one kept by DontDestroyOnLoad from an earlier
        // menu visit, that instance is destroyed and this one takes over. returnedFromLevel then
        // stops Start from dropping a saved VR mode.
        LevelLogic find = FindObjectOfType<LevelLogic>();
        if(find != null && find != this)
        {
            Destroy(find.gameObject);
            returnedFromLevel = true;
        }
        else
        {
            returnedFromLevel = false;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
        InitializeSystem();

        if(Application.platform == RuntimePlatform.Android)
        {
            // ClearAll drops back-button handlers left from earlier scenes, so on the menu the
            // back button only quits the app.
            AndroidBackButton.instance.ClearAll();
            AndroidBackButton.instance.OnButtonDown += Application.Quit;
        }

        if(!PreseedManager.instance.IsPreseeded)
        {
            PreseedManager.instance.Preseed();
        }
    }

	void Start()
	{
        canShowDirectDeal = true;
        // Switching every panel on before hiding it below lets components on panels that start
        // inactive run their Awake. The end state is the main menu plus the chapter list.
        options.SetActive(true);
        chapters.SetActive(true);
        vrOptions.SetActive(true);
        mainMenu.SetActive(true);

        // A VR launch always forces VR. Otherwise a saved VR mode is kept only when returning from
        // a level; on a fresh start it is replaced by TouchOnly, which is saved.
        if(Merge.MSDK.VRMode)
        {
            mode = CameraController.Mode.VR;
        }
        else if(mode == CameraController.Mode.VR && !returnedFromLevel)
        {
            mode = CameraController.Mode.TouchOnly;
            PlayerPrefs.SetInt("ControlMode", (int)CameraController.Mode.TouchOnly);
            PlayerPrefs.Save();
        }

        // On a machine whose name contains this substring, the saved furthest level changes before
        // ShowChapters reads it below, while the current level only takes effect on the next
        // Awake.
        if(Environment.MachineName.ToLower().Contains("vellario"))
        {
            PlayerPrefs.SetInt("CurrentLevel", 3);
            PlayerPrefs.SetInt("RecordScare", 0);
            PlayerPrefs.SetInt("FurthestLevel", 7);
            PlayerPrefs.Save();
        }

        // Recording is switched off and saved on every menu start, so a toggled choice lasts only
        // until the menu starts again.
        recordScare = false;
        PlayerPrefs.SetInt("RecordScare", 0);
        PlayerPrefs.Save();

        options.SetActive(false);
        chapters.SetActive(false);
		vrOptions.SetActive(false);
        mainMenu.SetActive(true);
        ShowChapters();

        offersButton.gameObject.SetActive(false);
	}

    public void ShowVROfferAd()
    {
        HideOffers();
        DALVEROFuseManager.ShowAd("FUSE_ZONE_VR_OFFER");
    }

    void ShowBonusOfferAd()
    {
        HideOffers();
        DALVEROFuseManager.ShowAd("FUSE_ZONE_RETENTION_1");
    }

    void ShowOffer1()
    {
        DALVEROFuseManager.ShowAd("FUSE_ZONE_STORE_1");
    }
    
    void ShowOffer2()
    {
        DALVEROFuseManager.ShowAd("FUSE_ZONE_STORE_2");
    }

    public void ShowSavedProgressVideo()
    {
        UIChair.HideContinueScreen();
        DALVEROFuseManager.ShowAd("FUSE_ZONE_RETENTION_2");
    }

    void GotoStore(int dummy)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.renrizo.goosebumps.paid");
    }

    /// <summary>
    /// Choosing VR only opens the VR options panel, and the mode is stored when AcceptVROptions
    /// runs. Other modes are saved at once and reported to analytics.
    /// </summary>
    public void SetControlMode(int i)
    {
        if(i == (int)CameraController.Mode.VR)
		{
			ShowVROptions();
		}
		else
		{
        	mode = (CameraController.Mode) i;
        	PlayerPrefs.SetInt("ControlMode", (int)mode);
            PlayerPrefs.Save();
			HideOptions();

            SetControlModeAnalytics();
		}
    }

    private void SetControlModeAnalytics()
    {
        switch(mode)
        {
            case CameraController.Mode.GyroFullScreen:
                Analytics.CustomEvent("Look Mode Selected", null);
                break;
            case CameraController.Mode.VR:
                Analytics.CustomEvent("VR Mode Selected", null);
                break;
            case CameraController.Mode.TouchOnly:
                Analytics.CustomEvent("Touch Mode Selected", null);
                break;
        }
    }

    int GetControlMode()
    {
        return (int)mode;
    }

    public void SetReverseTouch(bool b)
    {
        reverseControls = b;
        PlayerPrefs.SetInt("ReverseControls", b ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows only the tab at this index; an index outside the array hides every tab.
    /// </summary>
    public void ButtonOffer(int tab)
    {
        for(int i = 0; i < offerTabs.Length; i++)
        {
            bool active = i == tab;
            offerTabs[i].SetActive(active);
        }
    }

    /// <summary>
    /// chapterButtons must hold at least totalNights + 1 entries. With totalNights 2 and
    /// FurthestLevel 1, buttons 0 and 1 show and button 2 hides.
    /// </summary>
    public void ShowChapters()
    {
        chapters.SetActive(true);

        int furthest = PlayerPrefs.GetInt("FurthestLevel", 0);
        for(int i = 0; i <= totalNights; i++)
        {
			if(chapterButtons[i] == null)
			{
				continue;
			}

            if(i <= furthest)
                chapterButtons[i].gameObject.SetActive(true);
            else
                chapterButtons[i].gameObject.SetActive(false);
        }

    }

    public void HideChapters()
    {
        chapters.SetActive(false);

        int furthest = PlayerPrefs.GetInt("FurthestLevel");
        // After ShowChapters only buttons up to FurthestLevel can be visible, so the loop stops
        // there as well as at totalNights.
        for(int i = 0; i <= furthest && i <= totalNights; i++)
        {
			if(chapterButtons[i] == null)
			{
				continue;
			}

            chapterButtons[i].gameObject.SetActive(false);
        }
    }

    public void ShowOptions()
    {
        options.SetActive(true);
        mainMenu.SetActive(false);

        // VR is disabled outside the editor when the width divided by Util.dpi exceeds 5. The
        // current mode's button is then disabled too, which relies on mode values 0 to 2 matching
        // the button order.
        bool isLargeScreen = Screen.width / Util.dpi > 5.0f;

        for(int i = 0; i < 3; i++)
        {
            if(i == (int)CameraController.Mode.VR && isLargeScreen && !Application.isEditor)
            {
                optionsButtons[i].interactable = false;
            }
            else
            {
                optionsButtons[i].interactable = true;
            }
        }

        optionsButtons[GetControlMode()].interactable = false;
        HideChapters();
    }

    public void HideOptions()
    {
        options.SetActive(false);
        mainMenu.SetActive(true);

        ShowChapters();
    }

    void ShowPrivacyPolicy()
    {
        options.SetActive(false);
        mainMenu.SetActive(true);
        ShowChapters();

        Application.OpenURL("http://www.belvovia.com/privacy-policy/");
    }

    public void ShowOffers(int dummy)
    {
        offers.SetActive(true);
        mainMenu.SetActive(false);
        HideChapters();
    }

    public void HideOffers()
    {
        offers.SetActive(false);
        mainMenu.SetActive(true);
        ShowChapters();
    }

    public void ShowVROptions()
    {
        mainMenu.SetActive(false);
        options.SetActive(false);
        vrOptions.SetActive(true);
        HideChapters();
    }

    public void HideVROptions()
    {
        mainMenu.SetActive(true);
        ShowChapters();
        vrOptions.SetActive(false);
    }

    public void AcceptVROptions()
    {
		mode = CameraController.Mode.VR;
		PlayerPrefs.SetInt("ControlMode", (int)CameraController.Mode.VR);
        PlayerPrefs.Save();

        mainMenu.SetActive(true);
        ShowChapters();
        vrOptions.SetActive(false);
    }

    public void SetNight(int n)
    {
        // Only logs, so the new value is stored either way.
        if(n > totalNights)
        {
            Debug.LogError("can't be set to this night");
        }
        night = n;

        PlayerPrefs.SetInt("CurrentLevel", night);
        PlayerPrefs.Save();

        StartLevel(1);
    }

	/// <summary>
	/// In the editor the count includes the test scenes, which LoadLevelWithScreen reaches with
	/// night values above totalNights.
	/// </summary>
	public int NumNightsLevels()
	{
		if(Application.isEditor && testScenes != null)
		{
			return testScenes.Length + totalNights;
		}
		else
		{
			return totalNights;
		}
	}

    public void ToggleShareYourScare()
    {
        recordScare = !recordScare;
        PlayerPrefs.SetInt("RecordScare", recordScare ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The parameter is ignored; it lets a MenuButton, whose SendMessage always passes an int, call
    /// this. The coroutine runs to its first yield at once, so loading is already true when this
    /// returns.
    /// </summary>
    public void StartLevel(int dummy)
    {
        StartCoroutine(LoadLevelWithScreen());

        canShowDirectDeal = false;
    }

    private IEnumerator LoadLevelWithScreen()
    {
        loading = true;
        loadingScreenRef = PoolObject.Spawn(loadingScreen, Vector3.zero, default(Quaternion), null);

        yield return 0;

		// Low-memory devices and all Android devices wait half a second behind the loading screen
		// and then load synchronously; others load asynchronously and wait for it to finish.
		if(SystemInfo.systemMemorySize <= 550 || Application.platform == RuntimePlatform.Android)
		{
			yield return new WaitForSeconds(0.5f);

			if(night <= totalNights)
			{
				Application.LoadLevel(levelName);
			}
			else
			{
				// With totalNights 2, night 3 loads testScenes[0] and night 4 loads testScenes[1].
				Application.LoadLevel(testScenes[night-totalNights-1].Name);
			}
		}
		else
		{
			if(night <= totalNights)
			{
				yield return Application.LoadLevelAsync(levelName);
			}
			else
			{
				yield return Application.LoadLevelAsync(testScenes[night-totalNights-1].Name);
			}
		}

        loadingScreenRef.Despawn();

        loading = false;
    }

    private static bool systemInitialized;

	private static bool useQuarterTextures;
	private static bool canShowDirectDeal;
	private static bool hasShownSessionStartedOffer;

    private bool returnedFromLevel;
    internal bool loading;
}
