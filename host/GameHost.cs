using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DALVERO.Core;
using DALVERO.SharedCore;

/// <summary>
/// Does Unity's part for the console program and the tests: sets up the device, registers the
/// scenes, prefabs and localized strings, loads the menu, runs typed commands and prints the screen.
/// </summary>
public static class GameHost
{
    /// <summary>Prefabs the scenes spawn, by resource path; PreseedManager preseeds these.</summary>
    public static readonly List<AssetManagerRef> prefabs = new List<AssetManagerRef>();
    private static readonly Dictionary<string, LocalizedStringEntry> strings = new Dictionary<string, LocalizedStringEntry>();

    /// <summary>
    /// Options: --data DIR (persistentDataPath), --platform NAME (RuntimePlatform), --language NAME
    /// (SystemLanguage), --dpi N, --memory MB, --gpu VERSION, --vr true (Merge.MSDK.VRMode),
    /// --editor true (Application.isEditor).
    /// </summary>
    public static void Start(string[] args)
    {
        EngineHost.Reset();
        Screen.width = 1280;
        Screen.height = 720;
        Screen.dpi = 320f; // 4 inches wide: a phone
        Application.platform = RuntimePlatform.LinuxPlayer;
        Merge.MSDK.VRMode = false;
        string data = Path.Combine(Path.GetTempPath(), "BurkesHouseHost");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--data": data = v; break;
                case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), v, true); break;
                case "--language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), v, true); break;
                case "--dpi": Screen.dpi = float.Parse(v, CultureInfo.InvariantCulture); break;
                case "--memory": SystemInfo.systemMemorySize = int.Parse(v, CultureInfo.InvariantCulture); break;
                case "--gpu": SystemInfo.graphicsDeviceVersion = v; break;
                case "--vr": Merge.MSDK.VRMode = bool.Parse(v); break;
                case "--editor": Application.isEditor = bool.Parse(v); break;
                default: throw new ArgumentException("unknown option " + args[i]);
            }
        }
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        PlayerPrefs.LoadFromDisk();

        prefabs.Clear();
        strings.Clear();
        EngineHost.RegisterScene("MainWithChapters", MenuScene.Build);
        EngineHost.RegisterScene("BurkesHouse", HouseScene.Build);
        MenuScene.Register();
        HouseScene.Register();
        EngineHost.LoadScene("MainWithChapters");
        EngineHost.Frame();
    }

    /// <summary>
    /// The localized string with this English text (others as "French:text"), added to EntryManager
    /// on first use.
    /// </summary>
    public static ManagedEntryRef Str(string english, params string[] others)
    {
        LocalizedStringEntry entry;
        if (!strings.TryGetValue(english, out entry))
        {
            entry = new LocalizedStringEntry { id = strings.Count + 1, internalName = english };
            entry.texts[SystemLanguage.English] = english;
            foreach (string other in others)
            {
                int colon = other.IndexOf(':');
                entry.texts[(SystemLanguage)Enum.Parse(typeof(SystemLanguage), other.Substring(0, colon))] = other.Substring(colon + 1);
            }
            EntryManager.instance.Add(entry);
            strings[english] = entry;
        }
        return new ManagedEntryRef(entry);
    }

    /// <summary>Registers a prefab (an inactive template) under a resource path and returns its ref.</summary>
    public static AssetManagerRef Prefab(string path, GameObject template)
    {
        EngineHost.RegisterResource(path, template);
        AssetManagerRef asset = new AssetManagerRef(path);
        prefabs.Add(asset);
        return asset;
    }

    // Sets a field (private serialized ones too), as the editor does.
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    /// <summary>Runs one command; false on quit (or once the game has quit).</summary>
    public static bool Execute(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return true;
        string arg = w.Length > 1 ? w[1] : "";
        int count = w.Length - 1;
        float number;
        // Object names may hold spaces: click, tap and look take the rest of the line, hold all of it but the seconds.
        if (count > 1 && (w[0] == "click" || w[0] == "look" || (w[0] == "tap" && !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))))
        {
            arg = string.Join(" ", w, 1, count);
            count = 1;
        }
        else if (w[0] == "hold" && count > 2)
        {
            arg = string.Join(" ", w, 1, count - 1);
            count = 2;
        }
        try
        {
            switch (w[0] + "/" + count)
            {
                case "click/1":
                    GameObject target = Find(arg);
                    Button button = target == null ? null : target.GetComponent<Button>();
                    if (button != null && button.isActiveAndEnabled && button.interactable)
                        Click(button);
                    else if (target != null)
                        EngineHost.Print("no active interactable button named " + arg);
                    EngineHost.Frame();
                    break;
                case "tap/1":
                case "hold/2":
                    target = Find(arg);
                    if (target == null)
                        break;
                    Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
                    if (p.z <= 0)
                    {
                        EngineHost.Print(arg + " is not on screen (behind the head)");
                        break;
                    }
                    Touch(new Vector2(p.x, p.y), w[0] == "hold" ? Float(w[w.Length - 1]) : 0f);
                    break;
                case "tap/2":
                    Touch(new Vector2(Float(w[1]), Float(w[2])), 0f);
                    break;
                case "look/1":
                    target = Find(arg);
                    if (target == null)
                        break;
                    EngineHost.SetGyro(Quaternion.LookRotation(target.transform.position - Camera.main.transform.position));
                    EngineHost.Frame();
                    break;
                case "drag/2":
                    Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
                    Vector2 delta = new Vector2(Float(w[1]), Float(w[2]));
                    for (int i = 0; i <= 5; i++)
                    {
                        EngineHost.SetPointer(true, start + delta * (i / 5f));
                        EngineHost.Frame();
                    }
                    EngineHost.SetPointer(false, start + delta);
                    EngineHost.Frame();
                    break;
                case "key/1":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    EngineHost.Frame();
                    break;
                case "background/0":
                    EngineHost.SendApplicationPause(true);
                    break;
                case "foreground/0":
                    EngineHost.SendApplicationPause(false);
                    EngineHost.Frame();
                    break;
                case "wait/1":
                    EngineHost.Run(Float(arg));
                    break;
                case "quit/0":
                    return false;
                default:
                    EngineHost.Print("unknown command");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            EngineHost.Print("unknown command"); // a number or key name that does not parse
        }
        if (Time.timeSinceLevelLoad == 0)
            EngineHost.Frame(); // a scene loaded at the end of the last frame: the frame that starts it
        return !EngineHost.quitRequested;
    }

    // As Unity's event system does, an exception in a click handler is logged and the game goes on.
    private static void Click(Button button)
    {
        try
        {
            button.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
        }
        catch (Exception e)
        {
            EngineHost.exceptions.Add(e);
            EngineHost.Print("Exception: " + e.GetType().Name + ": " + e.Message);
        }
    }

    // Finger down where given (for the hold time, at least a frame), up the next frame, then a few frames.
    private static void Touch(Vector2 position, float seconds)
    {
        EngineHost.SetPointer(true, position);
        EngineHost.Frame();
        if (seconds > 0f)
            EngineHost.Run(seconds);
        EngineHost.SetPointer(false, position);
        for (int i = 0; i < 3; i++)
            EngineHost.Frame();
    }

    private static float Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>The first active object (in creation order) named NAME, or whose path ends with "Parent/NAME".</summary>
    public static GameObject Find(string name)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            string path = PathOf(t);
            if (t.name == name || path.EndsWith("/" + name))
                return t.gameObject;
        }
        EngineHost.Print("no active object named " + name);
        return null;
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>The scene name, the texts shown, the buttons that can be clicked, then the log since the last print.</summary>
    public static string ScreenPrint()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("== ").Append(EngineHost.sceneName).Append('\n');
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                sb.Append(PathOf(text.transform)).Append(": ").Append(text.text).Append('\n');
        foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            if (!string.IsNullOrEmpty(mesh.text))
                sb.Append(PathOf(mesh.transform)).Append(": ").Append(mesh.text).Append('\n');
        List<string> buttons = new List<string>();
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            if (button.isActiveAndEnabled && button.interactable)
                buttons.Add(button.name);
        sb.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
        foreach (string line in EngineHost.TakeLog())
            sb.Append("log: ").Append(line).Append('\n');
        return sb.ToString();
    }
}
