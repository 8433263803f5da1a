using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>What the scene tests share: commands, a fresh device, a chapter and Progression's state.</summary>
internal static class Play
{
    // Runs the commands, then returns the screen's print; nothing may have thrown.
    public static string Do(params string[] commands)
    {
        foreach (string command in commands)
            GameHost.Execute(command);
        string print = GameHost.ScreenPrint();
        Assert.Empty(EngineHost.exceptions);
        return print;
    }

    // A fresh device (its own data, then the host options) that has reached every chapter: the menu.
    public static void Device(params string[] options)
    {
        Device(() => PlayerPrefs.SetInt("FurthestLevel", 5), options);
    }

    // A fresh device: started once, given its prefs, then started again.
    public static void Device(Action prefs, params string[] options)
    {
        string[] args = new string[options.Length + 2];
        args[0] = "--data";
        args[1] = Path.Combine(Path.GetTempPath(), "playtests", Guid.NewGuid().ToString("N"));
        options.CopyTo(args, 2);
        GameHost.Start(args);
        prefs();
        PlayerPrefs.Save();
        GameHost.Start(args);
    }

    // A fresh device that has reached every chapter, then chapter n's button.
    public static string Chapter(int n, params string[] options)
    {
        Device(options);
        return Do("click Night" + n, "wait 1.5");
    }

    public static Progression.State State()
    {
        return (Progression.State)typeof(Progression).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Progression.instance);
    }
}
