/*
 * Runs one chapter, or "night", of the game as a frame-driven state machine on a single scene
 * object reached through the lazy static instance. Each Update first lets UpdateRules pick at most
 * one transition. It decides from one-frame request flags set by the public methods, and from
 * timers and game queries. Update then calls StateExit for the old state and StateEnter for the
 * new one, or StateUpdate when nothing changed. StartOver and
 * RestartAfterJumpScareWithPagesAndWhatNot rebuild the level after a fresh start or a death, and
 * AdvanceNight moves to the next chapter through PlayerPrefs. Subtitles, pause, jump scares,
 * rewarded-ad continues and optional front-camera capture of scares hang off the state hooks.
 * Outside code drives the machine only through flags and public methods, since state is private
 * and the hooks run only inside Update.
 */
using DarkTonic.MasterAudio;
using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Expects Night components as children, a UI prefab whose canvas holds an "Options Button", and
/// the MagicBook and Typewriter singletons to exist by Awake.
/// </summary>
public class Progression : MonoBehaviour
{
    /// <summary>
    /// Transitions are chosen only in UpdateRules; only states with a case in StateEnter,
    /// StateUpdate or StateExit run code of their own.
    /// </summary>
    public enum State
    {
        NONE,           //entry point for update state machine, should not be returned after first frame of Progression.Update()
        INTRODUCTION,
        FIRST_ROOM,
        PLAY,
        PAUSE,
        MONSTER_POUNCE,
        JUMP_SCARE,
        SHARE_SCARE,    // currently not used
        RESTART,
        /// <summary>
        /// A CUE_ state lasts one frame: the next UpdateRules call swaps it for RESTART or
        /// RESTART_WITH_SAVED_PROGRESS, so the JUMP_SCARE rules and the ad callbacks, which set
        /// state outside Update, reach a restart the same way.
        /// </summary>
        CUE_RESTART,
        /// <summary>
        /// Entered after a death when a continue ad may be offered; left through the FuseSDK
        /// handlers, a reset request or the back button.
        /// </summary>
        WAIT_FOR_AD_OFFER,
        CUE_RESTART_WITH_SAVED_PROGRESS,
        RESTART_WITH_SAVED_PROGRESS, // restart, but don't zero out the progress made (Read a page, pick up a flashlight, etc)
        START,        // the player entered a new chapter, or replayed a chapter from the chapter picker
        CAPTURING,
        VICTORY,
    }

    /// <summary>
    /// Null until the instance getter first runs FindObjectOfType.
    /// </summary>
    static Progression _instance;

    /// <summary>
    /// A victory in night == totalNights ends the run, and AdvanceNight leaves the level once night
    /// goes past this value.
    /// </summary>
    public int totalNights = 5;
    /// <summary>
    /// Night 0 is handled as the tutorial by several rules: it has no introduction, and a jump
    /// scare returns straight to PLAY.
    /// </summary>
    public int night;
    public bool verbose;

    public AssetManagerRef shareScreenPrefab;
    public AssetManagerRef staticPrefab;
    public AssetManagerRef watchScreenPrefab;
    public AssetManagerRef uiPrefab;

    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef dialogButtonLabelRef;

    /// <summary>
    /// Handles to spawned pooled objects; uiRef holds the main UI spawned in Awake.
    /// </summary>
    private PoolRef optionsScreenRef;
    internal PoolRef shareScreenRef;
    private PoolRef staticScreenRef;
    private PoolRef dialogScreenRef;
    internal PoolRef uiRef;

    /// <summary>
    /// LookyLoos of a spawned share screen, added as active nodes in ShareScareStateEnter and
    /// removed again when INTRODUCTION, PAUSE or SHARE_SCARE exits.
    /// </summary>
    private LookyLoo[] buttonLoos;

    /// <summary>
    /// The Night child whose number matches night, set by StartOver and read by most rules.
    /// </summary>
    Night activeNight;
    Night[] nights;
    MagicBook book;
    Typewriter typewriter;
    /// <summary>
    /// Remembers whether a subtitle was showing when PAUSE was entered, so PauseStateExit can show
    /// it again.
    /// </summary>
    bool wasSubTitleActive;
    /// <summary>
    /// danger and lastFrameDanger give the edge detection in PlayStateUpdate: recording starts on
    /// the frame danger appears and is discarded if danger ends.
    /// </summary>
    bool danger;
    internal bool victoryAnimationComplete;
    bool lastFrameDanger;
    float timeAlive;
    /// <summary>
    /// Deaths in the current chapter, sent with the completion analytics and zeroed on reset and in
    /// AdvanceNight.
    /// </summary>
    int nightDeaths;
    /// <summary>
    /// state is the target chosen by UpdateRules, and lastFrameState is the state Update last acted
    /// on, which change detection and StateExit use. lastState is the state before the latest
    /// change, and PAUSE returns to it.
    /// </summary>
    State state;
    State lastFrameState;
    State lastState;
    /// <summary>
    /// Seconds since the current state was entered, summed from Time.deltaTime so it keeps running
    /// while paused; StateEnter zeroes it.
    /// </summary>
    internal float stateTimer;
    bool stateBool;
    /// <summary>
    /// One-frame requests set by the public methods. ClearFramewiseInputs drops them at the end of
    /// every UpdateRules call, so a request no rule accepts this frame is lost; iRestart and
    /// iSoundDone are not cleared there.
    /// </summary>
    bool iReset, iRestart, iPause, iUnPause, iVictory, iJumpScare, iSoundDone, iUploadDone, iWinScreenComplete;
    internal bool bookComplete;
    bool hasBook = false;
    /// <summary>
    /// Supplied by JumpScare; its arrival moves MONSTER_POUNCE to JUMP_SCARE, and its length times
    /// the scare.
    /// </summary>
    JumpScareCam scareCam;
    /// <summary>
    /// Seconds left on the shown subtitle, counted down in game time by UpdateSubtitle; 0 means no
    /// timed subtitle is running.
    /// </summary>
    float subtitleTime;
    /// <summary>
    /// NightAction marked complete when its subtitle runs out or is replaced.
    /// </summary>
    NightAction subtitleAction;
    float recordingTime;
    /// <summary>
    /// Collectibles added at run time through AddLooseCollectible; both restart paths despawn or
    /// hide them and empty the list.
    /// </summary>
    List<Collectible> looseCollectibles = new List<Collectible>();
    Texture2D videoThumbnailTexture;
    Button optionButton;
    /// <summary>
    /// True while FreeUnused is unloading assets; the introduction ignores taps until it clears.
    /// </summary>
    bool freeing;
    bool testStatic;
    public bool showPicInPic;
    public float maxRecordingTime = 10f;
    public bool recordDanger;
    /// <summary>
    /// When true, a scare is captured as a photo taken during the jump scare instead of as video:
    /// StartRecording returns early and JumpScareStateEnter takes the photo.
    /// </summary>
    public bool isRecordDangerWithPhoto;
    private bool shouldRecordAudio = true;

