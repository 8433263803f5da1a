using UnityEngine;
using DALVERO.Core;
using DALVERO.SharedCore;
using C = NightCondition.NightConditionType;

/// <summary>
/// The book's part of the house: the prefabs of its capture sequence (the effect, then Slappy's
/// head sinking in), chapter 1's look at the book, a line in every chapter's victory, and the last
/// night's dawn, which moves on through NextNight.
/// </summary>
public static partial class HouseScene
{
    private static AssetManagerRef captureEffect, capturedHead;

    /// <summary>Called from Register(): the book's capture effect and the captured head.</summary>
    static void RegisterPages()
    {
        GameObject fx = new GameObject("Capture effect");
        fx.SetActive(false);
        fx.AddComponent<TextMesh>().text = "the book flares open and pulls at Slappy";
        fx.AddComponent<CaptureEffect>();
        captureEffect = GameHost.Prefab("FX/Capture effect", fx);

        GameObject head = new GameObject("Captured Slappy");
        head.SetActive(false);
        head.AddComponent<TextMesh>().text = "Slappy's head sinks into the book";
        head.AddComponent<PoolObject>();
        capturedHead = GameHost.Prefab("FX/Captured Slappy", head);
    }

    static partial void BuildPages()
    {
        book.captureVFX = captureEffect;
        book.slappyPrefab = capturedHead;

        // chapter 1 shows the book: it rises (its count hidden) and goes down again
        On(nights[1], "Show the book", new[] { If(C.TIME_IN_NIGHT, "time", 1f) }, Send(book, "Lift"));
        On(nights[1], "Put the book away", new[] { If(C.TIME_IN_NIGHT, "time", 4f) }, Send(book, "JustDrop"));

        // victory events: time counts from the start of victory
        for (int n = 1; n < nights.Length; n++)
            On(nights[n], "Victory line", new[] { If(C.VICTORY), If(C.TIME_IN_NIGHT, "time", 1f) },
                Say("Slappy is trapped in the book... for now.", 5f, NightAction.NightActionType.VICTORY_TEXT));

        // the last night can also end at dawn, through NextNight
        Night last = nights[nights.Length - 1];
        NextNight dawn = Obj("Dawn", last.transform, Vector3.zero).AddComponent<NextNight>();
        On(last, "Dawn", new[] { If(C.TIME_IN_NIGHT, "time", 90f) }, Say("The sun comes up.", 2f), Send(dawn, "Trigger"));
    }
}

/// <summary>The book's capture effect: it plays for a while, then goes back to its pool.</summary>
public class CaptureEffect : PoolObject
{
    public float duration = 5f;
    private float age;

    public override void OnSpawn()
    {
        age = 0;
    }

    void Update()
    {
        age += Time.deltaTime;
        if (age >= duration)
            Despawn();
    }
}
