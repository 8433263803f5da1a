using DALVERO.Core;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Hints and the chair dialog's page map, driven through the host's house scene.</summary>
public class HintTests
{
    // In chapter n, its intro dialog closed when it has one.
    private static void Chapter(int n)
    {
        Play.Chapter(n);
        Do(HouseScene.nights[n].introTextRef.IsValid ? "click Dialog Button" : "wait 0");
    }

    private static LocalizedStringEntry Entry(string text)
    {
        return GameHost.Str(text).As<LocalizedStringEntry>();
    }

    [Fact]
    public void HintAfterWaitWithoutAFind()
    {
        Play.Chapter(1); // its intro dialog open
        Do("wait 95"); // the intro dialog: not play
        Assert.Equal(Progression.State.INTRODUCTION, State());
        Assert.DoesNotContain("Hint", Do("click Dialog Button", "wait 89"));

        // the closest page is on the player's floor: its room's hint
        string p = Do("wait 2");
        Assert.Contains("log: MasterAudio: play Hint Kitchen", p);
        Assert.Contains("Player/UIChair/Hint: A page is hidden in the Kitchen.", p);
        Assert.DoesNotContain("play Hint", Do("click Options Button", "wait 100", "click Resume")); // paused

        // finding a page starts the wait again; then only the Bedroom's page is left, upstairs
        Do("wait 80", "drag -1100 0", "tap Footprints to Kitchen", "wait 3.5", "tap Kitchen light switch");
        Assert.DoesNotContain("play Hint", Do("tap Kitchen page", "wait 86"));
        p = Do("wait 5");
        Assert.Contains("log: MasterAudio: play Hint upstairs", p);
        Assert.Contains("Player/UIChair/Hint: Try upstairs.", p);
        Assert.DoesNotContain("play Hint", Do("wait 87"));
        Assert.Contains("play Hint upstairs", Do("wait 3"));

        // chapter 4: with every page found, the blue gnome upstairs still gets a hint, until it is caught
        Chapter(4);
        foreach (Collectible c in HouseScene.collectibles.Values)
            c.collected = true;
        Assert.Contains("play Hint upstairs", Do("wait 91"));
        Progression.instance.CaptureMonster(HouseScene.monsters[Monster.Type.BlueGnome]);
        Assert.DoesNotContain("play Hint", Do("wait 91"));
    }

    [Fact]
    public void OneCollectEventAfterReturningToTheMenu()
    {
        Chapter(1); // its placeholder page is collected on every load
        Do("click Options Button", "click Main Menu", "wait 0.5", "click Night1", "wait 1.5");
        Assert.Equal(2, UnityEngine.Analytics.Analytics.events.FindAll(e => e.Key == "fakeTutorialPage_CollectTime").Count);
    }

    [Fact]
    public void MapMarkers()
    {
        Chapter(1);
        string p = Do("click Options Button");
        Assert.Contains("Page Map/Kitchen page marker: page", p);
        Assert.Contains("Page Map/Bedroom page marker: page", p);
        Assert.DoesNotContain("Hall page marker", p);
        Assert.DoesNotContain("Gnome marker", p);
        Assert.Contains("Page Map/Ground Floor map: Ground Floor", p);
        Assert.Contains("Page Map/Upper Floor map: Upper Floor", p);
        Assert.DoesNotContain("greyed", p);
        Assert.DoesNotContain("Page Map", Do("click Resume"));

        Do("drag -1100 0", "tap Footprints to Kitchen", "wait 3.5", "tap Kitchen light switch", "tap Kitchen page", "wait 1");
        p = Do("click Options Button");
        Assert.DoesNotContain("Kitchen page marker", p);
        Assert.Contains("Page Map/Bedroom page marker: page", p);

        // chapter 3 has no page upstairs: that floor is greyed
        Chapter(3);
        p = Do("click Options Button");
        Assert.Contains("Page Map/Hall page marker: page", p);
        Assert.Contains("Page Map/Upper Floor map (greyed): Upper Floor (nothing tonight)", p);
        Assert.DoesNotContain("Upper Floor map: ", p);

        // chapter 4: the blue gnome's marker, until it is caught
        Chapter(4);
        Assert.Contains("Page Map/Gnome marker: blue gnome", Do("click Options Button"));
        Progression.instance.CaptureMonster(HouseScene.monsters[Monster.Type.BlueGnome]);
        Assert.DoesNotContain("Gnome marker", Do("click Resume", "click Options Button"));
    }

    [Fact]
    public void DialogTextsAndButtons()
    {
        Play.Chapter(1); // its intro dialog open
        ChairDialog d = HouseScene.dialog;
        int calls = 0;
        d.SetButtonAction(() => calls += 1);
        d.SetButtonAction(() => calls += 10); // replaces
        d.SetButtonAction(() => calls += 100, 1); // no such buttons
        d.SetButtonAction(() => calls += 100, -1);
        d.SetButtonLabel(Entry("Ignored"), 1);
        d.SetTitle(Entry("A note"));
        d.SetBody(Entry("Someone left it on the chair."));
        d.SetButtonLabel(Entry("Read it"));
        string p = Do("wait 0");
        Assert.Contains("Player/UIChair/Dialog/Title: A note", p);
        Assert.Contains("Player/UIChair/Dialog/Body: Someone left it on the chair.", p);
        Assert.Contains("Player/UIChair/Dialog/Dialog Button/Text: Read it", p);
        Assert.DoesNotContain("Ignored", p);
        Do("click Dialog Button");
        Assert.Equal(10, calls);
        Assert.Equal(Progression.State.INTRODUCTION, State()); // the intro's Resume was replaced

        d.Clear();
        p = Do("click Dialog Button");
        Assert.DoesNotContain("Player/UIChair/Dialog/", p);
        Assert.Equal(10, calls);
        Assert.Equal(Progression.State.INTRODUCTION, State());
    }
}
