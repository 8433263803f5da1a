/*
 * Exercises the page-collecting book, the book-complete capture, the win screen and the move to
 * the next chapter by driving the host's house scene with text commands. The class's own Do hides
 * the statically imported Play.Do, so every command here also appends its print to `seen`; Chapter
 * resets that record and starts a fresh device, so each test must call Chapter before relying on
 * `seen`. Pick aims at a target, taps it and lets time pass, and CollectChapter2 chains such picks
 * into chapter 2's full route.
 */
using DALVERO.Core;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Pages, the book, winning a chapter and moving on, played through the host's house scene.</summary>
public class PagesTests
{
    /// <summary>
    /// Shared by all tests in the class; only Chapter clears it, so it holds everything printed
    /// since the latest Chapter call.
    /// </summary>
    private static string seen = "";

    // Play's Do, keeping what was printed since the chapter started.
    private static string Do(params string[] commands)
    {
        // Must name Play explicitly: an unqualified Do would call this method again and never
        // return.
        string print = Play.Do(commands);
        seen += print;
        return print;
    }

    // A device that has reached chapter `furthest`, aiming by looking (GyroFullScreen), in chapter n.
    private static string Chapter(int n, int furthest = 5)
    {
        // Play.Device runs this between its two host starts and saves the prefs, so the second
        // start reads these values.
        Device(() =>
        {
            PlayerPrefs.SetInt("FurthestLevel", furthest);
            PlayerPrefs.SetInt("ControlMode", 2);
        });
        // Cleared before the night button is clicked, so the chapter's own first print is kept.
        seen = "";
        return Do("click Night" + n, "wait 1.5");
    }

    private static string Pick(string loo, float wait = 0f)
    {
        // Returns only this call's print; a default wait of 0 still issues a wait command.
        return Do("look " + loo, "tap " + loo, "wait " + wait);
    }

    private static Collectible Page(string name)
    {
        return HouseScene.collectibles[name];
    }

    [Fact]
    public void CollectingPages()
    {
        Chapter(1);
        Animator anim = HouseScene.book.GetComponentInChildren<Animator>();
        string p = Do("click Dialog Button", "wait 2"); // a night event lifts the book, another drops it
        Assert.DoesNotContain("MagicBook/Pages", p);
        // The book's last animator trigger shows its final state after the lift and drop events.
        Assert.Equal("OpenForward", anim.triggers[anim.triggers.Count - 1]);
        Assert.Contains("Pages: 1/ 3", Do("wait 3.5")); // the placeholder page counts

        Pick("Footprints to Kitchen", 3.5f);
        p = Pick("Kitchen page");
        // Checked straight after the tap, before any wait lets the book take it.
        Assert.True(Page("Kitchen page").isWaitingForBook); // the book rises first
        p += Do("wait 0.5");
        Assert.Contains("play Book open", p);
        Assert.Contains("Analytics: Kitchen page_CollectTime {TimeElapsed=", p);
        Assert.Contains("play Book collect", p);
        // Two: the placeholder page plus the Kitchen's.
        Assert.Equal(2, CollectionManager.instance.GetNumCollected("page"));
        // Still open 3.2 s later; the next half second brings the close, which brackets the
        // three-second delay.
        Assert.DoesNotContain("Pages:", Do("wait 3.2"));
        p = Do("wait 0.5"); // closed three seconds after the page went in
        Assert.Contains("play Book close", p);
        Assert.Contains("Player/MagicBook/Pages: 2/ 3", p);

        // two pages handed over in one frame: the one still waiting is collected at once
        Chapter(2);
        Page("Hall page").GiveToBook();
        Page("Landing page").GiveToBook();
        // The first handover is collected at once, while the second waits for the book.
        Assert.True(Page("Hall page").collected && Page("Landing page").isWaitingForBook);
        Do("wait 0.6");
        Assert.True(Page("Landing page").collected);
    }

