using UnityEngine;
using UnityEngine.Events;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;

/// <summary>
/// The player's in-world UI around the chair: subtitle, one-button dialog, pause menu, win and
/// continue screens. Everything goes through the static methods, which work on the one UIChair in
/// the scene and do nothing when there is none.
/// </summary>
public class UIChair : MonoBehaviour {
    public GameObject subtitlePanel;
    public UIText subtitleText;

    public ChairDialog dialog1B;
    // Buttons: resume, retry, and a third one holding a BackToMain.
    public ChairDialog pauseMenu;
    public ChairDialog winScreen;
    public GameObject continueScreen;
    // Shown beside the pause menu: tonight's floors and the pages (and blue gnome) still to find.
    public ChairDialog pageMap;

    private static UIChair _instance;
    private static UIChair instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<UIChair>();
            }
            return _instance;
        }
    }

    private LocalizedStringEntry lastSubtitle;
    // Above 0 while a subtitle waits for its delay.
    private float subtitleDelay;

    private ManagedEntryRef winTitle;
    private ManagedEntryRef[] winTexts;
    private int winPage;
    private UnityAction winComplete;
    private float winHideTimer = -1;

    void Update() {
        if (subtitleDelay > 0) {
            subtitleDelay -= Time.deltaTime;
            if (subtitleDelay <= 0) {
                SetSubtitle(lastSubtitle);
            }
        }

        if (winHideTimer >= 0) {
            winHideTimer -= Time.deltaTime;
            if (winHideTimer < 0) {
                SetActive(winScreen, false);
            }
        }
    }

    static void SetActive(Component c, bool b) {
        c.gameObject.SetActive(b);
    }

    void SetSubtitle(LocalizedStringEntry entry) {
        subtitleText.SetLocalizedText(entry);
        subtitlePanel.SetActive(true);
    }

    /// <summary>
    /// Shows entry after delay seconds; without an entry the last subtitle shows again.
    /// </summary>
    public static void ShowSubtitle(LocalizedStringEntry entry = null, float delay = 0) {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        if (entry == null) {
            entry = chair.lastSubtitle;
        }
        if (entry == null) {
            return;
        }

        chair.lastSubtitle = entry;
        chair.subtitleDelay = delay;
        if (delay <= 0) {
            chair.SetSubtitle(entry);
        }
    }

    public static void HideSubtitle() {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        chair.subtitleDelay = 0;
        chair.subtitlePanel.SetActive(false);
    }

    /// <summary>
    /// A subtitle waiting for its delay counts as on.
    /// </summary>
    public static bool IsSubtitleOn() {
        UIChair chair = instance;
        if (chair == null) {
            return false;
        }
        return chair.subtitleDelay > 0 || chair.subtitlePanel.activeSelf;
    }

    public static void DoDialog1B(LocalizedStringEntry title, LocalizedStringEntry body, UnityAction buttonAction, LocalizedStringEntry buttonLabel) {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        SetActive(chair.dialog1B, true);
        chair.dialog1B.SetTitle(title);
        chair.dialog1B.SetBody(body);
        chair.dialog1B.SetButtonAction(buttonAction, 0);
        chair.dialog1B.SetButtonLabel(buttonLabel, 0);
    }

    public static void HideDialog1B() {
        UIChair chair = instance;
        if (chair != null) {
            SetActive(chair.dialog1B, false);
        }
    }

    /// <summary>
    /// The button labels stay as the scene set them; only the text and the actions change.
    /// </summary>
    public static void OpenPauseMenu(UnityAction resume, UnityAction retry, LocalizedStringEntry text) {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        SetActive(chair.pauseMenu, true);
        chair.pauseMenu.SetBody(text);
        chair.pauseMenu.SetButtonAction(resume, 0);
        chair.pauseMenu.SetButtonAction(retry, 1);

        chair.pauseMenu.SetButtonAction(chair.pauseMenu.GetComponentInChildren<BackToMain>().ButtonClicked, 2);

        SetActive(chair.pageMap, true);
        chair.pageMap.UpdateMapMarkers();
    }

    /// <summary>
    /// Pages through texts under title with the dialog's button; the button on the last page calls
    /// complete.
    /// </summary>
    public static void DoWinScreen(ManagedEntryRef title, ManagedEntryRef[] texts, UnityAction complete) {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        chair.winTitle = title;
        chair.winTexts = texts;
        chair.winComplete = complete;
        chair.winPage = 0;
        chair.winHideTimer = -1;
        SetActive(chair.winScreen, true);
        chair.ShowWinPage();
    }

    void ShowWinPage() {
        winScreen.SetTitle(winTitle.As<LocalizedStringEntry>());
        winScreen.SetBody(winTexts[winPage].As<LocalizedStringEntry>());
        winScreen.SetButtonAction(NextWinPage, 0);
    }

    void NextWinPage() {
        winPage++;
        if (winPage < winTexts.Length) {
            ShowWinPage();
            return;
        }
        winScreen.SetButtonAction(null, 0);
        if (winComplete != null) {
            winComplete();
        }
    }

    /// <summary>
    /// Hides the win screen after time seconds (at once for 0).
    /// </summary>
    public static void HideWinScreen(float time) {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        if (time > 0) {
            chair.winHideTimer = time;
        }
        else {
            chair.winHideTimer = -1;
            SetActive(chair.winScreen, false);
        }
    }

    public static void DoContinueScreen() {
        UIChair chair = instance;
        if (chair != null) {
            chair.continueScreen.SetActive(true);
        }
    }

    public static void HideContinueScreen() {
        UIChair chair = instance;
        if (chair != null) {
            chair.continueScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Closes every dialog and screen. The subtitle is left alone: leaving the pause menu shows it
    /// again just before calling this.
    /// </summary>
    public static void HideAll() {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        SetActive(chair.dialog1B, false);
        SetActive(chair.pauseMenu, false);
        SetActive(chair.pageMap, false);
        HideWinScreen(0);
        HideContinueScreen();
    }

    /// <summary>
    /// Turns the chair UI to face where the head looks.
    /// </summary>
    public static void SetRotation() {
        UIChair chair = instance;
        if (chair == null) {
            return;
        }
        float yaw = CameraController.instance.activeCamera.rotation.eulerAngles.y;
        chair.transform.rotation = Quaternion.Euler(0, yaw, 0);
    }
}
