/*
 * Drives the house scene through the Play helpers and the engine host. Chapter loads a night and
 * Do runs text commands (taps, drags, clicks, looks, waits); both return printed scene and log
 * text. The tests check that text and the live scene objects. Field reaches private fields by
 * reflection, Playing scans the sounds MasterAudio reports as playing, and Yaw reads the main
 * camera's heading. Waits and drags change state in order, so each timed check depends on every
 * command before it in its test.
 */
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The house scene's jobs, driven through the host's scenes and commands.</summary>
public class HouseTests
{
    /// <summary>
    /// Read on every access rather than cached, so it always returns the instance the current scene
    /// holds.
    /// </summary>
    private static PlayerNodeController Pnc { get { return PlayerNodeController.instance; } }

    /// <summary>
    /// Looks up an instance field, public or not, on the object's runtime type. It returns null for
    /// a missing name, and private fields declared only on a base class are not found.
    /// </summary>
    private static FieldInfo Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
    }

    /// <summary>
    /// True when any playing sound is in the given group and attached to a transform named source.
    /// Sounds whose transform is gone are skipped rather than dereferenced.
    /// </summary>
    private static bool Playing(string group, string source)
    {
        return MasterAudio.playingSounds.Exists(s => s.group == group && s.transform != null && s.transform.name == source);
    }

    /// <summary>
    /// Heading in degrees in the range 0 to 360, as eulerAngles gives it. Comparing two readings
    /// with Mathf.DeltaAngle counts a wrap from 359 to 1 as 2 degrees.
    /// </summary>
    private static float Yaw()
    {
        return Camera.main.transform.rotation.eulerAngles.y;
    }

    [Fact]
    public void ChapterStart()
    {
        // For chapters 0 to 5, only that night's object is active and the player stands at the
        // starting room's safe node. Each room's light and its one playing ambient loop follow
        // nightsToStartLit, and the state is INTRODUCTION only for nights with an intro text.
        for (int n = 0; n <= 5; n++)
        {
            string print = Chapter(n);
            Night night = HouseScene.nights[n];
            foreach (Night other in HouseScene.nights)
                Assert.Equal(other == night, other.gameObject.activeSelf);
            Assert.Same(night.startingRoom.safeNode, Pnc.currentNode);
            Assert.Equal(night.startingRoom.safeNode.transform.position, HouseScene.player.transform.position);
            Assert.Contains("View: at " + night.startingRoom.safeNode.name, print);
            foreach (Room room in HouseScene.rooms.Values)
            {
                bool lit = room.nightsToStartLit.Contains(n);
                Assert.Equal(lit, room.Lit);
                Assert.Contains("ArtHouse/" + room.name + (lit ? "/Lit: lights on" : "/Dark: dark"), print);
                Assert.True(Playing(lit ? room.ambientLitLoop : room.ambientDarkLoop, room.audioHouseSourceObject));
                Assert.False(Playing(lit ? room.ambientDarkLoop : room.ambientLitLoop, room.audioHouseSourceObject));
            }
            Assert.Equal(night.introTextRef.IsValid ? Progression.State.INTRODUCTION : Progression.State.PLAY, State());
            // Only chapter 0 puts the typewriter in its tutorial state and shows the Study key.
            // The state is read through reflection by field name.
            Assert.Equal(n == 0 ? Typewriter.State.TUTORIAL_STARTUP : Typewriter.State.DORMANT, Field(HouseScene.typewriter, "state").GetValue(HouseScene.typewriter));
            Assert.Equal(n == 0, HouseScene.collectibles["Study key"].gameObject.activeSelf);
            // Chapter 0 asks for no pages; the other chapters use the night's pagesToWin.
            Assert.Equal(n == 0 ? 0 : night.pagesToWin, Progression.instance.GetPagesToWin());
        }

        // chapter 1: the intro dialog, counted; the placeholder page; a tap closes it, nothing is picked
        string p = Chapter(1);
        Assert.Contains("Player/UIChair/Dialog/Title: Chapter 1: Lights Out", p);
        Assert.Contains("Dialog/Body: Slappy has torn the pages out of the book.", p);
        Assert.Contains("Dialog/Dialog Button/Text: Let's go", p);
        Assert.Contains("Analytics: NightsStarted {Night_1_StartedCount=1}", p);
        // The pref reads 2 because the loop above already started night 1 once.
        Assert.Equal(2, PlayerPrefs.GetInt("Night_1_StartedCount"));
        Assert.Contains("Player/MagicBook/Pages: 1/ 3", p);
        p = Do("tap Footprints to Hall");
        Assert.Equal(Progression.State.FIRST_ROOM, State());
        Assert.DoesNotContain("Dialog/Title", p);
        Assert.Equal(0, Pnc.GetNumMoves());
        // Once FIRST_ROOM is reached, the same tap moves the state on to PLAY.
        Do("tap Footprints to Hall");
        Assert.Equal(Progression.State.PLAY, State());

        // chapter 3: the dialog button; chapter 2 (no intro) plays at once, doors come back on a retry
        Chapter(3);
        Do("click Dialog Button");
        Assert.Equal(Progression.State.FIRST_ROOM, State());
        Assert.Equal(0, CollectionManager.instance.GetNumCollected("page"));
        // Chapter 2 has no intro, so commands act at once. After the walk, the Kitchen door shows
        // in the print.
        Chapter(2);
        Assert.Contains("Kitchen door", Do("drag -1100 0", "tap Footprints to Kitchen", "wait 3.5"));
        Door door = HouseScene.doors["Kitchen door"];
        // Tapping the door closes it. Retry opens it again and puts the player back at the Sofa in
        // PLAY.
        Do("tap Kitchen door");
        Assert.False(door.open);
        p = Do("click Options Button", "click Retry", "wait 0.2");
        Assert.True(door.open);
        Assert.Contains("View: at Sofa", p);
        Assert.Equal(Progression.State.PLAY, State());
    }

    [Fact]
    public void MovingAndLooking()
    {
        Chapter(2);
        PlayerNode sofa = HouseScene.nodes["Sofa"], foot = HouseScene.nodes["Foot of the stairs"];
        LookyLoo toHall = HouseScene.loos["Footprints to Hall"];
        // Each of these three taps must leave the player at the Sofa: the stairs loo belongs to
        // another node, then the Hall footprints are blacklisted, and then a whitelist holding
        // only the light switch leaves them out.
        Do("tap Stairs up"); // the Hall's loo: not on this node
        Pnc.looBlackList.Add(toHall);
        Do("tap Footprints to Hall");
        Pnc.looBlackList.Clear();
        Pnc.looWhiteList.Add(HouseScene.loos["Living Room light switch"]);
        Do("tap Footprints to Hall");
        Pnc.looWhiteList.Clear();
        Assert.Same(sofa, Pnc.currentNode);
        Assert.Equal(0, Pnc.GetNumMoves());

        // A raw press and release at the loo's screen point, one frame each, moves the player just
        // as a tap command does, and the move counts once.
        Vector3 at = Camera.main.WorldToScreenPoint(toHall.transform.position);
        EngineHost.SetPointer(true, at);
        EngineHost.Frame();
        EngineHost.SetPointer(false, at);
        EngineHost.Frame();
        Assert.Same(foot, Pnc.currentNode);
        Assert.Equal(1, Pnc.GetNumMoves());
        // JustLeft is true on the frame of the move and the next one, and false on the frame
        // after. JustArrived below follows the same two-frame pattern.
        Assert.True(sofa.JustLeft());
        EngineHost.Frame();
        Assert.True(sofa.JustLeft());
        EngineHost.Frame();
        Assert.False(sofa.JustLeft());
        Assert.Contains("View: walking to Foot of the stairs", Do());
        // Frames run until the walk ends, however many it takes.
        while (Pnc.IsPlayerMoving())
            EngineHost.Frame();
        Assert.True(foot.JustArrived());
        EngineHost.Frame();
        Assert.True(foot.JustArrived());
        EngineHost.Frame();
        Assert.False(foot.JustArrived());
        Assert.Equal(foot.transform.position, HouseScene.player.transform.position);

        float yaw = Yaw();
        Do("drag 640 0"); // half the screen width turns the head 45 degrees (left: the house moves with the finger)
        Assert.Equal(-45f, Mathf.DeltaAngle(yaw, Yaw()), 1);
        // With touch reversed, the same drag turns the head 45 degrees the other way, back to the
        // starting heading.
        LevelLogic.instance.SetReverseTouch(true);
        Do("drag 640 0");
        Assert.Equal(0f, Mathf.DeltaAngle(yaw, Yaw()), 1);

        // VR: the gyro turns the head; gazing fills the reticle, then moves
        Chapter(2, "--vr", "true");
        Assert.Equal(CameraController.Mode.VR, HouseScene.cameraController.mode);
        Do("look Footprints to Kitchen");
        Vector3 to = (HouseScene.loos["Footprints to Kitchen"].transform.position - Camera.main.transform.position).normalized;
        Assert.True(Vector3.Dot(Camera.main.transform.forward, to) > 0.99f);
        // Half a second of gaze shows the reticle while the player is still at the Sofa; by 1.1 s
        // in all the player has moved to the Kitchen table.
        Assert.Contains("reticle 5", Do("wait 0.5"));
        Assert.Same(HouseScene.nodes["Sofa"], Pnc.currentNode);
        Do("wait 0.6");
        Assert.Same(HouseScene.nodes["Kitchen table"], Pnc.currentNode);
        // Gazing at the Hall page, which belongs to another node, fills no reticle and makes no
        // move, so the count stays at 1.
        Do("wait 3", "look Hall page"); // another node's loo: no fill
        Assert.DoesNotContain("reticle", Do("wait 1.5"));
        Assert.Equal(1, Pnc.GetNumMoves());
    }

    [Fact]
    public void Pause()
    {
        Chapter(1);
        Do("click Dialog Button");
        // Options pauses both the game and MasterAudio, showing the chapter body and three
        // buttons. Resume returns to the state held before the pause, FIRST_ROOM.
        string p = Do("click Options Button");
        Assert.Equal(Progression.State.PAUSE, State());
        Assert.Contains("Pause Menu/Body: Slappy has torn the pages out of the book.", p);
        Assert.Contains("buttons: Resume, Retry, Main Menu", p);
        Assert.True(MasterAudio.isPaused);
        Do("click Resume");
        Assert.Equal(Progression.State.FIRST_ROOM, State());
        Assert.False(MasterAudio.isPaused);

        // The subtitle shows about 3 s into FIRST_ROOM. Going to background and back pauses the
        // game and hides the subtitle until Resume.
        Assert.Contains("Subtitle/Text: Tap the footprints to leave the living room.", Do("wait 3.2"));
        p = Do("background", "foreground");
        Assert.Equal(Progression.State.PAUSE, State());
        Assert.DoesNotContain("Subtitle/Text", p);
        Assert.Contains("Subtitle/Text: Tap the footprints", Do("click Resume"));
        Assert.Equal(Progression.State.FIRST_ROOM, State());

        // nightDeaths is set through reflection so that its reset to 0 by Retry can be seen. The
        // retry also reopens the intro and counts one more start in the pref.
        Field(Progression.instance, "nightDeaths").SetValue(Progression.instance, 2);
        p = Do("click Options Button", "click Retry", "wait 0.2");
        Assert.Equal(0, Field(Progression.instance, "nightDeaths").GetValue(Progression.instance));
        Assert.Equal(Progression.State.INTRODUCTION, State());
        Assert.Contains("Dialog/Title: Chapter 1", p);
        Assert.Equal(3, PlayerPrefs.GetInt("Night_1_StartedCount"));

        // Main Menu loads MainWithChapters, and the LevelLogic singleton is still there.
        p = Do("click Dialog Button", "click Options Button", "click Main Menu", "wait 0.5");
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
        Assert.Contains("Canvas/ChaptersPanel/Night5/Text: Night 5", p);
        Assert.NotNull(LevelLogic.instance);

        // chapter 5 cannot pause
        p = Do("click Night5", "wait 1.5", "click Dialog Button");
        Assert.DoesNotContain("Options Button", p);
        // Chapter 5 shows no Options button, and going to background and back leaves it in
        // FIRST_ROOM instead of PAUSE.
        Do("background", "foreground", "wait 0.2");
        Assert.Equal(Progression.State.FIRST_ROOM, State());
    }

    [Fact]
    public void Lights()
    {
        Chapter(1);
        Do("click Dialog Button");
        Room living = HouseScene.rooms["Living Room"], landing = HouseScene.rooms["Landing"];
        // The first tap turns the lit room dark and swaps its loops without the switch sound. The
        // second tap plays the switch-on sound and then the lit loop.
        string p = Do("tap Living Room light switch");
        Assert.False(living.Lit);
        Assert.Contains("ArtHouse/Living Room/Dark: dark", p);
        Assert.Contains("MasterAudio: stop Living Room lit loop at Living Room audio", p);
        Assert.Contains("MasterAudio: play Living Room dark loop at Living Room audio", p);
        Assert.DoesNotContain("Light switch on", p);
        p = Do("tap Living Room light switch");
        Assert.True(living.Lit);
        Assert.Contains("ArtHouse/Living Room/Lit: lights on", p);
        // An index above 0 and below the lit loop's index shows that the switch sound both played
        // and came first.
        int on = p.IndexOf("MasterAudio: play Light switch on at Living Room audio");
        Assert.True(on > 0 && on < p.IndexOf("MasterAudio: play Living Room lit loop at Living Room audio"));
        Assert.True(Playing("Living Room lit loop", "Living Room audio"));

        // the Landing is dark, but shares the Hall's stairwell light
        Assert.False(landing.Lit);
        // Without the argument the Landing counts as lit; with true it does not.
        Assert.True(landing.IsLightOn());
        Assert.False(landing.IsLightOn(true));

        // Turning the room's art off drops it from the print; turning it back on restarts its lit
        // loop.
        living.ArtRoomEnable(false);
        Assert.DoesNotContain("ArtHouse/Living Room", Do());
        living.ArtRoomEnable(true);
        Assert.Contains("log: MasterAudio: play Living Room lit loop at Living Room audio", Do());

        // a retry takes a room switched on back to dark, its lit loop stopped
        Chapter(2);
        Do("drag -1100 0", "tap Footprints to Kitchen", "wait 3.5", "tap Kitchen light switch", "click Options Button", "click Retry");
        Assert.False(HouseScene.rooms["Kitchen"].Lit);
        Assert.False(Playing("Kitchen lit loop", "Kitchen audio"));
    }

    [Fact]
    public void NightEvents()
    {
        Chapter(1);
        // Passing true also returns inactive events. Their returned order decides which actions
        // events[0] and events[1] refer to below.
        NightEvent[] events = HouseScene.nights[1].GetComponentsInChildren<NightEvent>(true);
        NightAction hint = events[0].actions[0];
        Room kitchen = HouseScene.rooms["Kitchen"];
        string sub = "Subtitle/Text: Tap the footprints to leave the living room.";
        // The subtitle appears between 2.8 and 3.2 s after the dialog closes. It is still showing
        // after a 5 s pause and after 5 s more of play.
        Assert.DoesNotContain(sub, Do("click Dialog Button", "wait 2.8"));
        Assert.Contains(sub, Do("wait 0.4"));
        Assert.Contains(sub, Do("click Options Button", "wait 5", "click Resume", "wait 5"));
        Assert.False(hint.complete); // 10 s, paused time does not count

        // Walking to the Kitchen moves FIRST_ROOM to PLAY. On arrival the lights go out and a new
        // subtitle replaces the hint, which is then marked complete.
        Do("drag -1100 0", "tap Footprints to Kitchen");
        Assert.Equal(Progression.State.PLAY, State());
        string p = Do("wait 3.5");
        Assert.False(kitchen.Lit);
        Assert.Contains("Subtitle/Text: The kitchen lights just went out.", p);
        Assert.Contains("Subtitle/Text: The kitchen lights just went out.", Do("click Options Button", "click Resume"));
        Assert.True(hint.complete); // replaced
        Assert.False(events[1].actions[1].complete);
        // events[1]'s second action completes 4.2 s later, and 3.1 s after that no subtitle
        // remains.
        Assert.Contains("Subtitle/Text: Find the light switch.", Do("wait 4.2"));
        Assert.True(events[1].actions[1].complete);
        Assert.DoesNotContain("Subtitle/Text", Do("wait 3.1"));

        // once only: lights on, out and back in
        Do("tap Kitchen light switch", "drag 1280 0", "drag 1280 0", "tap Footprints to Living Room", "wait 3.5",
            "drag 1280 0", "drag 1280 0", "tap Footprints to Kitchen", "wait 3.5");
        // Back at the Kitchen table the room is still lit, because the lights-out event did not
        // run a second time.
        Assert.Same(HouseScene.nodes["Kitchen table"], Pnc.currentNode);
        Assert.True(kitchen.Lit);

        // The kitchen page brings the collected count to 2, the placeholder page included, with
        // one page left.
        Assert.Contains("Subtitle/Text: One more page to go.", Do("tap Kitchen page", "wait 0.5"));
        Assert.Equal(2, CollectionManager.instance.GetNumCollected("page"));

        // chapter 2: the hall light flickers after 20 s of random time
        Chapter(2);
        Do("wait 18"); // and 1.5 since the chapter started
        Assert.True(HouseScene.rooms["Hall"].Lit);
        Do("wait 1.5");
        Assert.False(HouseScene.rooms["Hall"].Lit);
        Do("wait 18.5"); // then again, 20 to 30 s later
        Assert.False(HouseScene.rooms["Hall"].Lit);
        Do("wait 11");
        Assert.True(HouseScene.rooms["Hall"].Lit);
    }

    [Fact]
    public void AndroidBack()
    {
        // On Android, Escape does nothing while the intro dialog is open. During play it opens the
        // pause menu, from the pause menu it goes back to the chapters scene, and there it asks
        // the host to quit.
        Chapter(1, "--platform", "Android");
        Assert.Equal(Progression.State.INTRODUCTION, State());
        Do("key Escape");
        Assert.Equal(Progression.State.INTRODUCTION, State());
        Assert.Contains("Pause Menu/Body", Do("click Dialog Button", "key Escape", "wait 0.1"));
        Assert.Equal(Progression.State.PAUSE, State());
        Assert.Contains("Night1", Do("key Escape", "wait 0.5"));
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
        Do("key Escape");
        Assert.True(EngineHost.quitRequested);
    }
}