    [Fact]
    public void CompleteBook()
    {
        // Furthest level 2, so winning this chapter later raises it to 3.
        Chapter(2, 2);
        CollectChapter2();
        string p = Do();
        Assert.Contains("Subtitle/Text: The book is complete!", p);
        // Checked against `seen` because the line starts during the last pick, before this Do.
        Assert.Contains("play VO book complete at Head", seen);
        Assert.Contains("MagicBook/Glow: the book glows", p);
        Assert.Contains("The book is complete!", Do("wait 4.8"));
        Assert.Equal(Progression.State.PLAY, State());
        p = Do("wait 0.3"); // the line has ended: the capture begins
        Assert.DoesNotContain("The book is complete", p);
        Assert.Equal(Progression.State.CAPTURING, State());
        // Across the whole chapter's print, the line played exactly once.
        Assert.Single(seen.Split('\n'), l => l.Contains("VO book complete"));

        // the tutorial starts without the book; its "book" item brings it out
        Chapter(0);
        Assert.False(HouseScene.book.gameObject.activeSelf);
        Page("Book drawer").Collect();
        Do("wait 0.1");
        Assert.True(HouseScene.book.gameObject.activeSelf);
    }

    [Fact]
    public void LooseCollectibles()
    {
        Chapter(2);
        // Inactive, with the layer, collider and LookyLoo of a collectible, so copies can be
        // spawned and then picked by the name "Loose page".
        GameObject template = new GameObject("Loose page");
        template.SetActive(false);
        template.layer = LayerMask.NameToLayer("LookyLoo");
        template.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        template.AddComponent<LookyLoo>().type = LookyLoo.LookyLooType.COLLECTIBLE;
        template.AddComponent<Collectible>();
        Vector3 at = HouseScene.nodes["Sofa"].transform.position + new Vector3(1.2f, 0.8f, 0.5f);

        // dropped, picked up: it goes back to its pool
        Collectible loose = PoolObject.Spawn(template, at, Quaternion.identity, null).GetPoolObject<PoolObject>().GetComponent<Collectible>();
        // Registered with both Progression and the player's active nodes before it can be picked.
        Progression.instance.AddLooseCollectible(loose);
        PlayerNodeController.instance.AddToActiveNodes(loose.GetComponent<LookyLoo>());
        Pick("Loose page", 1f);
        Assert.Equal(1, CollectionManager.instance.GetNumCollected("page"));
        Assert.False(loose.gameObject.activeSelf);
        // Spawning again returns the very same object, which shows pickup returned it to the pool.
        Assert.Same(loose.gameObject, PoolObject.Spawn(template, at, Quaternion.identity, null).gameObject);

        // left lying when the chapter restarts: the pooled one is despawned, the other hidden
        GameObject plain = UnityEngine.Object.Instantiate(template);
        // Instantiated rather than spawned, so it has no pool to go back to.
        plain.SetActive(true);
        Progression.instance.AddLooseCollectible(loose);
        Progression.instance.AddLooseCollectible(plain.GetComponent<Collectible>());
        Do("click Options Button", "click Retry", "wait 0.2");
        Assert.Equal(Progression.State.PLAY, State());
        Assert.False(loose.gameObject.activeSelf || plain.activeSelf);
        Assert.Same(loose.gameObject, PoolObject.Spawn(template, at, Quaternion.identity, null).gameObject);
        // The restart puts the chapter's own pages back.
        Assert.True(Page("Hall page").gameObject.activeSelf);
    }

    // Chapter 2: the Hall's, the Landing's and the Bedroom's pages.
    private static void CollectChapter2()
    {
        Pick("Footprints to Hall", 3.5f);
        Pick("Hall page");
        Pick("Stairs up", 2f);
        // Order matters: the Landing's page arrives while the book still holds the Hall's, so the
        // book does not open a second time.
        Assert.DoesNotContain("play Book open", Pick("Landing page")); // the book still holds the Hall's
        Pick("Footprints to Bedroom", 3.5f);
        Pick("Bedroom page", 0.5f);
    }

