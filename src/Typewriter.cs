/*
 * Runs a tutorial as a state machine, one step per frame, on the night whose index is 0, and sends
 * itself to DORMANT on every other night. Each Update, UpdateRules picks the next State and then
 * clears the one-frame flags. It decides from the current state, from world checks (moves made,
 * items collected, a light on, a door unlocked) and from those flags (iReset, iTrigger, iDone,
 * iJumpScareRecover). A change of state calls ExitState on the old state and then EnterState on
 * the new one; otherwise UpdateState runs. Enter handlers guide the player by rewriting the
 * PlayerNodeController white and black lists, showing subtitles and starting voice lists or Slappy
 * sequences, whose ends raise iDone for a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Typewriter : MonoBehaviour
{

    /// <summary>
    /// The getter finds the object with FindObjectOfType and caches it. It searches again after the
    /// cached object is destroyed, because Unity's null check is true for destroyed objects.
    /// </summary>
    private static Typewriter _instance;
    public static Typewriter instance { get {
            if (_instance == null) {
                _instance = FindObjectOfType<Typewriter>();
            }
            return _instance;
        } }

    /// <summary>
    /// Declaration order matters: the editor skip in UpdateRules compares state &lt; GET_OUT, so it
    /// is allowed only in the states declared before GET_OUT.
    /// </summary>
    public enum State
    {
        // General States
        NONE,
        TUTORIAL_STARTUP,
        CALLING_FOR_ATTENTION,
        BACK_STORY,
        WAIT_FOR_INK,
        WARNING,
        WAIT_UNTIL_PLAYER_HIDES,
        SLAPPY_ENTRANCE,
        SLAPPY_MONOLOG,

        GET_BOOK,
        GET_PAGE,
        TURN_ON_LIGHT,
        FIND_KEY,
        GET_OUT,
        COMPLETE,

        DORMANT,
        PAUSED,
    };

    public bool verbose;
    public string keyTappingSound;
    public string callForAttentionSound;
    public string[] introductionVOList;
    public string getInkVO;
    public string[] inkRestoredVOList;
    public string hidingEncouragement;
    public string[] slappyIntroWithBooksVOList;
    public string[] findTheBookVOList;
    public string[] getPageVOList;
    public string[] getKeyVOList;
    public string[] openDoorVOList;
    public string[] roomExitVOList;

    /// <summary>
    /// The two lists below are copied into the whitelist: the first when TUTORIAL_STARTUP is
    /// entered, the second on each entry to WARNING.
    /// </summary>
    public List<LookyLoo> onlyLoosActiveForTutorialStart;
    public List<LookyLoo> onlyLoosActiveForAfterInk;
    public MonsterNode slappySpawnNode;
    public MonsterNode slappyDangerNode;
    public MonsterNode slappyBookNode;

    public LookyLoo bookDrawerLoo;
    public LookyLoo inkDrawerLookyLoo;
    public LookyLoo inkLoo;
    public LookyLoo pageLookyLoo;
    public LookyLoo booksLookyLoo;
    public LookyLoo keyLookyLoo;
    public LookyLoo fireplaceLookyLoo;

    public Room roomNeedingLight;

    /// <summary>
    /// These are extra looky-loos whitelisted alongside each step's target. GetBookEnter also reads
    /// tooBookLoos[0], so that array needs at least one entry.
    /// </summary>
    public LookyLoo[] tooBookLoos;
    public LookyLoo[] tooPageLoos;
    public LookyLoo[] tooLightLoos;
    public LookyLoo[] tooKeyLoos;
    public LookyLoo[] tooDoorLoos;

    public Door doorThatIsBanged;

    /// <summary>
    /// UpdateRules writes the target state here, and Update compares it with lastFrameState to
    /// detect a transition. Being internal, other classes in the assembly can read or set it.
    /// </summary>
    internal State state;

    /// <summary>
    /// Holds the state as of the end of the previous Update; a mismatch with state is what fires
    /// ExitState and EnterState.
    /// </summary>
    State lastFrameState;
    /// <summary>
    /// Holds the state left at the most recent transition. Resuming from PAUSED returns to it, and
    /// WarningEnter checks it to tell a jump-scare retry from the first warning.
    /// </summary>
    State lastState;

    /// <summary>
    /// Each subtitle reference must point at a LocalizedStringEntry; the handlers cast it with
    /// Util.As before passing it to UIChair.ShowSubtitle.
    /// </summary>
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef footStepsSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef findTypewriterSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef backStorySubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef getInkSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef fixTypewriterSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef goHideSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef peekyStickSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef vrHideSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef peekyHoldSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef vrHideHoldSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef releaseSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef findBookSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef findPageSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef turnOnLightSubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef findKeySubtitleLoc;
    [SerializeField, DALVERO.SharedCore.Attributes.RequireType(typeof(DALVERO.Core.LocalizedStringEntry))]
    public DALVERO.SharedCore.ManagedEntryRef unlockDoorSubtitleLoc;


    // Start is called before the first frame update
    void Start()
    {
        // Restart uses prog and loo cached here, so it must not run before Start. Without a
        // Restart, the first UpdateRules sees NONE and moves to DORMANT, which disables this
        // component.
        prog = Progression.instance;
        pnc = FindObjectOfType<PlayerNodeController>();
        cm = CollectionManager.instance;
        lastFrameState = state = State.NONE;
        loo = GetComponent<LookyLoo>();
    }

    PlayerNodeController pnc;
    CollectionManager cm;
    Progression prog;
    LookyLoo loo;
    Night night;

    /// <summary>
    /// Counts seconds since the current state was entered: EnterState zeroes it and UpdateState
    /// adds Progression's delta time. It drives the editor's one-second shortcuts and the guard in
    /// WAIT_FOR_INK.
    /// </summary>
    float stateTimer = 0;
    /// <summary>
    /// These are one-frame inputs, read once by the next UpdateRules and then cleared, so a flag
    /// raised while the current state does not test it is lost. Flags set inside an enter handler
    /// survive, because the clear runs before EnterState in the same Update.
    /// </summary>
    bool iReset = false;
    bool iTrigger = false;
    bool iDone = false;
    internal bool iJumpScareRecover = false;

    /// <summary>
    /// Holds the coroutine of CALLING_FOR_ATTENTION, WAIT_UNTIL_PLAYER_HIDES or SLAPPY_MONOLOG. The
    /// exit handler of each of those states stops it, so at most one runs at a time.
    /// </summary>
    Coroutine routine;

    public GameObject typewriterPage;


    /// <summary>
    /// For the VR reset case
    /// </summary>
    public Transform resetFromDeathTransform;

    /// <summary>
    /// Sets the gap in seconds after each beckoning clip finishes before SoundAndWait plays it
    /// again.
    /// </summary>
    public float timeBetweenBeckoningVO = 3;

    /// <summary>
    /// Call this when starting up the level, or resetting it.
    /// </summary>
    public void Restart()
    {
        // Restart only raises iReset; the next UpdateRules acts on it. Night 0 goes to
        // TUTORIAL_STARTUP. A DORMANT machine goes to NONE and then back to DORMANT on the
        // following frame, so DormantEnter runs again. Any other state goes straight to DORMANT.
        // The component is re-enabled here because DormantEnter disables it.
        iReset = true;
        night = prog.GetNight();
        UIChair.HideSubtitle();
        PlayerNodeController.instance.looWhiteList.Clear();
        PlayerNodeController.instance.looBlackList.Clear();
        loo.enabled = true;
        loo.outlineBlinger.enabled = true;
        this.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The machine keeps running while paused, so it can enter PAUSED and later resume; it
        // stops only when the game is neither playing nor paused.
        if (!Progression.instance.IsPlaying() && !Progression.instance.paused)
        {
            // We're in the middle of restoration, or otherwise paused.
            return;
        }


        UpdateRules();

        // lastState is recorded before the exit and enter calls, so enter handlers such as
        // WarningEnter can see which state the transition came from.
        if (state != lastFrameState)
        {
            lastState = lastFrameState;
            ExitState(lastFrameState);
            EnterState(state);
        }
        else
        {
            UpdateState(state);
        }

        lastFrameState = state;
    }

    /// <summary>
    /// Picks at most one next state per frame from a priority chain: reset handling first, then
    /// NONE, then pause and resume, then the tutorial steps in order.
    /// </summary>
    void UpdateRules()
    {
        // The End-key skip works only in the editor and only before GET_OUT. When DebugSkip
        // succeeds it has already set GET_OUT and cleared the flags, so the rest of this method is
        // bypassed.
        if(Application.isEditor && state < State.GET_OUT && Input.GetKeyDown(KeyCode.End) && DebugSkip())
        {
            // The debug skip handles this.
            return;
        }

        // Reset outranks every other rule, including pause, and on night 0 it always restarts the
        // tutorial from its first step.
        if (iReset && night.night == 0)
        {
            state = State.TUTORIAL_STARTUP;
        }
        else if (state == State.DORMANT && iReset)
        {
            state = State.NONE;
        }
        else if (iReset)
        {
            state = State.DORMANT;
        }
        else if (state == State.NONE)
        {
            state = State.DORMANT;
        }
        else if (Progression.instance.paused)
        {
            // While paused, this branch re-selects PAUSED every frame, so no tutorial rule runs
            // until the pause ends.
            state = State.PAUSED;
        }
        else if (state == State.PAUSED && !Progression.instance.paused)
        {
            // Resuming re-enters the state left for PAUSED and reruns its enter handler. For
            // example, a GET_BOOK voice list stopped by PauseEnter starts again from its first
            // clip, and stateTimer restarts at 0.
            state = lastState;
        }
        else if (state == State.TUTORIAL_STARTUP)
        {
            if (iTrigger)
            {
                state = State.BACK_STORY;
            }
            else if (pnc.GetNumMoves() > 0)
            {
                state = State.CALLING_FOR_ATTENTION;
            }
        }
        else if (state == State.CALLING_FOR_ATTENTION)
        {
            if (iTrigger)
            {
                state = State.BACK_STORY;
            }
        }
        else if (state == State.BACK_STORY)
        {
            // In the editor, PlaySoundListCo never raises iDone, so here and in WARNING the step
            // advances after one second instead of waiting for the voice list.
            if (Application.isEditor && stateTimer > 1)
            {
                state = State.WAIT_FOR_INK;
            }
            if (iDone)
            {
                state = State.WAIT_FOR_INK;
            }
        }
        else if (state == State.WAIT_FOR_INK)
        {
            // Needs both a trigger and more than one second in the state. A trigger 0.5 s after
            // entry is cleared, not queued, so it must come again later.
            if (iTrigger && stateTimer > 1)
            {
                state = State.WARNING;
            }
        }
        else if (state == State.WARNING)
        {
            if (Application.isEditor && stateTimer > 1)
            {
                state = State.WAIT_UNTIL_PLAYER_HIDES;
            }
            if (iDone)
            {
                state = State.WAIT_UNTIL_PLAYER_HIDES;
            }
        }
        else if (state == State.WAIT_UNTIL_PLAYER_HIDES)
        {
            // Advances as soon as the player's current node is marked as a hiding place.
            if (PlayerNodeController.instance.currentNode.hidingPlace)
            {
                state = State.SLAPPY_ENTRANCE;
            }
        }
        else if (state == State.SLAPPY_ENTRANCE)
        {
            // iJumpScareRecover is checked before iDone, so if both arrive in one frame the
            // sequence goes back to WARNING.
            if (iJumpScareRecover)
            {
                state = State.WARNING;
            }
            else if (iDone)
            {
                state = State.SLAPPY_MONOLOG;
            }
        }
        else if (state == State.SLAPPY_MONOLOG)
        {
            if (iDone)
            {
                state = State.GET_BOOK;
            }
        }
        else if (state == State.GET_BOOK)
        {
            // The collection steps poll CollectionManager by item name every frame; one collected
            // item is enough to pass each step.
            if (cm.GetNumCollected("book") > 0)
            {
                state = State.GET_PAGE;
            }
        }
        else if (state == State.GET_PAGE)
        {
            if (cm.GetNumCollected("page") > 0)
            {
                state = State.TURN_ON_LIGHT;
            }
        }
        else if (state == State.TURN_ON_LIGHT)
        {
            if (roomNeedingLight.IsLightOn(true))
            {
                state = State.FIND_KEY;
            }
        }
        else if (state == State.FIND_KEY)
        {
            if (cm.GetNumCollected("study key") > 0)
            {
                state = State.GET_OUT;
            }
        }
        else if (state == State.GET_OUT)
        {
            if (!doorThatIsBanged.playerLocked)
            {
                state = State.COMPLETE;
            }
        }
        else if (state == State.COMPLETE)
        {
            // COMPLETE lasts one frame: its enter handler advances the night, and the next
            // UpdateRules moves on to DORMANT.
            state = State.DORMANT;
        }

        // Runs at the end of every path except a successful debug skip, which clears the flags
        // itself.
        ClearFramewiseInputs();
    }

    void ClearFramewiseInputs()
    {
        iReset = false;
        iTrigger = false;
        iDone = false;
        iJumpScareRecover = false;
    }

    /// <summary>
    /// For debugging.  Skips current level and gives you everything you need to open the door.  
    /// Will need updated if the design changes at all.
    /// </summary>
    bool DebugSkip()
    {
        // Collects the book, page and key through their Collectible components, then jumps to
        // GET_OUT with every looky-loo unlocked and both lists emptied. It returns false when a
        // Collectible is missing; items collected before that point stay collected.
        if (bookDrawerLoo == null)
        {
            return false;
        }

        Collectible c = bookDrawerLoo.gameObject.GetComponent<Collectible>();

        if (c == null)
        {
            return false;
        }

        c.Collect();

        c = pageLookyLoo.gameObject.GetComponent<Collectible>();

        if (c == null)
        {
            return false;
        }

        c.Collect();

        c = keyLookyLoo.gameObject.GetComponent<Collectible>();

        if (c == null)
        {
            return false;
        }

        c.Collect();

        // Setting state directly lets Update see the change this frame, running ExitState for the
        // skipped step before GetOutEnter.
        state = State.GET_OUT;

        pnc.looWhiteList.Clear();
        pnc.looBlackList.Clear();
        pnc.LockAllLookyLoos(false);
        ClearFramewiseInputs();
        return true;
    }

    /// <summary>
    /// Zeroing stateTimer on every entry, including a resume from PAUSED, restarts the timers the
    /// rules test. NONE has no case here and so no enter action.
    /// </summary>
    void EnterState(State s)
    {
        stateTimer = 0;

        switch (s)
        {
            case State.CALLING_FOR_ATTENTION:
                CallingForAttentionEnter();
                break;
            case State.TUTORIAL_STARTUP:
                TutorialStartUpEnter();
                break;
            case State.BACK_STORY:
                BackStoryEnter();
                break;
            case State.WARNING:
                WarningEnter();
                break;
            case State.SLAPPY_ENTRANCE:
                SlappyIntroEnter();
                break;
            case State.SLAPPY_MONOLOG:
                SlappyMonologEnter();
                break;
            case State.GET_BOOK:
                GetBookEnter();
                break;
            case State.GET_PAGE:
                GetPageEnter();
                break;
            case State.TURN_ON_LIGHT:
                TurnOnLightEnter();
                break;
            case State.FIND_KEY:
                FindKeyEnter();
                break;
            case State.GET_OUT:
                GetOutEnter();
                break;
            case State.WAIT_UNTIL_PLAYER_HIDES:
                WaitUntilPlayerHidesEnter();
                break;
            case State.WAIT_FOR_INK:
                WaitForInkEnter();
                break;
            case State.COMPLETE:
                CompleteEnter();
                break;
            case State.DORMANT:
                DormantEnter();
                break;
            case State.PAUSED:
                PauseEnter();
                break;
        }
    }

    /// <summary>
    /// Only states that own subtitles, sounds, coroutines or locks have exit handlers. Leaving a
    /// step such as GET_BOOK keeps its whitelist until the next enter handler replaces it. Entering
    /// PAUSED runs these too, so a paused Slappy sequence starts over on resume.
    /// </summary>
    void ExitState(State s)
    {
        switch (s)
        {
            case State.CALLING_FOR_ATTENTION:
                CallingForAttentionExit();
                break;
            case State.BACK_STORY:
                BackStoryExit();
                break;
            case State.WARNING:
                WarningExit();
                break;
            case State.GET_OUT:
                GetOutExit();
                break;
            case State.WAIT_UNTIL_PLAYER_HIDES:
                WaitUntilPlayerHidesExit();
                break;
            case State.WAIT_FOR_INK:
                WaitForInkExit();
                break;
            case State.SLAPPY_ENTRANCE:
                SlappyIntroExit();
                break;
            case State.SLAPPY_MONOLOG:
                SlappyMonologExit();
                break;
        }
    }

    /// <summary>
    /// Only WAIT_FOR_INK has per-frame work; the other states are driven by UpdateRules and their
    /// coroutines.
    /// </summary>
    void UpdateState(State s)
    {
        stateTimer += Progression.instance.GetDeltaTime();

        switch (s)
        {
            case State.WAIT_FOR_INK:
                WaitForInkUpdate();
                break;
        }
    }

    /// <summary>
    /// Raises the one-frame trigger tested in TUTORIAL_STARTUP, CALLING_FOR_ATTENTION and
    /// WAIT_FOR_INK.
    /// </summary>
    void Trigger()
    {
        iTrigger = true;
    }

    /// <summary>
    /// Blacklists the book drawer, the banged door, the key, the page, the fireplace and the ink
    /// drawer, so only the start set is usable.
    /// </summary>
    void TutorialStartUpEnter()
    {
        // Only allows assets which will help clue the player into what to do.
        if (bookDrawerLoo)
        {
            bookDrawerLoo.enabled = false;
            PlayerNodeController.instance.looBlackList.Add(bookDrawerLoo);
        }


        if (doorThatIsBanged != null)
        {
            PlayerNodeController.instance.looBlackList.Add(doorThatIsBanged.GetComponent<LookyLoo>());
        }

        if (keyLookyLoo)
        {
            PlayerNodeController.instance.looBlackList.Add(keyLookyLoo);
        }

        if (pageLookyLoo)
        {
            PlayerNodeController.instance.looBlackList.Add(pageLookyLoo);
        }

        if (fireplaceLookyLoo)
        {
            PlayerNodeController.instance.looBlackList.Add(fireplaceLookyLoo);
        }

        // Note: setting enable, not calling KillOutline since it shouldn't be on.
        OutlineBlinger outlineIfAble = inkDrawerLookyLoo.GetComponent<OutlineBlinger>();
        if (outlineIfAble)
        {
            outlineIfAble.enabled = false;
        }
        // The ink drawer stays blacklisted, with its outline off, until BackStoryExit restores
        // both.
        PlayerNodeController.instance.looBlackList.Add(inkDrawerLookyLoo);

        // The whitelist gets a copy, so later Clear and Add calls on it leave the serialized list
        // intact.
        pnc.looWhiteList = new List<LookyLoo>(onlyLoosActiveForTutorialStart);
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(footStepsSubtitleLoc), 0.15f);
    }

    void CallingForAttentionEnter()
    {
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(findTypewriterSubtitleLoc), 0.15f);
        // The loop runs until CallingForAttentionExit stops both the coroutine and the sound group
        // still playing from this transform.
        routine = StartCoroutine(SoundAndWait(callForAttentionSound));
    }

    void CallingForAttentionExit()
    {
        UIChair.HideSubtitle();
        DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(transform, callForAttentionSound);
        StopCoroutine(routine);
    }

    /// <summary>
    /// Loops forever: it plays the clip at this transform, waits for it to finish, then waits
    /// timeBetweenBeckoningVO seconds. Only StopCoroutine on its handle ends it.
    /// </summary>
    IEnumerator SoundAndWait(string sound)
    {
        for (; ; )
        {
            yield return StartCoroutine(DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndWaitUntilFinished(sound, transform));

            yield return new WaitForSeconds(timeBetweenBeckoningVO);
        }
    }

    /// <summary>
    /// Locks all looky-loos and blacklists and disables the typewriter while the narration plays.
    /// The list's end raises iDone (outside the editor) to reach WAIT_FOR_INK.
    /// </summary>
    void BackStoryEnter()
    {
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(backStorySubtitleLoc), 0.15f);
        PlaySoundList(introductionVOList);

        pnc.LockAllLookyLoos(true);
        PlayerNodeController.instance.looBlackList.Add(loo);
        if(typewriterPage)
        {
            typewriterPage.SetActive(true);
        }
        loo.enabled = false;
    }

    /// <summary>
    /// Opens only the ink drawer and the ink itself: the whitelist is reset to those two, the
    /// drawer leaves the blacklist and gets its outline back, and both become active nodes.
    /// </summary>
    void BackStoryExit()
    {
        pnc.LockAllLookyLoos(false);
        pnc.looWhiteList.Clear();
        pnc.looWhiteList.Add(inkDrawerLookyLoo);
        pnc.looWhiteList.Add(inkLoo);
        PlayerNodeController.instance.looBlackList.Remove(inkDrawerLookyLoo);

        // Note: setting enable, not calling KillOutline since it shouldn't be on.
        OutlineBlinger outlineIfAble = inkDrawerLookyLoo.GetComponent<OutlineBlinger>();
        if (outlineIfAble)
        {
            outlineIfAble.enabled = true;
        }

        PlayerNodeController.instance.AddToActiveNodes(inkDrawerLookyLoo);
        PlayerNodeController.instance.AddToActiveNodes(inkLoo);

        UIChair.HideSubtitle();
    }

    /// <summary>
    /// getInkVO is optional, and the drawer's looky-loo, disabled when TUTORIAL_STARTUP was
    /// entered, is enabled again here.
    /// </summary>
    void WaitForInkEnter()
    {
        if (!string.IsNullOrEmpty(getInkVO))
        {
            HouseAudio.instance.Play3dSound(getInkVO, transform);
        }
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(getInkSubtitleLoc), 0.15f);
        inkDrawerLookyLoo.enabled = true;
    }

    /// <summary>
    /// Once ink is collected, the typewriter leaves the blacklist it joined in BackStoryEnter and
    /// becomes the whitelisted target. The drawer is disabled and un-highlighted. WARNING then
    /// still needs a trigger.
    /// </summary>
    void WaitForInkUpdate()
    {
        if (cm.GetNumCollected("ink") > 0 && !PlayerNodeController.instance.WhiteListed(loo))
        {
            loo.enabled = true;
            PlayerNodeController.instance.looBlackList.Remove(loo);

            pnc.looWhiteList.Add(loo);
            UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(fixTypewriterSubtitleLoc), 0.15f);
            // Replacing it with the typewriter and doing the blinger.
            inkDrawerLookyLoo.enabled = false;
            inkDrawerLookyLoo.outlineBlinger.KillHighlight();
            inkDrawerLookyLoo.outlineBlinger.enabled = false;
        }
    }

    void WaitForInkExit()
    {
        UIChair.HideSubtitle();
    }

    /// <summary>
    /// Serves both the first warning and the retry after a jump scare. Both lock everything, switch
    /// the typewriter off, copy onlyLoosActiveForAfterInk into the whitelist and play
    /// inkRestoredVOList.
    /// </summary>
    void WarningEnter()
    {
        loo.enabled = false;
        loo.outlineBlinger.KillHighlight();
        loo.outlineBlinger.enabled = false;

        PlayerNodeController.instance.looBlackList.Add(loo);
        pnc.LockAllLookyLoos(true);
        pnc.looWhiteList.Clear();
        pnc.looWhiteList = new List<LookyLoo>(onlyLoosActiveForAfterInk);
        PlaySoundList(inkRestoredVOList);

        if (lastState == State.SLAPPY_ENTRANCE)
        {
            // Only the retry moves the player back to resetFromDeathTransform. Its parent must
            // carry a PlayerNode, because that node becomes currentNode before ArriveAtCurrent.
            // The banged door is then reset and the player released.
            CameraController.instance.BlinkPort(resetFromDeathTransform);
            PlayerNodeController.instance.currentNode = resetFromDeathTransform.parent.GetComponent<PlayerNode>();
            PlayerNodeController.instance.ArriveAtCurrent();
            doorThatIsBanged.StartOver();
            FindObjectOfType<Player>().Release();
        }
    }

    void WarningExit()
    {
        pnc.LockAllLookyLoos(false);
        pnc.lookyLooOnlyRoom = null;
    }

    /// <summary>
    /// Uses the same beckoning pattern as CALLING_FOR_ATTENTION, looping hidingEncouragement until
    /// the player reaches a hiding node.
    /// </summary>
    void WaitUntilPlayerHidesEnter()
    {
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(goHideSubtitleLoc), 0.15f);
        routine = StartCoroutine(SoundAndWait(hidingEncouragement));

    }

    void WaitUntilPlayerHidesUpdate()
    {
        if (stateTimer > 3)
        {
            stateTimer = 0;
            HouseAudio.instance.Play3dSound(hidingEncouragement, transform);
        }
    }

    void WaitUntilPlayerHidesExit()
    {
        DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(transform, hidingEncouragement);
        StopCoroutine(routine);
        UIChair.HideSubtitle();
    }

    /// <summary>
    /// Slappy's approach runs on coro, the handle the voice lists share, so a running list is cut
    /// off and PauseEnter or SlappyIntroExit can stop the approach. The subtitle differs between VR
    /// and other camera modes.
    /// </summary>
    void SlappyIntroEnter()
    {
        pnc.LockAllLookyLoos(true);
        if (coro != null)
        {
            StopCoroutine(coro);
        }
        coro = StartCoroutine(SlappyDangerSeq());
        if (CameraController.instance.mode == CameraController.Mode.VR)
        {
            UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(vrHideSubtitleLoc), 0.15f);
        }
        else
        {
            UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(peekyStickSubtitleLoc), 0.15f);
        }
    }

    void SlappyIntroExit()
    {
        if (coro != null)
        {
            StopCoroutine(coro);
        }
    }

    /// <summary>
    /// Spawns Slappy as a puppet, calls doorThatIsBanged.Set(true) after 2 s, and after 1 s more
    /// runs Slappy toward slappyDangerNode. Reaching the node raises iDone, which leads to
    /// SLAPPY_MONOLOG.
    /// </summary>
    IEnumerator SlappyDangerSeq()
    {
        Monster slappy = Monster.GetMonster(Monster.Type.Slappy);
        slappy.Spawn(slappySpawnNode, false);
        slappy.Puppet();
        yield return new WaitForSeconds(2);
        doorThatIsBanged.Set(true);
        yield return new WaitForSeconds(1);
        NightAction evt = new NightAction();
        evt.obj = slappyDangerNode.gameObject;
        evt.s = "Running";
        slappy.PuppetWalk(evt);
        // Starting with the opposite of the current hiding value makes the first loop pass count
        // as a change, so the matching subtitle is shown at once.
        bool lastHiding = !CameraController.instance.hiding;
        while (!evt.complete)
        {            
            if (!CameraController.instance.hiding)
            {
                // This is the world distance from Slappy to the active camera. At 2.5 an exposed
                // player is pounced on; at 3.0 or more, the walk continues.
                float dist = (slappy.transform.position - CameraController.instance.activeCamera.position).magnitude;
                if (dist < 3)
                {
                    slappy.Puppet(false);
                    slappy.iTutorialForcePounce = true;
                }
            }
            else
            {
                // While the player hides, Slappy is kept puppeted and running toward the node.
                slappy.Puppet();
                slappy.AnimRun();
            }
            if (lastHiding != CameraController.instance.hiding)
            {
                if (CameraController.instance.hiding)
                {
                    if (CameraController.instance.mode == CameraController.Mode.VR)
                    {
                        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(vrHideHoldSubtitleLoc), 0.15f);
                    }
                    else
                    {
                        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(peekyHoldSubtitleLoc), 0.15f);
                    }
                }
                else
                {
                    if (CameraController.instance.mode == CameraController.Mode.VR)
                    {
                        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(vrHideSubtitleLoc), 0.15f);
                    }
                    else
                    {
                        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(peekyStickSubtitleLoc), 0.15f);
                    }
                }
            }
            lastHiding = CameraController.instance.hiding;
            yield return 0;
        }
        iDone = true;
    }

    void SlappyMonologEnter()
    {
        // Kept in routine, so leaving the step (also for a pause) stops it, and a resume starts
        // one copy again.
        routine = StartCoroutine(SlappyMonologSeq());
        UIChair.HideSubtitle();
    }

    void SlappyMonologExit()
    {
        StopCoroutine(routine);
    }

    /// <summary>
    /// Walks Slappy to the book node, idles it through the monolog, and walks it back to the spawn
    /// node. It then clears the door, waits for the player to leave hiding and waits 3 s more.
    /// Finally it restarts Slappy, unlocks the looky-loos, empties the whitelist and raises iDone
    /// to reach GET_BOOK.
    /// </summary>
    IEnumerator SlappyMonologSeq()
    {
        Monster slappy = Monster.GetMonster(Monster.Type.Slappy);
        NightAction evt = new NightAction();
        evt.obj = slappyBookNode.gameObject;
        evt.s = "Running";
        slappy.PuppetWalk(evt);
        while (!evt.complete)
        {
            yield return null;
        }
        slappy.puppetState = Monster.PuppetState.Idle;

        // It is called directly with thenDone false, so the voice list cannot end the state before
        // the monster walks back. It is kept in coro with its sounds in currentStrings, so a pause
        // stops it; it clears coro when it finishes.
        coro = StartCoroutine(PlaySoundListCo(slappyIntroWithBooksVOList,false));
        currentStrings = slappyIntroWithBooksVOList;
        yield return coro;

        evt.obj = slappySpawnNode.gameObject;
        // The same NightAction is reused, so complete must be reset or the following wait would
        // end at once.
        evt.complete = false;
        slappy.PuppetWalk(evt);

        while (!evt.complete)
        {
            yield return 0;
        }

        doorThatIsBanged.Set(false);
        // The release prompt appears only if the player is still hiding; the loop below then waits
        // for them to come out.
        if (CameraController.instance.hiding)
        {
            UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(releaseSubtitleLoc), 0.15f);
        }
        while (CameraController.instance.hiding)
        {
            yield return 0;
        }
        UIChair.HideSubtitle();

        yield return new WaitForSeconds(3);
        slappy.Restart();

        pnc.LockAllLookyLoos(false);
        // Adds the typewriter to the blacklist only when BlackListed reports it absent, so the
        // list does not gain a second copy.
        if (!PlayerNodeController.instance.BlackListed(loo))
        {
            PlayerNodeController.instance.looBlackList.Add(loo);
        }
        pnc.looWhiteList.Clear();
        iDone = true;
    }

    /// <summary>
    /// Re-enables the book drawer, removes it from the blacklist and narrows the whitelist to the
    /// drawer plus tooBookLoos. tooBookLoos[0] is also made an active node.
    /// </summary>
    void GetBookEnter()
    {
        // iDone raised when this list ends is never read by the collection-driven steps, so it is
        // simply cleared.
        PlaySoundList(findTheBookVOList);

        bookDrawerLoo.enabled = true;
        if (bookDrawerLoo)
        {
            PlayerNodeController.instance.looBlackList.Remove(bookDrawerLoo);
        }
        PlayerNodeController.instance.looWhiteList.Clear();
        PlayerNodeController.instance.looWhiteList.Add(bookDrawerLoo);
        for (int i = 0; i < tooBookLoos.Length; i++)
        {
            PlayerNodeController.instance.looWhiteList.Add(tooBookLoos[i]);
        }
        PlayerNodeController.instance.AddToActiveNodes(tooBookLoos[0]);
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(findBookSubtitleLoc), 0.15f);
    }

    /// <summary>
    /// Takes the page and fireplace off the blacklist, where TutorialStartUpEnter put them, and
    /// narrows the whitelist to tooPageLoos.
    /// </summary>
    void GetPageEnter()
    {
        PlaySoundList(getPageVOList);
        
        if (pageLookyLoo)
        {
            PlayerNodeController.instance.looBlackList.Remove(pageLookyLoo);
        }
        if (fireplaceLookyLoo)
        {
            PlayerNodeController.instance.looBlackList.Remove(fireplaceLookyLoo);
        }
        
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(findPageSubtitleLoc), 0.15f);
        PlayerNodeController.instance.looWhiteList.Clear();
        for (int i = 0; i < tooPageLoos.Length; i++)
        {
            PlayerNodeController.instance.looWhiteList.Add(tooPageLoos[i]);
        }
    }

    /// <summary>
    /// Plays getKeyVOList here, though the key only leaves the blacklist in FindKeyEnter. The
    /// whitelist stays at tooLightLoos until roomNeedingLight reports its light on.
    /// </summary>
    void TurnOnLightEnter()
    {
        PlaySoundList(getKeyVOList);

        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(turnOnLightSubtitleLoc), 0.15f);
        PlayerNodeController.instance.looWhiteList.Clear();
        for (int i = 0; i < tooLightLoos.Length; i++)
        {
            PlayerNodeController.instance.looWhiteList.Add(tooLightLoos[i]);
        }
    }

    /// <summary>
    /// Has no voice list; it takes the key off the blacklist and narrows the whitelist to
    /// tooKeyLoos.
    /// </summary>
    void FindKeyEnter()
    {
        if (keyLookyLoo)
        {
            PlayerNodeController.instance.looBlackList.Remove(keyLookyLoo);
        }
        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(findKeySubtitleLoc), 0.15f);
        PlayerNodeController.instance.looWhiteList.Clear();
        for (int i = 0; i < tooKeyLoos.Length; i++)
        {
            PlayerNodeController.instance.looWhiteList.Add(tooKeyLoos[i]);
        }
    }

    /// <summary>
    /// Unlike the earlier steps, the whitelist is not cleared first, so tooKeyLoos stay allowed
    /// alongside tooDoorLoos until GetOutExit empties the list.
    /// </summary>
    void GetOutEnter()
    {
        PlaySoundList(openDoorVOList);
        PlayerNodeController.instance.looBlackList.Remove(doorThatIsBanged.GetComponent<LookyLoo>());

        UIChair.ShowSubtitle(DALVERO.Core.Util.As<DALVERO.Core.LocalizedStringEntry>(unlockDoorSubtitleLoc), 0.15f);

        for (int i = 0; i < tooDoorLoos.Length; i++)
        {
            PlayerNodeController.instance.looWhiteList.Add(tooDoorLoos[i]);
        }
    }

    void GetOutExit()
    {
        PlayerNodeController.instance.looWhiteList.Clear();
    }

    /// <summary>
    /// AdvanceNight is called once, as COMPLETE is entered; the exit voice list is not waited for.
    /// </summary>
    void CompleteEnter()
    {
        PlaySoundList(roomExitVOList);
        UIChair.HideSubtitle();

        prog.AdvanceNight();
    }

    /// <summary>
    /// Shuts the typewriter's interactions: the typewriter, ink drawer and key are blacklisted, the
    /// key object is deactivated and both outlines are removed. This state is reached on every
    /// non-tutorial night and after COMPLETE.
    /// </summary>
    void DormantEnter()
    {
        PlayerNodeController.instance.looBlackList.Add(loo);
        PlayerNodeController.instance.looBlackList.Add(inkDrawerLookyLoo);
        PlayerNodeController.instance.looBlackList.Add(keyLookyLoo);
        keyLookyLoo.gameObject.SetActive(false);

        inkDrawerLookyLoo.outlineBlinger.enabled = false;
        inkDrawerLookyLoo.outlineBlinger.KillHighlight();
        loo.outlineBlinger.KillHighlight();
        loo.outlineBlinger.enabled = false;

        // Disabling stops Update until Restart re-enables the component. In Unity, coroutines of a
        // disabled MonoBehaviour keep running, so a voice list already started plays on.
        this.enabled = false;
    }

    /// <summary>
    /// ExitState for the paused state has already run. Here the coro handle, used by voice lists
    /// and Slappy's approach, is stopped and dropped, so nothing stale is stopped later.
    /// </summary>
    void PauseEnter()
    {
        if (coro != null)
        {
            StopCoroutine(coro); // hack stopping by hand insted of inThrenderMe
        }
        coro = null;

        // Only the voice lists' sounds (currentStrings) are stopped. Beckoning loops started by
        // SoundAndWait are not stopped here.
        if (currentStrings != null && currentStrings.Length > 0)
        {
            for (int i = 0; i < currentStrings.Length; i++)
            {
                DarkTonic.MasterAudio.MasterAudio.StopAllOfSound(currentStrings[i]);
            }
        }
    }

    /// <summary>
    /// Should stop the current list, if any
    /// </summary>
    void PlaySoundList(string[] soundGroups, bool thenDone = true)
    {
        // Replaces whatever runs on the shared coro handle with the new list. A null or empty list
        // raises iDone at once and leaves currentStrings as it was; for example, BACK_STORY with
        // no introduction clips reaches WAIT_FOR_INK on the next frame.
        if (soundGroups == null || soundGroups.Length == 0)
        {
            iDone = true;
            return;
        }

        if (coro != null)
        {
            StopCoroutine(coro); // hack stopping by hand insted of inThrenderMe
        }
        coro = StartCoroutine(PlaySoundListCo(soundGroups, thenDone));
        currentStrings = soundGroups;
    }

    /// <summary>
    /// coro is the shared handle for voice lists, SlappyDangerSeq and the monolog's list, and is
    /// null when none is tracked. currentStrings names the latest list's sound groups, which
    /// PauseEnter stops.
    /// </summary>
    Coroutine coro;
    string[] currentStrings;
    /// <summary>
    /// Plays each group in order, waiting for each PlayVOCo to finish, then clears coro. Only in a
    /// built player, and only when thenDone is true, does it raise iDone.
    /// </summary>
    IEnumerator PlaySoundListCo(string[] soundGroups, bool thenDone = true)
    {

        for (int i = 0; i < soundGroups.Length; i++)
        {
            yield return StartCoroutine(HouseAudio.instance.PlayVOCo(soundGroups[i]));
        }

        if (!Application.isEditor)
        {
            if (thenDone)
            {
                iDone = true;
            }
        }
        coro = null;
    }
}
