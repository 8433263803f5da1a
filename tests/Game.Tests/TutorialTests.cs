/*
 * Drives chapter 0's tutorial through the host's text commands and checks the screen print, the
 * audio log lines, outline colours and the Typewriter's private state after each step. Each test
 * starts a fresh device through Play.Chapter, then moves the player with Pick, which turns the
 * camera toward a loo with a drag when needed and then taps it. Step reads the Typewriter's step
 * by reflection, so every assertion on a step depends on that field's name. Hiding needs a finger
 * held down over time, so those phases use EngineHost.SetPointer and EngineHost.Run instead of
 * commands.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;
using S = Typewriter.State;

/// <summary>The tutorial (chapter 0, run by the Typewriter), driven through the host's commands.</summary>
public class TutorialTests
{
    /// <summary>
    /// Used only by DormantOnOtherNights, to ask whether a loo is on the pick blacklist.
    /// </summary>
    private static PlayerNodeController Pnc { get { return PlayerNodeController.instance; } }

    private static S Step()
    {
        // Reflection on the non-public instance field "state"; if the field is renamed, GetField
        // returns null and the next line throws NullReferenceException.
        FieldInfo f = typeof(Typewriter).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic);
        return (S)f.GetValue(HouseScene.typewriter);
    }

    // Turns the head to the loo with a drag (unless it is in front already), taps it, then waits.
    private static string Pick(string name, string wait = "0.1")
    {
        Transform cam = Camera.main.transform;
        Vector3 d = HouseScene.loos[name].transform.position - cam.position;
        // Signed shortest turn from the camera's heading to the loo's horizontal direction, in
        // degrees; with the camera at 350 and the loo at 10, DeltaAngle gives 20.
        float yaw = Mathf.DeltaAngle(cam.rotation.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
        // Unity's eulerAngles.x grows when looking down, so the loo's elevation is negated and the
        // current tilt, mapped into -180..180, is taken off; a loo 10 degrees up with the camera
        // at x 350 (up 10) gives -10 - (-10) = 0.
        float pitch = -Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg - Mathf.DeltaAngle(0, cam.rotation.eulerAngles.x);
        // Converts degrees to drag pixels at Screen.width / 90 per degree; on a 1920 wide screen
        // that is about 21.3 pixels per degree.
        float px = Screen.width / 90f;
        // Skips the drag when yaw and pitch together are within 5 degrees, e.g. yaw 3 and pitch
        // 1.5.
        if (Mathf.Abs(yaw) + Mathf.Abs(pitch) > 5)
            Do(string.Format(CultureInfo.InvariantCulture, "drag {0:0} {1:0}", -yaw * px, pitch * px));
        // The wait lets the walk or the step's transition finish before the caller checks the
        // print.
        return Do("tap " + name, "wait " + wait);
    }

    private static Color Outline(string loo)
    {
        // Reads the renderer's property block rather than its material, so only an outline colour
        // set through a block shows here; the tests take Color.clear to mean no outline.
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        HouseScene.loos[loo].GetComponent<Renderer>().GetPropertyBlock(block);
        return block.GetColor("_OutlineColor");
    }

    // Chapter 0 up to the monster's entrance: desk, typewriter, ink, typewriter, closet.
    private static string ToCloset()
    {
        Chapter(0);
        Pick("Footprints to desk", "1.5");
        Pick("Typewriter", "1.5");
        Pick("Ink bottle", "1");
        Pick("Typewriter", "1.5");
        Pick("Back from the desk", "1.5");
        // The closet tap starts the monster's entrance, which Sequence shows as SLAPPY_ENTRANCE;
        // callers decide whether to hold the pointer from here.
        return Pick("Hide in the closet", "1.5");
    }

    [Fact]
    public void Sequence()
    {
        string p = Chapter(0);
        Assert.Contains("Subtitle/Text: Tap the footprints to walk.", p);
        Assert.Contains("View: at Study middle; can pick: Footprints to desk\n", p);
        Assert.Contains("Study door/State: closed, locked", p);
        Assert.Contains("log: MasterAudio: play Typewriter ding at Typewriter", Pick("Footprints to desk"));
        // Pick already waited 0.1 s, so this checks that no repeat ding has come by 3.6 s; the
        // next wait checks that one has by 4.4 s.
        Assert.DoesNotContain("Typewriter ding", Do("wait 3.5"));
        p = Do("wait 0.8"); // the ding (1 s) and timeBetweenBeckoningVO (3 s)
        Assert.Contains("log: MasterAudio: play Typewriter ding at Typewriter", p);
        Assert.Contains("Subtitle/Text: Something is ringing on the desk.", p);
        // The ink drawer's outline stays clear until the ink step begins, is set there, and is
        // cleared once the bottle is picked.
        Assert.Equal(Color.clear, Outline("Ink drawer"));

        p = Pick("Typewriter");
        Assert.Contains("log: MasterAudio: play VO tutorial back story", p);
        Assert.Contains("Typewriter page: The page reads", p);
        // While the back story plays, nothing can be picked.
        Assert.Contains("can pick: nothing", p);
        p = Do("wait 1.5");
        Assert.Contains("Subtitle/Text: The typewriter is out of ink.", p);
        Assert.Contains("can pick: Ink drawer, Ink bottle\n", p);
        Assert.NotEqual(Color.clear, Outline("Ink drawer"));
        Assert.Contains("Subtitle/Text: Give the typewriter its ink.", Pick("Ink bottle", "1"));
        Assert.Equal(Color.clear, Outline("Ink drawer"));
        Assert.Contains("log: MasterAudio: play VO ink restored", Pick("Typewriter"));
        Assert.Contains("Subtitle/Text: Someone is coming! Hide in the closet.", Do("wait 1.5"));

        Pick("Back from the desk", "1.5");
        Assert.Contains("Subtitle/Text: Hold your finger down to hide.", Pick("Hide in the closet", "1.5"));
        Assert.Equal(S.SLAPPY_ENTRANCE, Step());
        // Any held point counts as hiding; the same center point is released further down.
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        EngineHost.SetPointer(true, center);
        // 2.5 s of holding keeps the player hidden with the door opening; 2.5 s more reaches the
        // monologue; 6 s more lets it end and the door close.
        EngineHost.Run(2.5f);
        p = Do();
        Assert.Contains("Subtitle/Text: Keep holding...", p);
        Assert.Contains("Study door/State: open, locked", p);
        EngineHost.Run(2.5f);
        Assert.Equal(S.SLAPPY_MONOLOG, Step());
        EngineHost.Run(6f);
        p = Do();
        Assert.Contains("log: MasterAudio: play VO slappy books", p);
        Assert.Contains("Subtitle/Text: He is gone. Let go.", p);
        Assert.Contains("Study door/State: closed, locked", p);
        EngineHost.SetPointer(false, center);
        // After the finger is lifted, 3.5 s brings the next instruction.
        Assert.Contains("Subtitle/Text: Find the book in the desk.", Do("wait 3.5"));

        Pick("Out of the closet", "1.5");
        Assert.Contains("can pick: Book drawer,", Pick("Footprints to desk", "1.5"));
        Assert.Contains("Subtitle/Text: A page flew into the fireplace.", Pick("Book drawer", "1"));
        Pick("Back from the desk", "1.5");
        Assert.DoesNotContain("Study key", Pick("Footprints to fireplace", "1.5")); // not yet
        // Picking the page in the fireplace before the light is on only gives a hint.
        Assert.Contains("Subtitle/Text: It is too dark. Turn on the light.", Pick("Study page", "1"));
        Pick("Back from the fireplace", "1.5");
        Assert.Contains("Subtitle/Text: Find the key to the study.", Pick("Study light switch", "1"));
        Pick("Footprints to fireplace", "1.5");
        Assert.Contains("Subtitle/Text: Unlock the door.", Pick("Study key", "1"));
        Assert.Equal(S.GET_OUT, Step());
        Assert.DoesNotContain("Leave the study", Pick("Back from the fireplace", "1.5")); // the door, not the way out
        p = Pick("Study door", "1");
        Assert.Contains("log: MasterAudio: play VO room exit", p);
        Assert.Contains("Dialog/Title: Chapter 1: Lights Out", p);
        // Leaving through the study door ends the tutorial: the night index moves to 1 and the
        // Typewriter goes dormant.
        Assert.Equal(1, Progression.instance.GetNightIndex());
        Assert.Equal(S.DORMANT, Step());
    }

    [Fact]
    public void CaughtDuringTheEntrance()
    {
        ToCloset();
        // Without holding, 4 s into the entrance the monster's jump scare camera is on and play
        // has stopped.
        Do("wait 4");
        Assert.True(HouseScene.monsters[Monster.Type.Slappy].jumpScareCam.gameObject.activeSelf);
        Assert.False(Progression.instance.IsPlaying());
        // 1.6 s later the tutorial rewinds to WARNING: the ink restored voice plays again, the
        // player is back at Study middle with the door closed and is no longer caught.
        string p = Do("wait 1.6");
        Assert.Equal(S.WARNING, Step());
        Assert.Contains("log: MasterAudio: play VO ink restored", p);
        Assert.Contains("View: at Study middle", p);
        Assert.Equal(HouseScene.nodes["Study middle"].transform.position, HouseScene.player.transform.position);
        Assert.Contains("Study door/State: closed, locked", p);
        Assert.False(HouseScene.player.IsCaught());
        Assert.Contains("Subtitle/Text: Someone is coming! Hide in the closet.", Do("wait 1.2"));
        Assert.Contains("Subtitle/Text: Hold your finger down to hide.", Pick("Hide in the closet", "1.5"));
        Assert.Equal(S.SLAPPY_ENTRANCE, Step());
        Do("wait 4"); // not hiding again: caught again
        Assert.True(HouseScene.player.IsCaught());
    }

    [Fact]
    public void PauseReturnsToTheStep()
    {
        Chapter(0);
        Pick("Footprints to desk", "1.5");
        Pick("Typewriter");
        // Opening the options pauses the Typewriter and stops the back-story voice.
        string p = Do("click Options Button", "wait 0.1");
        Assert.Equal(S.PAUSED, Step());
        Assert.Contains("log: MasterAudio: stop VO tutorial back story", p);
        // The pause holds: 3 s later the step is still PAUSED.
        Do("wait 3");
        Assert.Equal(S.PAUSED, Step());
        // Resume plays the voice again and returns to the step that was paused.
        Assert.Contains("log: MasterAudio: play VO tutorial back story", Do("click Resume", "wait 0.1"));
        Assert.Equal(S.BACK_STORY, Step());
        Assert.Contains("Subtitle/Text: The typewriter is out of ink.", Do("wait 1.5"));
        Assert.Equal(S.WAIT_FOR_INK, Step());
        Assert.Contains("can pick: Typewriter", Pick("Ink bottle", "1")); // blacklisted twice, freed once

        // a pause during the monster's monologue stops its voice; on resume the step runs once again
        ToCloset();
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        EngineHost.SetPointer(true, center);
        // 5.8 s of holding passes the entrance and reaches the monologue.
        EngineHost.Run(5.8f);
        Assert.Equal(S.SLAPPY_MONOLOG, Step());
        Assert.Contains("log: MasterAudio: stop VO slappy books", Do("click Options Button", "wait 1", "click Resume"));
        EngineHost.Run(8f);
        // Exactly one line of the print after resuming names the play of the monologue voice.
        Assert.Single(Do().Split('\n'), l => l.Contains("play VO slappy books"));
        EngineHost.SetPointer(false, center);

        // a retry from here starts the tutorial over with the typewriter usable again
        Do("click Options Button", "click Retry", "wait 0.5");
        Pick("Footprints to desk", "1.5");
        Pick("Typewriter", "0.1");
        // After the retry, the typewriter can be picked again and starts the back story.
        Assert.Equal(S.BACK_STORY, Step());
    }

    [Fact]
    public void DormantOnOtherNights()
    {
        Chapter(1);
        // Two passes: once on entering chapter 1 and once after the Retry restart at the end of
        // the first pass.
        for (int i = 0; i < 2; i++)
        {
            Typewriter t = HouseScene.typewriter;
            Assert.Equal(S.DORMANT, Step());
            Assert.False(t.enabled);
            foreach (string loo in new[] { "Typewriter", "Ink drawer", "Study key" })
                Assert.True(Pnc.BlackListed(HouseScene.loos[loo]));
            Assert.False(HouseScene.loos["Study key"].gameObject.activeSelf);
            // The ink drawer's outline component stays disabled on these nights.
            Assert.False(t.inkDrawerLookyLoo.outlineBlinger.enabled);
            Assert.Equal(Color.clear, Outline("Typewriter"));
            Do("click Dialog Button", "click Options Button", "click Retry", "wait 0.5"); // Restart: dormant again
        }
    }
}