    /// <summary>
    /// Set by JumpScare and passed to the share dialog; both restart paths clear it.
    /// </summary>
    private Monster.Type killedByMonsterType = Monster.Type.None;

    private UnityEngine.UI.RawImage videoImage;

    /// <summary>
    /// Returns null when no Progression exists in the scene.
    /// </summary>
    public static Progression instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<Progression>();
            return _instance;
        }
    }




    /// <summary>
    /// Runs before Start, so night, the UI canvas and the options button are ready before the first
    /// StartOver.
    /// </summary>
    void Awake()
    {
        if (LevelLogic.instance)
        {
            // Uses the chapter stored in the CurrentLevel preference, which reads as 0 when the
            // key is absent.
            night = PlayerPrefs.GetInt("CurrentLevel");
        }


        book = MagicBook.instance;
        typewriter = Typewriter.instance;

        uiRef = uiPrefab.Spawn();

        // The first RawImage under the spawned UI serves as the pic-in-pic video view and stays
        // hidden until needed.
        videoImage = uiRef.transform.GetComponentInChildren<RawImage>();
        videoImage.gameObject.SetActive(false);

        optionButton = uiRef.transform.Find("Canvas/Options Button").GetComponent<Button>();
        // The button sets both pause flags, and UpdateRules decides which one applies in the
        // current state.
        optionButton.onClick.AddListener(PauseToggle);
    }

    void Start()
    {
        // gather the nights, figure out which one is active
        nights = GetComponentsInChildren<Night>();
        // Every Night starts inactive; StartOver later turns on the one matching night.
        foreach (Night n in nights)
        {
            n.gameObject.SetActive(false);
        }


        // NONE makes the first UpdateRules call choose START, whose enter hook runs StartOver.
        state = lastFrameState = lastState = State.NONE;

        recordDanger = PlayerPrefs.GetInt("RecordScare", 0) == 1;
        recordDanger = false;
        isRecordDangerWithPhoto = recordDanger;

        if (recordDanger)
        {
            InitDeviceCamera();
        }
        else
        {
            showPicInPic = false;
        }

        // On Android the hardware back button is routed to DoBackButtonLogic.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidBackButton.instance.ClearAll();
            AndroidBackButton.instance.OnButtonDown += DoBackButtonLogic;
        }

        // Ad results arrive as events and change the state only while it is WAIT_FOR_AD_OFFER.
        FuseSDK.AdFailedToDisplay += FuseSDK_AdFailedToDisplay;
        FuseSDK.RewardedAdCompletedWithObject += FuseSDK_RewardedAdCompletedWithObject;
    }


    void Update()
    {
        // blank the screen until everything is done loading
        if (LevelLogic.instance && LevelLogic.instance.loading)
        {
            // Returning here also freezes the state machine, timeAlive and all timers while
            // loading.
            return;
        }

        UpdateDeviceCamera();
        timeAlive += GetDeltaTime();
        // Rules run before the change check, so a transition chosen this frame gets its exit and
        // enter hooks in the same frame.
        UpdateRules();

        // because update order isnt guaranteed, cache stuff that can change between sub systems here
        if (state != lastFrameState)
        {
            // lastFrameState still holds the old state here: StateExit switches on it, and
            // lastState keeps it for the return from PAUSE.
            lastState = lastFrameState;
            StateExit();
            StateEnter();
        }
        else
        {
            // StateUpdate runs only on frames without a transition, so a new state's per-frame
            // work starts one frame after its enter hook.
            StateUpdate();
        }

        lastFrameState = state;
    }

    void UpdateDeviceCamera()
    {
        // When pic-in-pic is showing and the webcam reports a rotation of 0, the video image is
        // turned 180 degrees about the screen axis each frame.
        if (recordDanger && showPicInPic  &&  DeviceCamera.instance.IsCameraStarted  &&  DeviceCamera.instance.WebCamTexture.videoRotationAngle == 0.0f)
        {
            videoImage.transform.rotation = Quaternion.AngleAxis(180.0f, Vector3.forward);
        }
    }


    /// <summary>
    /// Checks rules in order and applies only the first match, so there is at most one transition
    /// per frame and earlier rules win; for example, a reset request overrides everything below it.
    /// </summary>
    void UpdateRules()
    {
        // If state is already START, as on the frame after VictoryStateExit calls AdvanceNight, no
        // transition happens and only deaths and inputs are cleared.
        if (state == State.NONE || iReset)
        {
            nightDeaths = 0;
            state = State.START;
            ClearFramewiseInputs();
            return;
        }

        if (state == State.CUE_RESTART)
        {
            state = State.RESTART;
            ClearFramewiseInputs();
            return;
        }

        if (state == State.CUE_RESTART_WITH_SAVED_PROGRESS)
        {
            state = State.RESTART_WITH_SAVED_PROGRESS;
            ClearFramewiseInputs();
            return;
        }


        // A chapter with intro text counts each start in PlayerPrefs and Analytics and then shows
        // its introduction. For example, the first start of night 2 sends Night_2_StartedCount = 1
        // and stores 2.
        if (state == State.START && night > 0 && activeNight.introTextRef.IsValid)
        {
            string nightString = "Night_" + night + "_StartedCount";
            int nightCount = PlayerPrefs.GetInt(nightString, 1);
            Analytics.CustomEvent("NightsStarted", new Dictionary<string, object>
            {
                { nightString, nightCount }
            }
        );
            PlayerPrefs.SetInt(nightString, nightCount + 1);

            state = State.INTRODUCTION;
            ClearFramewiseInputs();
            return;
        }

        // Without intro text the chapter goes straight to PLAY and skips FIRST_ROOM.
        if (state == State.START && night > 0 && !activeNight.introTextRef.IsValid)
        {
            state = State.PLAY;
            ClearFramewiseInputs();
            return;
        }

        // Both restart states last one frame: their enter hooks rebuild the level, and play
        // resumes on the next frame.
        if (state == State.RESTART || state == State.RESTART_WITH_SAVED_PROGRESS)
        {
            state = State.PLAY;
            ClearFramewiseInputs();
            return;
        }

        // Only night 0 gets this far, since START with night > 0 and RESTART are taken above; the
        // tutorial has no introduction.
        if (state == State.START || state == State.RESTART)
        {
            if (night == 0)
            {
                state = State.PLAY;
                ClearFramewiseInputs();
                return;
            }
        }

        // The intro is dismissed by a primary mouse button release once asset unloading has
        // finished, or by Resume from the dialog button.
        if (state == State.INTRODUCTION && Input.GetMouseButtonUp(0) && !freeing)
        {
            state = State.FIRST_ROOM;
            ClearFramewiseInputs();
            return;
        }

        if (state == State.INTRODUCTION && iUnPause)
        {
            state = State.FIRST_ROOM;
            ClearFramewiseInputs();
            return;
        }


        // FIRST_ROOM becomes PLAY once the player's node lies in a room other than the night's
        // starting room.
        if (state == State.FIRST_ROOM && PlayerNodeController.instance.currentNode.room != activeNight.startingRoom)
        {
            state = State.PLAY;
            ClearFramewiseInputs();
            return;
        }

        // Pausing is refused in night 5, where StartOver also hides the options button.
        if (state == State.FIRST_ROOM && iPause && night != 5)
        {
            state = State.PAUSE;
            ClearFramewiseInputs();
            return;
        }

        if (state == State.PLAY && iPause && night != 5)
        {
            state = State.PAUSE;
            ClearFramewiseInputs();
            return;
        }

        // Returns to the state recorded before PAUSE, normally FIRST_ROOM or PLAY; returning to
        // PLAY runs PlayStateEnter, which unlocks LookyLoos.
        if (state == State.PAUSE && iUnPause)
        {
            state = lastState;
            ClearFramewiseInputs();
            return;
        }

        // Win() jumps straight to VICTORY, while a win detected by the night passes through
        // CAPTURING so the book's capture sequence can play first.
        if ((state == State.PLAY || state == State.FIRST_ROOM) && iVictory)
        {
            state = State.VICTORY;
            ClearFramewiseInputs();
            return;
        }

        if ((state == State.PLAY || state == State.FIRST_ROOM) && activeNight.DetermineWin())
        {
            state = State.CAPTURING;
            ClearFramewiseInputs();
            return;
        }

        if (state == State.CAPTURING && victoryAnimationComplete)
        {
            state = State.VICTORY;
            ClearFramewiseInputs();
            return;
        }

        // VICTORY ends after 100 seconds or once the win screen completes; VictoryStateEnter and
        // WinScreenComplete set stateTimer close to 100 to shorten this. From the last chapter the
        // state goes to NONE, and the VICTORY exit hook's AdvanceNight call then loads the main
        // menu.
        if (state == State.VICTORY && (iWinScreenComplete || stateTimer > 100.0f) && night == totalNights)
        {
            state = State.NONE;
            ClearFramewiseInputs();
            return;
        }

        // VictoryStateExit advances night in this same frame, before START's StartOver runs.
        if (state == State.VICTORY && (iWinScreenComplete || stateTimer > 100.0f))
        {
            state = State.START;
            ClearFramewiseInputs();
            return;
        }

        // The jump-scare branches form one else-if chain, so the branches without a return still
        // reach the ClearFramewiseInputs at the end.
        if (state == State.PLAY && iJumpScare)
        {
            state = State.MONSTER_POUNCE;
        }
        else if (state == State.FIRST_ROOM && iJumpScare)
        {
            state = State.MONSTER_POUNCE;
        }
        else if (state == State.MONSTER_POUNCE && scareCam != null)
        {
            state = State.JUMP_SCARE;
        }
        else if (state == State.JUMP_SCARE && night == 0 && stateTimer > scareCam.length)
        {
            state = State.PLAY;
            Typewriter.instance.iJumpScareRecover = true;
            ClearFramewiseInputs();
            return;
        }
        else if (state == State.JUMP_SCARE && stateTimer > scareCam.length && CameraController.instance.mode == CameraController.Mode.VR)
        {
            state = State.CUE_RESTART_WITH_SAVED_PROGRESS;
        }
        else if (state == State.JUMP_SCARE && stateTimer > scareCam.length && !recordDanger)
        {
            if (DALVEROFuseManager.CanPlayAds() && CollectionManager.instance.GetNumCollected("page") > 0)
            {
                // The outcome of the continue screen comes back through the FuseSDK handlers or a
                // reset request.
                state = State.WAIT_FOR_AD_OFFER;
                UIChair.DoContinueScreen();
                UIChair.SetRotation();
            }
            else
            {
                state = State.CUE_RESTART_WITH_SAVED_PROGRESS;
            }

            ClearFramewiseInputs();
            return;
        }
        else if (state == State.JUMP_SCARE && stateTimer > scareCam.length)
        {
            state = State.CUE_RESTART_WITH_SAVED_PROGRESS;
            ClearFramewiseInputs();
            return;
        }
        else if (state == State.SHARE_SCARE && iRestart)
        {
            state = State.CUE_RESTART_WITH_SAVED_PROGRESS;
            ClearFramewiseInputs();
            return;
        }

        ClearFramewiseInputs();
    }


    void FuseSDK_AdFailedToDisplay()
    {
        // A failed ad leads to a full restart through CUE_RESTART, and StartOver resets the
        // collection.
        if (state == State.WAIT_FOR_AD_OFFER)
        {
            state = State.CUE_RESTART;
        }
    }


    void FuseSDK_RewardedAdCompletedWithObject (FuseMisc.RewardedInfo obj)
    {
        // A finished rewarded ad restarts at the safe node with collected pages kept.
        if (state == State.WAIT_FOR_AD_OFFER)
        {
            state = State.CUE_RESTART_WITH_SAVED_PROGRESS;
        }
    }


    void StateEnter()
    {
        // Every entry zeroes stateTimer and stateBool; states without a case, such as FIRST_ROOM,
        // the CUE_ states and WAIT_FOR_AD_OFFER, get only that reset.
        stateTimer = 0;
        stateBool = false;

        switch (state)
        {

            case State.START:
                StartOver();
                break;

            case State.RESTART:
                StartOver();
                break;

            case State.RESTART_WITH_SAVED_PROGRESS:
                RestartAfterJumpScareWithPagesAndWhatNot();
                break;

            case State.INTRODUCTION:
                IntroductionStateEnter();
                break;

            case State.PLAY:
                PlayStateEnter();
                break;

            case State.PAUSE:
                PauseStateEnter();
                break;

            case State.VICTORY:
                VictoryStateEnter();
                break;

            case State.JUMP_SCARE:
                JumpScareStateEnter();
                break;

            case State.MONSTER_POUNCE:
                PounceStateEnter();
                break;

            case State.SHARE_SCARE:
                ShareScareStateEnter();
                break;

            case State.CAPTURING:
                CapturingEnter();
                break;

        }
    }


    void StateUpdate()
    {
        // Ticks stateTimer in real frame time for every state; only PLAY, FIRST_ROOM and VICTORY
        // have per-frame work.
        stateTimer += Time.deltaTime;

        switch (state)
        {

            case State.PLAY:
                PlayStateUpdate();
                break;

            case State.FIRST_ROOM:
                FirstRoomStateUpdate();
                break;

            case State.VICTORY:
                VictoryStateUpdate();
                break;

        }
    }


    void StateExit()
    {
        // Switches on the state being left; Update and LeaveLevel call it while lastFrameState
        // still holds that state.
        switch (lastFrameState)
        {

            case State.INTRODUCTION:
                IntroductionStateExit();
                break;

            case State.PLAY:
                PlayStateExit();
                break;

            case State.PAUSE:
                PauseStateExit();
                break;

            case State.JUMP_SCARE:
                JumpScareStateExit();
                break;

            case State.SHARE_SCARE:
                ShareScareStateExit();
                break;

            case State.RESTART:
                RestartExit();
                break;

            case State.VICTORY:
                VictoryStateExit();
                break;

            case State.RESTART_WITH_SAVED_PROGRESS:
                SpecialRestartExit();
                break;
        }
    }


    void ClearFramewiseInputs()
    {
        iReset = false;
        iPause = false;
        iUnPause = false;
        iVictory = false;
        iJumpScare = false;
        iWinScreenComplete = false;
        // victoryAnimationComplete is cleared with the inputs, so if the book sets it outside
        // CAPTURING it is dropped.
        victoryAnimationComplete = false;
    }

    // called at start of level load
    public void StartOver()
    {
        // Full chapter reset for START and RESTART. Unlike the saved-progress restart, it also
        // restarts the book, action nodes, monsters, collection and typewriter.
        HintManager.instance.ResetChapter();
        PlayerNodeController.instance.Restart();
        book.gameObject.SetActive(true);
        book.StartOver();
        bookComplete = false;

        scareCam = null;
        UIChair.HideSubtitle();
        optionButton.gameObject.SetActive(night != 5);

        bool found = false;
        // Activates the Night whose number equals night and hides the rest. If two match, the
        // later one becomes activeNight; if none match, an error is logged and activeNight keeps
        // its previous value.
        for (int i = 0; i < nights.Length; i++)
        {
            if (nights[i].night == night)
            {
                nights[i].gameObject.SetActive(true);
                activeNight = nights[i];
                nights[i].Restart();
                found = true;
            }
            else
            {
                nights[i].gameObject.SetActive(false);
            }
        }
        if (!found)
        {
            Debug.LogError("no night for " + night);
        }

        // The book is shown only when the night does not start without it; PlayStateUpdate shows
        // it later once a book is collected.
        hasBook = !activeNight.startWithoutBook;
        book.gameObject.SetActive(hasBook);

        ActionNodeController.instance.Restart();
        ResetAllMonsters();

        timeAlive = 0;
        killedByMonsterType = Monster.Type.None;
        Monster.someMonsterPouncing = false;

        FindObjectOfType<Player>().Release();
        CollectionManager.instance.Reset();
        FindObjectOfType<House>().StartOver();
        typewriter.Restart();

        // Pooled collectibles go back to their pool and the others are reset and hidden; destroyed
        // entries fail the Unity null check and are skipped.
        for (int i = 0; i < looseCollectibles.Count; i++)
        {
            if (looseCollectibles[i])
            {
                PoolObject p = looseCollectibles[i].GetComponent<PoolObject>();
                if (p != null)
                {
                    p.Despawn();
                }
                else
                {
                    looseCollectibles[i].Reset(false);
                    looseCollectibles[i].gameObject.SetActive(false);
                }
            }
        }

        looseCollectibles.Clear();

        if (recordDanger && ( ! isRecordDangerWithPhoto ))
        {
            // Prefill a missing snapshot from device camera with a fallback texture
            DeviceCamera.instance.FillSnapshotBuffer(Color.gray);
        }

        // Only RESTART shows the restart subtitle and plays the restart VO; with no VO, iSoundDone
        // is set at once.
        if (state == State.RESTART)
        {
            if (activeNight.restartLoc.IsValid)
            {
                UIChair.ShowSubtitle(activeNight.restartLoc.As<LocalizedStringEntry>());
            }
            if (!string.IsNullOrEmpty(activeNight.restartVO))
            {
                StartCoroutine(PlayVOAndTriggerWhenDone(activeNight.restartVO));
            }
            else
            {
                iSoundDone = true;
            }
        }
        else
        {
            subtitleTime = 0;
            UIChair.HideSubtitle();
        }

        lastFrameDanger = false;
        CameraController.instance.KillBloom();
        HouseAudio.instance.KillVO();

        // Because CollectionManager was just reset, night 1 always starts holding one tutorial
        // page.
        if (night == 1 && CollectionManager.instance.GetNumCollected("page") == 0)
        {
            CollectionManager.instance.CollectOne("page", "fakeTutorialPage");
        }

    }


    // just a more generic version of startOver
    void RestartAfterJumpScareWithPagesAndWhatNot()
    {
        // Keeps the collection, book, action nodes and typewriter as they are, resetting only
        // hints, the player, loose collectibles, scare state and house. The player respawns at the
        // current room's safeNode, or else at the current node; with no current node or room,
        // RestartPlayer gets null.
        HintManager.instance.ResetChapterSaveProgress();
        // figure out where we need to restart
        PlayerNode pn = null;
        if (PlayerNodeController.instance.currentNode != null && PlayerNodeController.instance.currentNode.room != null)
        {
            Room r = PlayerNodeController.instance.currentNode.room;
            if (r != null)
            {
                if (r.safeNode != null)
                {
                    pn = r.safeNode;
                }
                else
                {
                    pn = PlayerNodeController.instance.currentNode;
                }
            }
        }

        // get rid of loose pages
        for (int i = 0; i < looseCollectibles.Count; i++)
        {
            if (looseCollectibles[i])
            {
                PoolObject p = looseCollectibles[i].GetComponent<PoolObject>();
                if (p != null)
                {
                    p.Despawn();
                }
                else
                {
                    // Unlike StartOver, non-pooled collectibles are hidden here without being
                    // reset.
                    looseCollectibles[i].gameObject.SetActive(false);
                }
            }
        }

        looseCollectibles.Clear();

        // recover from jumpscare
        PlayerNodeController.instance.Restart();
        activeNight.RestartPlayer(pn);

        scareCam = null;
        subtitleTime = 0;
        UIChair.HideSubtitle();
        killedByMonsterType = Monster.Type.None;
        Monster.someMonsterPouncing = false;

        FindObjectOfType<Player>().Release();
        FindObjectOfType<House>().StartOver();

        lastFrameDanger = false;
        CameraController.instance.KillBloom();
        HouseAudio.instance.KillVO();

    }


    IEnumerator PlayVOAndTriggerWhenDone(string s)
    {
        // iSoundDone is false while MasterAudio plays the sound and becomes true when it finishes.
        iSoundDone = false;
        yield return StartCoroutine(MasterAudio.PlaySoundAndWaitUntilFinished(s));
        iSoundDone = true;
    }


    void RestartExit()
    {
        UIChair.HideSubtitle();
    }


    void PlayStateUpdate()
    {

        // Night clocks advance in Time.deltaTime, while the subtitle countdown uses GetDeltaTime.
        activeNight.timeOfNight += Time.deltaTime;
        activeNight.lightningTimer += Time.deltaTime;

		danger = Monster.IsDangerMonsterActiveAndInPlayerRoom();

        // Recording follows the danger edges. It starts when danger appears and nothing is
        // recording, it is discarded when danger ends, and ResetRecording is called once it has
        // run longer than maxRecordingTime (10 s by default).
        if (recordDanger)
        {
            if (danger  &&  ( ! lastFrameDanger )  &&  ( ! DeviceCamera.instance.IsCameraRecording ))
            {
                StartRecording();
                lastFrameDanger = true;
                recordingTime = 0.0f;
            }

            if ((! danger)  &&  lastFrameDanger) // danger ends early, discard video
            {
                // The isEditor test lets the flags clear in the editor, where StartRecording
                // returns before recording.
                if (DeviceCamera.instance.IsCameraRecording  ||  Application.isEditor)
                {
                    StopRecording(true);
                    lastFrameDanger = false;
                    recordingTime = 0.0f;
                }
            }


            // End video recording after max time exceeded
            if (DeviceCamera.instance.IsCameraRecording)
            {
                recordingTime += Time.deltaTime;
                if (recordingTime > maxRecordingTime)
                {
                    DeviceCamera.instance.ResetRecording();
                    recordingTime = 0;
                }
            }
        }

        UpdateSubtitle();

        // Fires once until the next full restart: the book-complete VO plays in 3D at the active
        // camera, and its subtitle shows for 5 seconds.
        if (!bookComplete && IsAllPagesCollected())
        {
            bookComplete = true;
            HouseAudio.instance.Play3dSound(activeNight.bookCompleteVO, CameraController.instance.activeCamera);
            if (activeNight.bookCompleteLoc.IsValid)
            {
                SubtitleText(activeNight.bookCompleteLoc.As<LocalizedStringEntry>(), 5f);
            }
        }

        if (!hasBook && CollectionManager.instance.GetNumCollected("book") > 0)
        {
            hasBook = true;
            book.gameObject.SetActive(true);
        }

        activeNight.UpdateNightEvents();
    }

    /// <summary>
    /// Counts the subtitle or victory text down while PLAY or VICTORY updates.
    /// </summary>
    void UpdateSubtitle()
    {
        if (subtitleTime > 0)
        {
            // For example, SubtitleText(s, 5f) hides the text after 5 seconds of unpaused time and
            // then completes its NightAction; GetDeltaTime is 0 in paused states other than
            // VICTORY.
            subtitleTime -= GetDeltaTime();
            if (subtitleTime <= 0)
            {
                subtitleTime = 0;
                UIChair.HideSubtitle();

                if (subtitleAction != null)
                {
                    subtitleAction.complete = true;
                }
            }
        }
    }

    void SpecialRestartExit()
    {
        UIChair.HideSubtitle();
    }


    void FirstRoomStateUpdate()
    {
        // FIRST_ROOM runs the same per-frame work as PLAY; only the rules that leave it differ.
        PlayStateUpdate();
    }


    void IntroductionStateEnter()
    {
        // LockAllLookyLoos(true) holds the player in place while the intro dialog shows, until
        // IntroductionStateExit unlocks them. The dialog's button calls Resume, which the
        // INTRODUCTION rule turns into FIRST_ROOM.
        PlayerNodeController.instance.LockAllLookyLoos(true);

        if (night == 1 && CollectionManager.instance.GetNumCollected("page") == 0)
        {
            CollectionManager.instance.CollectOne("page", "fakeTutorialPage");
        }

        if (!string.IsNullOrEmpty(activeNight.introVO))
        {
            MasterAudio.PlaySound(activeNight.introVO);
        }

        if (activeNight.introTextRef.IsValid)
        {
            UIChair.DoDialog1B(activeNight.chapterTextRef.As<LocalizedStringEntry>(), activeNight.introTextRef.As<LocalizedStringEntry>(), Resume, dialogButtonLabelRef.As<LocalizedStringEntry>());
            UIChair.SetRotation();
        }

        // Asset unloading runs while the dialog is showing, and taps are ignored until it ends.
        StartCoroutine(FreeUnused());
    }


    public IEnumerator FreeUnused()
    {
        // freeing stays true for as long as Resources.UnloadUnusedAssets runs.
        freeing = true;
        yield return Resources.UnloadUnusedAssets();
        freeing = false;
    }


    void IntroductionStateExit()
    {
        PlayerNodeController.instance.LockAllLookyLoos(false);

        if (buttonLoos != null)
        {
            for (int i = 0; i < buttonLoos.Length; i++)
            {
                PlayerNodeController.instance.RemoveFromActiveNodes(buttonLoos[i]);
            }
        }

        dialogScreenRef.Despawn(false, true, true);

        UIChair.HideDialog1B();

        // Zeroing timeOfNight makes the night's clock count from the start of FIRST_ROOM.
        activeNight.timeOfNight = 0;
    }


    void PlayStateEnter()
    {
        PlayerNodeController.instance.LockAllLookyLoos(false);
    }

    void PlayStateExit()
    {
        // Going to PAUSE, PauseStateEnter hides the subtitle and remembers it.
        if (state != State.PAUSE)
        {
            UIChair.HideSubtitle();
        }
    }


    void PauseStateEnter()
    {
        // The pause menu's callbacks are Resume and RetryButton, so its buttons feed iUnPause or
        // iReset. Audio pauses here and resumes in PauseStateExit.
        UIChair.OpenPauseMenu(Resume, RetryButton, activeNight.introTextRef.As<LocalizedStringEntry>());
        UIChair.SetRotation();

        wasSubTitleActive = UIChair.IsSubtitleOn();
        if (wasSubTitleActive)
        {
            UIChair.HideSubtitle();
        }

        MasterAudio.PauseEverything();
    }


    void PauseStateExit()
    {
        if (buttonLoos != null)
        {
            for (int i = 0; i < buttonLoos.Length; i++)
            {
                PlayerNodeController.instance.RemoveFromActiveNodes(buttonLoos[i]);
            }
        }

        optionsScreenRef.Despawn(false, true, true);
        // Brings back the subtitle that PauseStateEnter hid, then resumes audio and hides all UI
        // panels.
        if (wasSubTitleActive)
        {
            UIChair.ShowSubtitle();
        }
        MasterAudio.UnpauseEverything();
        UIChair.HideAll();
    }


    void CapturingEnter()
    {
        // the book's capture sequence takes over from here and flags victoryAnimationComplete
        ResetAllMonsters();
        StopRecording(true);
        book.Drop();
    }


    void VictoryStateEnter()
    {
        UIChair.HideSubtitle();
        // With the default totalNights of 5, nights 0 to 3 show the win screen and nights 4 and 5
        // bloom out instead.
        if (night < totalNights - 1)
        {
            UIChair.DoWinScreen(activeNight.victoryTitle, activeNight.victoryTexts, WinScreenComplete);
        }
        else
        {
            // stateTimer starts at 98 and StateUpdate adds frame time, so the VICTORY rule
            // (stateTimer > 100) fires about 2 seconds later.
            CameraController.instance.BloomOut(0f, 2f, 5f);
            stateTimer = 98;    // hacky way to jump to the next update 
        }
    }


    void VictoryStateUpdate()
    {
        // Counts down text set through VictoryText and runs the night's victory events.
        UpdateSubtitle();
        activeNight.UpdateVictoryEvents();
    }


    void VictoryStateExit()
    {
        UIChair.HideSubtitle();
        // Advancing here, before the next state's enter hook, lets StartOver see the new night.
        AdvanceNight();

        if (optionsScreenRef.isValid)
        {
            optionsScreenRef.Despawn(false, true, true);
        }

        MasterAudio.StopEverything();

        // AdvanceNight has moved night on: the chapter won is night - 1.
        if (night - 1 < totalNights - 1)
        {
            UIChair.HideWinScreen(0f);
        }
    }


    void PounceStateEnter()
    {
        // Locks movement and starts front-camera video; StartRecording returns early unless video
        // capture is on.
        PlayerNodeController.instance.LockAllLookyLoos(true);
        StartRecording();
    }


    void JumpScareStateEnter()
    {
        // A missing camera is only logged, and JUMP_SCARE still times out through scareCam.length.
        if (scareCam == null)
        {
            Debug.LogError("no scare cam");
        }
        else
        {
            scareCam.gameObject.SetActive(true);
            scareCam.SetCamerasByMode();
        }

        // Sends a death event per night, plus a second event when the player died while hiding; it
        // also counts the death and resets every monster.
        Analytics.CustomEvent("PlayerDeaths_" + night, null);

        if (PlayerNodeController.instance.currentNode != null && PlayerNodeController.instance.currentNode.player != null)
        {
            if ( PlayerNodeController.instance.currentNode.player.IsHiding() )
            {
                Analytics.CustomEvent("PlayerDeathsWhileHiding_" + night, null);
            }
        }

        nightDeaths++;

        ResetAllMonsters();

        if (recordDanger  &&  isRecordDangerWithPhoto)
        {
            // In photo mode the snapshot is taken 0.5 seconds into the scare.
            StartCoroutine(TakePhotoAfterDelay(0.5f));
        }
    }


    void JumpScareStateExit()
    {
        if (scareCam != null)
        {
            scareCam.gameObject.SetActive(false);
        }

        // Stops without discarding, so a running recording is saved and a snapshot becomes the
        // share thumbnail.
        StopRecording();
    }


    void ShareScareStateEnter()
    {
        // Spawns the share screen at the active camera and fills it with the captured thumbnail
        // when one exists.
        shareScreenRef = shareScreenPrefab.Spawn(CameraController.instance.activeCamera.transform.position, CameraController.instance.activeCamera.transform.rotation);

        if (videoThumbnailTexture != null  &&  shareScreenRef.isValid)
        {
            ShareYourScareDialog dialog = shareScreenRef.GetPoolObject<ShareYourScareDialog>();
            dialog.SetShareTarget(isRecordDangerWithPhoto ? ShareYourScareDialog.ShareTarget.Photo : ShareYourScareDialog.ShareTarget.Video);
            dialog.SetCustomSnapshotTexture(videoThumbnailTexture, isRecordDangerWithPhoto, killedByMonsterType);

            if ( ! isRecordDangerWithPhoto )
            {
                // Update orientation of failure camera video, once we've started the 'share your scare' action where we
                // need to flip and rotate the video to match the device orientation
                bool shouldBeFlippedHorizontal = false;
                bool shouldBeFlippedVertical = false;

                // For example, a rotation of 180 with vertical mirroring gives horizontal true and
                // vertical false, since the mirror toggles the vertical flip.
                if (DeviceCamera.instance.WebCamTexture.videoRotationAngle == 180)
                {
                    shouldBeFlippedHorizontal = true;
                    shouldBeFlippedVertical = true;
                }

                if (DeviceCamera.instance.WebCamTexture.videoVerticallyMirrored)
                {
                    shouldBeFlippedVertical = !shouldBeFlippedVertical;
                }

                dialog.SetCustomSnapshotOrientation(shouldBeFlippedHorizontal, shouldBeFlippedVertical);
            }
            dialog.ShowMainPanel();
        }

        // The screen's LookyLoos stay active nodes until ShareScareStateExit removes them.
        buttonLoos = shareScreenRef.transform.GetComponentsInChildren<LookyLoo>();
        for (int i = 0; i < buttonLoos.Length; i++)
        {
            PlayerNodeController.instance.AddToActiveNodes(buttonLoos[i]);
        }
    }


    void ShareScareStateExit()
    {
        if (buttonLoos != null)
        {
            for (int i = 0; i < buttonLoos.Length; i++)
            {
                PlayerNodeController.instance.RemoveFromActiveNodes(buttonLoos[i]);
            }
        }

        shareScreenRef.Despawn(false, true, true);
    }


    internal bool paused
    {
        get
        {
            // States where game time stops: GetDeltaTime returns 0 in each of them except VICTORY.
            return (state == State.PAUSE || state == State.SHARE_SCARE || state == State.VICTORY || state == State.RESTART || state == State.INTRODUCTION || state == State.WAIT_FOR_AD_OFFER);
        }
    }


    public bool IsVictory()
    {
        return state == State.VICTORY;
    }


    public bool IsPlaying()
    {
        return state == State.PLAY || state == State.FIRST_ROOM;
    }


    public void Win()
    {
        // Honoured only from PLAY or FIRST_ROOM, on the next UpdateRules call.
        iVictory = true;
    }


    /// <summary>
    /// In PLAY or FIRST_ROOM the iPause flag takes effect, while in PAUSE and INTRODUCTION the
    /// iUnPause flag does.
    /// </summary>
    public void PauseToggle()
    {
        iPause = true;  // set these both; the app will do the right thing in context
        iUnPause = true;
    }


    void OnApplicationPause(bool b)
    {
        // Every application pause or resume callback asks to pause unless already in PAUSE;
        // UpdateRules accepts the request only in PLAY or FIRST_ROOM outside night 5.
        if (state != State.PAUSE)
        {
            iPause = true;
        }
    }


    public void Pause()
    {
        iPause = true;
    }


    public void Resume()
    {
        iUnPause = true;
    }


    public void Pounce()
    {
        // Requests MONSTER_POUNCE from PLAY or FIRST_ROOM; JumpScare must then supply the camera.
        iJumpScare = true;
    }


    public void JumpScare(JumpScareCam cam, Monster.Type killedBy)
    {
        // Records the killer for analytics and the share dialog, and hands over the scare camera
        // that moves MONSTER_POUNCE on to JUMP_SCARE.
        Analytics.CustomEvent(killedBy + "_" + night, null);
        killedByMonsterType = killedBy;

        scareCam = cam;
    }


    public void WinScreenComplete()
    {
        // Win screen callback: stateTimer at 97 makes the VICTORY rule fire about 3 seconds later,
        // the same span as the bloom and the win screen fade.
        stateTimer = 97;    // hacky way to jump to the next update    
        CameraController.instance.BloomIn(3f);
        UIChair.HideWinScreen(3f);
    }


    public void messageSender(string msg)
    {
        // Uses Unity's SendMessage to call the method with this name on the components of this
        // GameObject.
        this.gameObject.SendMessage(msg);
    }


    public void BackToMainMenu()
    {
        // Works from any state: LeaveLevel runs the current state's exit hook and the night's
        // exit. With recording on, the camera, video and microphone are stopped before the menu
        // scene loads.
        shareScreenRef.Despawn(false, true, true);
        Monster.DestroyList();
        LeaveLevel();

        if (recordDanger)
        {
            if (DeviceCamera.instance.IsCameraRecording)
            {
                DeviceCamera.instance.StopRecording(false, false, iVidCapPro.VideoDisposition.Discard_Video);
            }

            if (DeviceCamera.instance.IsCameraStarted)
            {
                DeviceCamera.instance.StopCamera();
            }


            if (DeviceMicrophone.instance.IsMicrophoneRecording)
            {
                DeviceMicrophone.instance.StopRecordingMicrophone(true);
            }


            if (DeviceMicrophone.instance.IsMicrophoneStarted)
            {
                DeviceMicrophone.instance.StopMicrophone();
            }
        }

        Application.LoadLevel("MainWithChapters");
    }


    public void RetryButton()
    {
        // Retry requests a full reset through the first rule in UpdateRules.
        iReset = true;
    }

    public void RestartButton()
    {
        iRestart = true;
    }


    public void SubtitleText(LocalizedStringEntry s, float t, NightAction evt = null)
    {
        // A subtitle that is still counting has its NightAction marked complete first, since its
        // countdown is replaced.
        if (subtitleTime > 0 && subtitleAction != null)
        {
            subtitleAction.complete = true;
        }
        UIChair.ShowSubtitle(s);
        subtitleTime = t;
        subtitleAction = evt;
    }


    /// <summary>
    /// SubtitleText for a victory event: VictoryStateUpdate counts it down.
    /// </summary>
    public void VictoryText(LocalizedStringEntry s, float t, NightAction evt = null)
    {
        SubtitleText(s, t, evt);
    }


    public int GetNightIndex()
    {
        return night;
    }


    public void CaptureMonster(Monster m)
    {
        activeNight.CaptureMonster(m);
    }
    

    public void AdvanceNight()
    {
        // Reads FurthestLevel before changing it, so analytics and FuseSDK.RegisterLevel get the
        // old value. For example, winning night 2 with FurthestLevel 2 sets night, CurrentLevel
        // and FurthestLevel to 3, and winning night 5 with totalNights 5 resets CurrentLevel to 0
        // and loads the main menu.
        int currentFurthestLevel = PlayerPrefs.GetInt("FurthestLevel", 0);
        HintManager.instance.ResetChapter();
        LevelCompleteAnalytics(night, currentFurthestLevel);

        nightDeaths = 0;
        FuseSDK.RegisterLevel(currentFurthestLevel);

        night++;
        // Makes the next UpdateRules call treat the new chapter as a reset, which also zeroes
        // deaths.
        iReset = true;

        if (night > totalNights)
        {
            if (uiRef.isValid)
            {
                uiRef.Despawn(false, true, true);
            }

            if (optionsScreenRef.isValid)
            {
                optionsScreenRef.Despawn(false, true, true);
            }
            Monster.DestroyList();
            PlayerPrefs.SetInt("CurrentLevel", 0);

            Application.LoadLevel("MainWithChapters");
        }
        else
        {
            PlayerPrefs.SetInt("CurrentLevel", night);

            if (night > currentFurthestLevel)
            {
                PlayerPrefs.SetInt("FurthestLevel", night);
            }

            PlayerPrefs.Save();
        }
    }


    public float GetDeltaTime()
    {
        // VICTORY is checked before paused, so victory texts and events keep counting.
        if (IsVictory())
        {
            return Time.deltaTime;
        }

        if (paused)
        {
            return 0;
        }

        return Time.deltaTime;
    }


    public Night GetNight()
    {
        return activeNight;
    }


    public int GetPagesToWin()
    {
        // Returns 0 while no night is active.
        if (activeNight)
        {
            return activeNight.pagesToWin;
        }

        return 0;
    }

    public bool IsAllPagesCollected()
    {
        // Requires an exact match: with pagesToWin 7, seven pages give true and six or eight give
        // false. Returns false while no night or CollectionManager exists.
        if (activeNight == null)
        {
            return false;
        }

        if (CollectionManager.instance == null)
        {
            return false;
        }

        int collected = CollectionManager.instance.GetNumCollected("page");
        int total = activeNight.pagesToWin;

        return collected == total;
    }


    public bool InFirstRoom()
    {
        return state == State.FIRST_ROOM;
    }


    public void LeaveLevel()
    {
        // make sure the exit event gets called
        StateExit();
        activeNight.ExitNight();

        if (uiRef.isValid)
        {
            uiRef.Despawn(false, true, true);
        }

        if (optionsScreenRef.isValid)
        {
            optionsScreenRef.Despawn(false, true, true);
        }
    }


    void StartRecording()
    {
        // Starts front-camera video only outside VR and the editor, when nothing is recording and
        // video mode (not photo mode) is on. The start callback shows the webcam texture as
        // pic-in-pic and flips its y scale when the texture is vertically mirrored; on an error
        // the recording is discarded.
        if (showPicInPic && !testStatic)
        {
            testStatic = true;
        }

        if (CameraController.instance.mode == CameraController.Mode.VR)
        {
            return;
        }

        if (Application.isEditor)
        {
            return;
        }

        if (DeviceCamera.instance.IsCameraRecording)
        {
            return;
        }

        if ((! recordDanger)  ||   isRecordDangerWithPhoto)
        {
            return;
        }

        DeviceCamera.instance.StartRecording(
            "GoosebumpsScareVideo",
            DeviceCamera_WebCamTexture.CameraPosition.FRONT,
            () => {
                if (showPicInPic)
                {
                    videoImage.texture = DeviceCamera.instance.WebCamTexture;

                    if (DeviceCamera.instance.WebCamTexture.videoVerticallyMirrored)
                    {
                        Vector3 curScale = videoImage.transform.localScale;
                        curScale.y = curScale.y * -1;
                        videoImage.transform.localScale = curScale;
                    }
                }
            },
            (iVidCapPro.SessionStatusCode statusCode) => {
                Debug.LogError("Video error during recording, aborting, code: " + statusCode, null);
                DeviceCamera.instance.StopRecording(false, false, iVidCapPro.VideoDisposition.Discard_Video);
            },
            shouldRecordAudio,
            30,
            1920,
            1080
        );
    }


    void StopRecording(bool discard = false)
    {
        // Does nothing when nothing is recording. Otherwise it hides the pic-in-pic image and
        // despawns the static screen, then either discards the video or keeps a snapshot as the
        // share thumbnail and saves the video to the documents folder.
        if (!DeviceCamera.instance.IsCameraRecording)
        {
            return;
        }


        if (videoImage != null)
        {
            videoImage.gameObject.SetActive(false);
        }
        staticScreenRef.Despawn();
        testStatic = false;
        

        if (discard)
        {
            DeviceCamera.instance.StopRecording(false, false, iVidCapPro.VideoDisposition.Discard_Video);
        }
        else
        {
            this.videoThumbnailTexture = DeviceCamera.instance.TakeSnapshot();

            DeviceCamera.instance.StopRecording(false, false, iVidCapPro.VideoDisposition.Save_Video_To_Documents, () => {
                string outputPath = Path.Combine(Application.persistentDataPath, "GoosebumpsScareVideo.mov");
            });
        }
    }


    IEnumerator TakePhotoAfterDelay(float delayInSeconds)
    {
        // With a delay of 0 or less, the snapshot is taken on the coroutine's first step without
        // waiting.
        if ( delayInSeconds > 0 )
        {
            yield return new WaitForSeconds(delayInSeconds);
        }

        this.videoThumbnailTexture = DeviceCamera.instance.TakeSnapshot();
    }


    /// <summary>
    /// Registers a collectible spawned during play so both restart paths can clear it.
    /// </summary>
    public void AddLooseCollectible(Collectible c)
    {
        looseCollectibles.Add(c);
    }


    public void RemoveLooseCollectible(Collectible c)
    {
        // Does nothing for an unregistered collectible; otherwise its LookyLoo is detached from
        // the player node controller and it is despawned or hidden.
        if (looseCollectibles.Contains(c))
        {
            PlayerNodeController.instance.RemoveDisconnectedLoo(c.GetComponent<LookyLoo>());
            looseCollectibles.Remove(c);
            PoolObject p = c.GetComponent<PoolObject>();

            if (p != null)
            {
                p.Despawn();
            }
            else
            {
                c.gameObject.SetActive(false);
            }
        }
    }


    void ResetAllMonsters()
    {
        // Restarts every monster in Monster.MonsterArray and zeroes its last despawn time; this
        // runs at chapter start, on capture and on each jump scare.
        Monster[] mon = Monster.MonsterArray;
        for (int i = 0; i < mon.Length; i++)
        {
            mon[i].Restart();
            mon[i].timeOfLastDespawn = 0f;
        }
    }


    public void EnableUI(bool b)
    {
        uiRef.gameObject.SetActive(b);
    }

    void DoBackButtonLogic()
    {
        // Gameplay states ask to pause, which UpdateRules honours only in PLAY or FIRST_ROOM.
        // PAUSE, SHARE_SCARE and VICTORY leave for the main menu, and the rest (WAIT_FOR_AD_OFFER,
        // the CUE_ states and RESTART_WITH_SAVED_PROGRESS) log an error and leave as well.
        switch (state)
        {
            case Progression.State.NONE:
            case Progression.State.INTRODUCTION:
            case Progression.State.FIRST_ROOM:
            case Progression.State.PLAY:
            case Progression.State.MONSTER_POUNCE:
            case Progression.State.JUMP_SCARE:
            case State.RESTART:
            case State.START:
            case State.CAPTURING:
                Pause();
                break;

            case Progression.State.PAUSE:
            case Progression.State.SHARE_SCARE:
            case Progression.State.VICTORY:
                BackToMainMenu();
                break;

            default:
                Debug.LogError("DoBackButtonLogic(): going to main menu, action for state not defined: " + state, null);
                BackToMainMenu();
                break;
        }
    }

    //Add Complete Night Analytics
    void LevelCompleteAnalytics(int n, int f)
    {
        // Each chapter's completion is sent only while the furthest level has not passed it (f < n
        // + 1), so replays do not repeat it. For example, n 2 with f 2 sends ChapterTwoComplete,
        // while f 4 sends nothing; death totals are sent for chapters 1 to 6 but not the tutorial.
        if (n == 0 && f < 1)
        {
            Analytics.CustomEvent("TutorialComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
        );
        }

        if (n == 1 && f < 2)
        {
            Analytics.CustomEvent("ChapterOneComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
        );

            Analytics.CustomEvent("ChapterOneDeathsTotal", new Dictionary<string, object>
            {
            { "Deaths", nightDeaths},
            }
        );
        }

        if (n == 2 && f < 3)
        {
            Analytics.CustomEvent("ChapterTwoComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
        );

            Analytics.CustomEvent("ChapterTwoDeathsTotal", new Dictionary<string, object>
            {
            { "Deaths", nightDeaths},
            }
        );
        }

        if (n == 3 && f < 4)
        {
            Analytics.CustomEvent("ChapterThreeComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
        );

            Analytics.CustomEvent("ChapterThreeDeathsTotal", new Dictionary<string, object>
            {
            { "Deaths", nightDeaths},
            }
        );
        }

        if (n == 4 && f < 5)
        {
            Analytics.CustomEvent("ChapterFourComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
            );

            Analytics.CustomEvent("ChapterFourDeathsTotal", new Dictionary<string, object>
            {
            { "Deaths", nightDeaths},
            }
        );
        }

        if (n == 5 && f < 6)
        {
            Analytics.CustomEvent("ChapterFiveComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
            );

            Analytics.CustomEvent("ChapterFiveDeathsTotal", new Dictionary<string, object>
            {
            { "Deaths", nightDeaths},
            }
        );

        }

        if (n == 6 && f < 7)
        {
            Analytics.CustomEvent("ChapterSixComplete", new Dictionary<string, object>
            {
            { "current", n},
            { "furthest", f },
            }
            );

            Analytics.CustomEvent("ChapterSixDeathsTotal", new Dictionary<string, object>
            {
            { "Deaths", nightDeaths},
            }
        );

        }

    }


    void InitDeviceCamera()
    {
        // Warms up the front camera once, at 1280x720, or at 854x480 when the device reports 1750
        // MB of memory or less. If the camera has not started by the warm-up callback, all capture
        // options are switched off and RecordScare is saved as 0.
        if (DeviceCamera.instance.IsCameraStarted)
        {
            return;
        }

        int height = 720;
        int width = 1280;
        if (SystemInfo.systemMemorySize <= 1750)
        {
            height = 480;
            width = 854;
        }
        
        bool isWide = false;
        DeviceCamera.instance.SetDebugMode(true);
        DeviceCamera.instance.WarmUp(
            DeviceCamera_WebCamTexture.CameraPosition.FRONT,
            isWide,
            () => {
                if (DeviceCamera.instance.IsCameraStarted)
                {
                    DeviceCamera.instance.TakeSnapshot();
                }
                else
                {
                    recordDanger = false;
                    isRecordDangerWithPhoto = false;
                    showPicInPic = false;
                    PlayerPrefs.SetInt("RecordScare", 0);
                    PlayerPrefs.Save();
                }
            },
            false, false, 1.0f,
            width, height
            );
    }
}
