/*
 * Drives the main menu end to end through GameHost: it starts the game with command-line options,
 * runs text commands and checks the printed screen, saved PlayerPrefs and LevelLogic's private
 * state. Commands include "click", "tap", "wait", "key" and "look". Start gives each device a new
 * save folder under the temp "menutests" folder. Restart reuses that folder, so values saved with
 * Save carry into the next run, while statics persist across both. Print fails on any recorded
 * engine exception and adds every screen to seen, which the Offers test searches for ad-zone
 * messages from earlier screens.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using DALVERO.Core;
using Xunit;

/// <summary>The menu's jobs, driven through the host's scene and commands.</summary>
public class MenuTests
{
    /// <summary>
    /// The root for all save folders; the constructor removes it before each test.
    /// </summary>
    private static readonly string saves = Path.Combine(Path.GetTempPath(), "menutests");
    private static string dir;
    private static string seen = ""; // every screen printed since Start

    /// <summary>
    /// Fails the test at once if the engine recorded an exception, then keeps the screen in seen
    /// for later checks across screens.
    /// </summary>
    private static string Print()
    {
        string print = GameHost.ScreenPrint();
        Assert.Empty(EngineHost.exceptions);
        seen += print;
        return print;
    }

    /// <summary>
    /// xUnit builds a new instance per test, so every test begins without save folders from earlier
    /// runs.
    /// </summary>
    public MenuTests()
    {
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
    }

    // A fresh device with its own save folder; extra options as GameHost.Start takes them.
    private static void Start(params string[] options)
    {
        seen = "";
        // The folder name is a new GUID, so saved values from an earlier Start are not read by
        // this device.
        dir = Path.Combine(saves, Guid.NewGuid().ToString("N"));
        Restart(options);
    }

    // Starts again on the same save folder (a new process, as far as the game knows, but for statics).
    private static void Restart(params string[] options)
    {
        // The arguments are "--data", the folder, then the options. For example, Restart("--vr",
        // "true") passes ["--data", dir, "--vr", "true"].
        string[] args = new string[options.Length + 2];
        args[0] = "--data";
        args[1] = dir;
        options.CopyTo(args, 2);
        GameHost.Start(args);
    }

    private static void Save(string key, int value)
    {
        // PlayerPrefs.Save writes the value out before a Restart reads the same folder.
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    private static object Field(object target, string name)
    {
        // Accepts a Type for a static field, read with a null instance, or an object for an
        // instance field, public or not.
        Type type = target as Type ?? target.GetType();
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .GetValue(target is Type ? null : target);
    }

    private static CameraController.Mode Mode()
    {
        return (CameraController.Mode)Field(LevelLogic.instance, "mode");
    }

    private static string Buttons()
    {
        // Returns the screen from "buttons:" on. A screen without that marker makes Substring
        // throw, because IndexOf returns -1.
        string print = Print();
        return print.Substring(print.IndexOf("buttons:"));
    }

    [Fact]
    public void MenuStart()
    {
        // The once-per-process system setup is guarded by this static flag. Clearing it makes the
        // next Start print SystemInfo and choose a quality level again.
        FieldInfo initialized = typeof(LevelLogic).GetField("systemInitialized", BindingFlags.Static | BindingFlags.NonPublic);
        initialized.SetValue(null, false);
        Start("--language", "French");
        string print = Print();
        Assert.Contains("SystemInfo.systemMemorySize: 2048", print);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(CameraController.Mode.TouchOnly, Mode());
        Assert.Contains("[French logo]", print);
        Assert.DoesNotContain("[English logo]", print);
        Assert.True(PreseedManager.instance.IsPreseeded);

        // These values are saved and then the game restarts as Russian. The screen falls back to
        // the English logo, ControlMode and RecordScare read back as 0, and FurthestLevel 2 offers
        // Night2 but not Night3.
        Save("ControlMode", 1);
        Save("RecordScare", 1);
        Save("FurthestLevel", 2);
        Restart("--language", "Russian");
        print = Print();
        Assert.DoesNotContain("SystemInfo", print); // once per process
        Assert.Contains("[English logo]", print);
        Assert.Equal(CameraController.Mode.TouchOnly, Mode());
        Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("RecordScare"));
        Assert.Contains("Night2", Buttons());
        Assert.DoesNotContain("Night3", Buttons());
        Restart("--language", "ChineseTraditional");
        Assert.Contains("[Chinese logo]", Print());

        Save("ControlMode", 1);
        // With --vr true, a saved ControlMode of 1 starts the camera in VR.
        Restart("--vr", "true");
        Assert.Equal(CameraController.Mode.VR, Mode());
        // VR mode is turned off in the SDK and a level is loaded, then ControlMode 1 is saved
        // again. Returning to the menu still gives VR mode.
        Merge.MSDK.VRMode = false;
        Application.LoadLevel("BurkesHouse");
        EngineHost.Frame();
        Save("ControlMode", 1);
        Application.LoadLevel("MainWithChapters");
        EngineHost.Run(0.1f);
        Assert.Equal(CameraController.Mode.VR, Mode()); // back from a level

        // Either 512 MB of memory, or Android with OpenGL ES 2.0, lowers the quality to 0 from the
        // default device's 1. The flag is cleared each time so the setup runs again.
        foreach (string[] device in new[] { new[] { "--memory", "512" }, new[] { "--platform", "Android", "--gpu", "OpenGL ES 2.0" } })
        {
            initialized.SetValue(null, false);
            Start(device);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
        }
    }

    [Fact]
    public void Options()
    {
        Start();
        GameHost.Execute("click Options");
        // The options list leaves out the current mode.
        Assert.Contains("buttons: VR, Look,", Buttons()); // Touch is the current mode
        GameHost.Execute("click Look");
        // Look saves 2 and Touch saves 0, each with its own analytics line. VR needs Accept: Back
        // keeps 0, and only Accept saves 1 and switches the camera.
        Assert.Equal(2, PlayerPrefs.GetInt("ControlMode"));
        Assert.Contains("Analytics: Look Mode Selected", Print());
        GameHost.Execute("click Options");
        Assert.Contains("buttons: Touch, VR,", Buttons());
        GameHost.Execute("click Touch");
        Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
        Assert.Contains("Analytics: Touch Mode Selected", Print());
        GameHost.Execute("click Options");
        GameHost.Execute("click VR");
        Assert.Contains("buttons: Accept, Back", Buttons());
        GameHost.Execute("click Back");
        Assert.Contains("buttons: Options,", Buttons());
        Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
        GameHost.Execute("click Options");
        GameHost.Execute("click VR");
        GameHost.Execute("click Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("ControlMode"));
        Assert.Equal(CameraController.Mode.VR, Mode());

        GameHost.Execute("click Options");
        GameHost.Execute("click ReverseTouchOn");
        Assert.Equal(1, PlayerPrefs.GetInt("ReverseControls"));
        GameHost.Execute("click ReverseTouchOff");
        Assert.Equal(0, PlayerPrefs.GetInt("ReverseControls"));
        GameHost.Execute("click ShareScare");
        Assert.Equal(1, PlayerPrefs.GetInt("RecordScare"));

        // On this wider screen the options list starts with Look, so VR is not offered.
        Start("--dpi", "160"); // 8 inches wide
        GameHost.Execute("click Options");
        Assert.Contains("buttons: Look,", Buttons());
    }

    [Fact]
    public void Chapters()
    {
        Start();
        Save("FurthestLevel", 1);
        Restart();
        // Choosing Night1 saves CurrentLevel 1. The scene changes one frame later, and the loading
        // flag is clear after one more frame.
        GameHost.Execute("click Night1");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.True(Application.isLoadingLevel); // asynchronously, a frame later
        EngineHost.Frame();
        Assert.Equal("BurkesHouse", EngineHost.sceneName);
        EngineHost.Frame();
        Assert.False((bool)Field(LevelLogic.instance, "loading"));

        // On Android, or with 550 MB of memory, a loading screen shows first. The menu scene is
        // still loaded at 0.4 s, BurkesHouse is loaded by 0.6 s, and the loading text is gone.
        foreach (string[] device in new[] { new[] { "--platform", "Android" }, new[] { "--memory", "550" } })
        {
            Restart(device);
            GameHost.Execute("click Night0");
            Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Contains("LoadingScreen/Text: Loading...", Print());
            GameHost.Execute("wait 0.4");
            Assert.Equal("MainWithChapters", EngineHost.sceneName);
            GameHost.Execute("wait 0.2");
            Assert.Equal("BurkesHouse", EngineHost.sceneName);
            Assert.DoesNotContain("Loading", Print());
            Assert.False((bool)Field(LevelLogic.instance, "loading"));
        }
    }

    [Fact]
    public void Offers()
    {
        Start();
        GameHost.Execute("tap OffersSign");
        // The first tab lists the VR and bonus offers, and the second lists two offers and a store
        // link, which opens a Google Play address.
        Assert.Contains("buttons: Tab0, Tab1, VROffer, BonusOffer, Close", Buttons());
        GameHost.Execute("click Tab1");
        Assert.Contains("buttons: Tab0, Tab1, Offer1, Offer2, Store, Close", Buttons());
        GameHost.Execute("click Offer1");
        GameHost.Execute("click Offer2");
        GameHost.Execute("click Store");
        Assert.Contains("play.google.com", EngineHost.openedUrls[0]);
        GameHost.Execute("click Tab0");
        GameHost.Execute("click VROffer");
        Assert.Contains("buttons: Options,", Buttons()); // offers hidden
        GameHost.Execute("wait 1"); // the sign's cooldown after firing
        GameHost.Execute("tap OffersSign");
        GameHost.Execute("click BonusOffer");
        // Each of these requests an ad from a zone that has none. The loop below finds all five
        // "no ad" messages in the screens kept by Print.
        LevelLogic.instance.ShowSavedProgressVideo();
        GameHost.Execute("click Options");
        GameHost.Execute("click PrivacyPolicy");
        Assert.Contains("privacy-policy", EngineHost.openedUrls[1]);
        Print();
        foreach (string zone in new[] { "STORE_1", "STORE_2", "VR_OFFER", "RETENTION_1", "RETENTION_2" })
            Assert.Contains("no ad to show for zone FUSE_ZONE_" + zone, seen);

        // audio is silenced for the ad, and restored when none showed, a sound playing before going on
        DarkTonic.MasterAudio.MasterAudio.groupLengths["Music"] = 60f;
        // The group is given a 60 s length so the music is still playing once the ad attempt has
        // ended.
        DarkTonic.MasterAudio.MasterAudio.PlaySound("Music");
        DALVEROFuseManager.ShowAd("FUSE_ZONE_VR_OFFER");
        // ShowAd mutes and pauses the audio at once. With no ad shown, both are undone within 0.1
        // s and the music plays again.
        Assert.True(DarkTonic.MasterAudio.MasterAudio.isMuted && DarkTonic.MasterAudio.MasterAudio.isPaused);
        GameHost.Execute("wait 0.1");
        Assert.False(DarkTonic.MasterAudio.MasterAudio.isMuted || DarkTonic.MasterAudio.MasterAudio.isPaused);
        Assert.Contains(DarkTonic.MasterAudio.MasterAudio.playingSounds, s => s.group == "Music");

        // rewards, raised here by the test alone: VR opens its options, the bonus chapter hides the offers
        GameHost.Execute("click Back");
        GameHost.Execute("tap OffersSign");
        // A "VR Unlocked" reward opens the VR confirmation with Accept and Back. After the 1 s
        // cooldown, a "Bonus Chapter Unlocked" reward removes BonusOffer, and both watched flags
        // are then set.
        FuseSDK.RaiseRewardedAdCompletedForTest(new FuseMisc.RewardedInfo { RewardItem = "VR Unlocked" });
        Assert.Contains("buttons: Accept, Back", Buttons());
        GameHost.Execute("click Back");
        GameHost.Execute("wait 1");
        GameHost.Execute("tap OffersSign");
        FuseSDK.RaiseRewardedAdCompletedForTest(new FuseMisc.RewardedInfo { RewardItem = "Bonus Chapter Unlocked" });
        Assert.DoesNotContain("BonusOffer", Buttons());
        Assert.True(DALVEROFuseManager.HasWatchedVRMovie && DALVEROFuseManager.HasWatchedBonusChapterMovie);
    }

    [Fact]
    public void MenuButtons()
    {
        Start("--dpi", "160"); // wide: the mode button skips VR
        GameHost.Execute("click ControlMode");
        Assert.Contains("ControlMode/Text: Look around", Print());
        Assert.Equal(2, PlayerPrefs.GetInt("ControlMode"));

        Start();
        // A tap on an empty spot leaves the menu loaded, and a tap on the play sign loads the
        // first chapter.
        GameHost.Execute("tap 10 10");
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
        GameHost.Execute("tap PlaySign");
        Assert.Equal("BurkesHouse", EngineHost.sceneName);

        Start("--vr", "true");
        // In VR the play sign is chosen by gazing at it. At 0.3 s the reticle is over half full
        // and the menu is still loaded; by 0.6 s the chapter has loaded.
        GameHost.Execute("look PlaySign");
        GameHost.Execute("wait 0.3");
        Assert.True(UnityEngine.Object.FindObjectOfType<ReticleFiller>().GetFill() > 0.5f);
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
        GameHost.Execute("wait 0.3");
        Assert.Equal("BurkesHouse", EngineHost.sceneName);

        // a sign hides while its chapter loads
        Start();
        GameObject sign = GameHost.Find("PlaySign");
        // The sign is made a root object first, because DontDestroyOnLoad only keeps root
        // GameObjects.
        sign.transform.parent = null;
        UnityEngine.Object.DontDestroyOnLoad(sign); // to see it after the load
        GameHost.Execute("click Night0");
        EngineHost.Frame();
        Assert.Equal("BurkesHouse", EngineHost.sceneName);
        Assert.False(sign.activeSelf);
    }

    [Fact]
    public void AndroidBackButtonQuits()
    {
        Start();
        // Execute returns true for Escape by default. On Android it returns false and a quit is
        // requested.
        Assert.True(GameHost.Execute("key Escape"));
        Start("--platform", "Android");
        Assert.False(GameHost.Execute("key Escape"));
        Assert.True(EngineHost.quitRequested);
    }
}