    [Fact]
    public void WinningAChapter()
    {
        Chapter(2, 2);
        CollectChapter2();
        // The 4.8 s plus 0.3 s that CompleteBook waits for the line to end.
        string p = Do("wait 5.1"); // the book-complete line first
        Assert.Equal(Progression.State.CAPTURING, State());
        Assert.Contains("MagicBook/Book/Capture effect", p);
        p = Do("wait 5");
        Assert.Contains("MagicBook/Book/Captured Slappy: Slappy's head sinks into the book", p);
        Do("wait 3");
        Assert.True(CameraController.instance.BloomAmount > 0);
        // The captured effect is gone 2.5 s later, while the state stays CAPTURING until 1.5 s
        // further on.
        Assert.DoesNotContain("Captured Slappy", Do("wait 2.5"));
        Do("wait 1.2");
        Assert.Equal(Progression.State.CAPTURING, State());
        p = Do("wait 0.3");
        // 5 + 3 + 2.5 + 1.2 + 0.3 = 12 s after the capture began.
        Assert.Equal(Progression.State.VICTORY, State());
        Assert.Contains("Win Screen/Title: Chapter 2: Upstairs: complete", p);
        Assert.Contains("Win Screen/Body: You made it through the night.", p);
        Assert.DoesNotContain("Subtitle", p);
        Assert.Contains("Subtitle/Text: Slappy is trapped in the book... for now.", Do("wait 1.2")); // a victory event
        p = Do("wait 5");
        Assert.DoesNotContain("Subtitle", p); // gone after its 5 s, the win screen still waits
        Assert.Contains("Win Screen/Title", p);
        // The victory event's first action is marked complete once its 5 s subtitle ends.
        Assert.True(HouseScene.nights[2].transform.Find("Victory line").GetComponent<NightEvent>().actions[0].complete);
        Assert.Contains("Body: But Slappy is still out there...", Do("click Next"));
        Do("click Next", "wait 2.8");
        Assert.Equal(Progression.State.VICTORY, State());
        Do("wait 0.3");
        // Two Next clicks and 3.1 s later the chapter index has moved from 2 to 3.
        Assert.Equal(3, Progression.instance.GetNightIndex());
        Assert.Contains("Analytics: ChapterTwoComplete {current=2, furthest=2}", seen);
        Assert.Contains("Analytics: ChapterTwoDeathsTotal {Deaths=0}", seen);
        // The completed chapter's number is registered with FuseSDK.
        Assert.Contains(2, FuseSDK.registeredLevels);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(3, PlayerPrefs.GetInt("FurthestLevel"));
    }

    [Fact]
    public void CatchingTheBlueGnome()
    {
        Chapter(4);
        Do("click Dialog Button");
        Pick("Footprints to Living Room", 3.5f);
        Pick("Footprints to Hall", 3.5f);
        Pick("Stairs up", 2f);
        Pick("Footprints to Bedroom", 3.5f);
        Pick("Blue Gnome");
        Monster gnome = HouseScene.monsters[Monster.Type.BlueGnome];
        Assert.False(gnome.gameObject.activeSelf);
        // Caught rather than merely hidden: night 4 records the capture.
        Assert.True(HouseScene.nights[4].MonsterCaptured(gnome));
        Assert.DoesNotContain("Gnome marker", Do("click Options Button"));
    }

    [Fact]
    public void TheLastChapters()
    {
        // Furthest level 4, so both saved levels become 5 when this chapter is won.
        Chapter(4, 4);
        Do("click Dialog Button");
        Pick("Footprints to Living Room", 3.5f);
        CollectChapter2();
        // 17.4 s after the last page: the complete line and the capture, then the state is
        // VICTORY.
        Do("wait 17.4");
        Assert.Equal(Progression.State.VICTORY, State());
        Assert.DoesNotContain("Win Screen", Do("wait 1.8")); // a fade to bloom instead
        string p = Do("wait 0.4");
        Assert.Contains("Dialog/Title: Chapter 5: The Last Night", p);
        Assert.Contains("Analytics: ChapterFourComplete {current=4, furthest=4}", seen);
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(5, PlayerPrefs.GetInt("FurthestLevel"));

        // the last night ends at dawn: NextNight moves on, past the last chapter to the menu
        Do("click Dialog Button", "wait 6.5");
        // The 50 s wait and 37 s of holding the finger down hide the player until the night's dawn
        // ends it.
        Pick("Hide behind the sofa", 50f);
        EngineHost.SetPointer(true, new Vector2(640, 360)); // hiding from Slappy
        EngineHost.Run(37);
        EngineHost.SetPointer(false, new Vector2(640, 360));
        p = Do("wait 0.1");
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
        Assert.Contains("Analytics: ChapterFiveComplete {current=5, furthest=5}", p);
        // Only the part after "buttons:" is searched, so the match is a menu button.
        Assert.Contains("Night5", p.Substring(p.IndexOf("buttons:")));
        // Past the last chapter the current level is reset to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
    }
}
