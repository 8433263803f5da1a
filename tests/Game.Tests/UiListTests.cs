/*
 * Exercises the DALVERO UI list pieces against the engine host: a paginated list of pooled rows,
 * typed data elements, name and image rows, pool list elements that keep their state across
 * despawn and respawn, tooltips, clicks, hover, dragging, and a RectTransform kept inside its
 * parent. Each test begins with EngineHost.Reset. Prefabs are built in code and left inactive as
 * templates, and small subclasses fill protected fields through a Wire method, since no inspector
 * sets them here. Results are read back from the rows' Text, Image and UIButton components, and
 * clicks are made by calling UIButton's pointer handlers directly.
 */
using System;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.Core.UI.Internal;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using IC = DALVERO.Core.UI.IClickableDataElement;
using InputButton = UnityEngine.EventSystems.PointerEventData.InputButton;

// The README's example, word for word.

// One row of the list: a button with a label. In Unity the prefab's inspector fills these two fields.
public class NameRow : UI_ClickableDisplayName
{
    /// <summary>
    /// Fills the base class's button and label fields; the tests show the label is where SetData
    /// writes the display name and the button is where clicks arrive.
    /// </summary>
    public void Wire(UIButton button_, Text label_) { _button = button_; _text_displayName = label_; }
}

/// <summary>
/// The list item; its DisplayName is the text a NameRow shows.
/// </summary>
public class Person : IDisplayName
{
    public string DisplayName { get; set; }
}

public static class NameListExample
{
    // Shows three names, clicks the row showing "Bob", and returns the name the list reported.
    public static string ShowAndClickBob()
    {
        GameObject prefab = new GameObject("NameRow");
        prefab.SetActive(false);                          // a template, never shown itself
        Text label = new GameObject("Label").AddComponent<Text>();
        label.transform.parent = prefab.transform;
        // The UIButton is added to the same object as the row, which is where Click and the
        // example below look for it.
        prefab.AddComponent<NameRow>().Wire(prefab.AddComponent<UIButton>(), label);

        // Stays null if no row shows "Bob", so the caller then gets null back.
        string picked = null;
        PaginatedList<Person> list = new PaginatedList<Person>();
        list.container = new GameObject("Names").transform;
        list.Refresh(prefab);                             // each item is shown on a pooled copy of prefab
        // The second argument is the alternative (right click) handler; null makes that click do
        // nothing, as PaginatedList_KeepsOnlyItsItemsAndHandsClicksOnTyped checks.
        list.SetDataSelectedEvents(person => picked = person.DisplayName, null);
        list.SetData(new[] { new Person { DisplayName = "Ann" }, new Person { DisplayName = "Bob" }, new Person { DisplayName = "Cy" } });

        // What the event system does on a left click on Bob's row:
        foreach (NameRow row in list.container.GetComponentsInChildren<NameRow>())
            if (row.GetComponentInChildren<Text>().text == "Bob")
                row.GetComponent<UIButton>().OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
        return picked;
    }
}

public class UiListTests
{
    /// <summary>
    /// An element with five typed values: got records what the typed SetData received and Kept
    /// exposes the base class's stored array.
    /// </summary>
    private class Five : UI_ClickableDataElement<int, string, int, int, string>
    {
        public object[] got;
        public object[] Kept { get { return _data; } }
        public override void SetData(int a_, string b_, int c_, int d_, string e_) { got = new object[] { a_, b_, c_, d_, e_ }; }
    }
    private class ImageRow : UI_ClickableDisplayImage { public void Wire(Image i_) { _image_displayImage = i_; } }
    private class TipRow : UI_ClickableElement { public void Wire(UIButton b_, string f_) { _button = b_; _tooltipFallback = f_; } }
    private class Pic : IDisplayImage { public Sprite DisplayImage { get; set; } }
    private class Handler : ITooltipHandler { public ITooltip Target { get; set; } }

    // A name row template: red button image, blue label.
    private static GameObject NameRowPrefab()
    {
        GameObject prefab = new GameObject("NameRow");
        prefab.SetActive(false);
        prefab.AddComponent<Image>().color = Color.red;
        Text label = new GameObject("Label").AddComponent<Text>();
        label.color = Color.blue;
        label.transform.parent = prefab.transform;
        prefab.AddComponent<NameRow>().Wire(prefab.AddComponent<UIButton>(), label);
        return prefab;
    }

    /// <summary>
    /// A 2x2 sprite, enough to tell one sprite from none.
    /// </summary>
    private static Sprite NewSprite() { return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero); }

    /// <summary>
    /// Spawns from the pool at the origin with no parent and returns the pooled object's component
    /// of type T.
    /// </summary>
    private static T Spawn<T>(GameObject prefab_) { return PoolObject.Spawn(prefab_, Vector3.zero, Quaternion.identity, null).GetPoolObject<T>(); }

    private static void Click(Component row_, InputButton button_)
    {
        row_.GetComponent<UIButton>().OnPointerClick(new PointerEventData { button = button_ });
    }

    private static string Label(Component row_) { return row_.GetComponentInChildren<Text>().text; }

    /// <summary>
    /// Sorted, so the assertions don't depend on the order of the container's children.
    /// </summary>
    private static string[] Shown(Transform container_)
    {
        string[] names = Array.ConvertAll(container_.GetComponentsInChildren<NameRow>(), Label);
        Array.Sort(names);
        return names;
    }

    [Fact]
    public void ReadmeExample_ShowsNamesAndReportsTheClickedOne()
    {
        EngineHost.Reset();
        Assert.Equal("Bob", NameListExample.ShowAndClickBob());
    }

    [Fact]
    public void PaginatedList_KeepsOnlyItsItemsAndHandsClicksOnTyped()
    {
        EngineHost.Reset();
        var list = new PaginatedList<Person>();
        list.container = new GameObject("Names").transform;
        list.Refresh(NameRowPrefab());
        Person bob = new Person { DisplayName = "Bob" };
        // Only Person items get rows: the null and the plain string "Cy" are dropped, leaving Ann
        // and Bob.
        list.SetData(new object[] { new Person { DisplayName = "Ann" }, null, "Cy", bob });
        Assert.Equal(new[] { "Ann", "Bob" }, Shown(list.container));

        // Inserting the string is ignored as well; Di is shown, and the sorting in Shown hides its
        // position.
        list.InsertData("Cy", 0);
        list.InsertData(new Person { DisplayName = "Di" }, 0);
        Assert.Equal(new[] { "Ann", "Bob", "Di" }, Shown(list.container));

        Person picked = null;
        list.SetDataSelectedEvents(p => picked = p, null);
        NameRow bobRow = Array.Find(list.container.GetComponentsInChildren<NameRow>(), r => Label(r) == "Bob");
        Click(bobRow, InputButton.Left);
        // The handler gets the same Person instance that was passed to SetData.
        Assert.Same(bob, picked);
        picked = null;
        Click(bobRow, InputButton.Right);    // the null alternative handler is a no-op
        Assert.Null(picked);
    }

    [Fact]
    public void ClickableDataElement_UnpacksTheArrayIntoTheTypedSetData()
    {
        EngineHost.Reset();
        Five five = new GameObject("five").AddComponent<Five>();
        ((IScrollingListObject)five).SetData(new object[] { 1, "b", 3, 4, "e" });
        Assert.Equal(new object[] { 1, "b", 3, 4, "e" }, five.got);
        five.SetData(new object[] { 7, "x" });
        // A short array fills the missing values with their defaults: 0 for the ints, null for the
        // string.
        Assert.Equal(new object[] { 7, "x", 0, 0, null }, five.got);
        // The stored array has six slots: the two given values, then nulls.
        Assert.Equal(new object[] { 7, "x", null, null, null, null }, five.Kept);
    }

    [Fact]
    public void DisplayNameAndImage_ShowTheDataAndRestorePreseedColours()
    {
        EngineHost.Reset();
        NameRow row = Spawn<NameRow>(NameRowPrefab());
        Text label = row.GetComponentInChildren<Text>();
        row.SetData(new Person { DisplayName = "Ann" });
        Assert.Equal("Ann", label.text);
        // Null data clears the label to an empty string.
        row.SetData(null);
        Assert.Equal("", label.text);
        row.SetColor(Color.green, Color.yellow);
        Assert.Equal(new[] { Color.green, Color.yellow }, new[] { row.GetComponent<Image>().color, label.color });
        // Null colours bring back the colours the prefab had when the row was made, red and blue.
        row.SetColor(null, null);
        Assert.Equal(new[] { Color.red, Color.blue }, new[] { row.GetComponent<Image>().color, label.color });

        ImageRow pic = new GameObject("pic").AddComponent<ImageRow>();
        Image image = pic.gameObject.AddComponent<Image>();
        pic.Wire(image);
        Sprite sprite = NewSprite();
        pic.SetData(new Pic { DisplayImage = sprite });
        Assert.Same(sprite, image.sprite);
        // Unlike the name row, null data leaves the previous sprite in place.
        pic.SetData(null);
        Assert.Same(sprite, image.sprite);
    }

    [Fact]
    public void PoolListElement_HandsItsStateToEachPooledObject()
    {
        EngineHost.Reset();
        GameObject prefab = NameRowPrefab();
        Handler handler = new Handler();
        int leftA = 0, rightA = 0, leftB = 0;
        // The element keeps data, click events, tooltip and tooltip handler before any object
        // exists; Respawn spawns one and hands all of them on.
        var a = new PoolListElement_ClickableDisplayName { prefab = prefab };
        a.SetTooltipHandler(handler);
        a.SetClickEvent(() => leftA++);
        a.SetClickEvent(() => rightA++, InputButton.Right);
        a.Tooltip = "tip A";
        a.SetData(42);                                    // not an IDisplayName: shown by its text
        a.Respawn();
        NameRow row = a.GameObject.GetComponent<NameRow>();
        Assert.Equal("42", Label(row));
        Assert.Equal("tip A", row.Tooltip);
        Click(row, InputButton.Left);
        Click(row, InputButton.Right);
        Assert.Equal(new[] { 1, 1 }, new[] { leftA, rightA });
        // Hovering makes the row the shared handler's target.
        row.GetComponent<UIButton>().OnPointerEnter(null);
        Assert.Same(row, handler.Target);

        // b reuses the pooled row with its own state; a.Respawn brings a's back.
        a.Despawn();
        var b = new PoolListElement_ClickableDisplayName { prefab = prefab };
        b.SetData(new Person { DisplayName = "Bob" });
        b.Respawn();
        // The row now belongs to b, so a's left-click action no longer runs.
        Click(row, InputButton.Left);                     // not a's action any more
        Assert.Equal(1, leftA);
        // A click event set after Respawn still reaches the live row.
        b.SetClickEvent(() => leftB++);
        Assert.Same(row, b.GameObject.GetComponent<NameRow>());
        Assert.Equal("Bob", Label(row));
        Click(row, InputButton.Left);
        Assert.Equal(new[] { 1, 1 }, new[] { leftA, leftB });
        b.Despawn();
        // Cleared so the hover below shows that a's Respawn wired the handler back onto the row.
        handler.Target = null;
        a.Respawn();
        Click(row, InputButton.Left);
        Assert.Equal(2, leftA);
        Assert.Equal("tip A", row.Tooltip);
        row.GetComponent<UIButton>().OnPointerEnter(null);
        Assert.Same(row, handler.Target);

        GameObject pic = new GameObject("pic");
        pic.SetActive(false);
        pic.AddComponent<ImageRow>().Wire(pic.AddComponent<Image>());
        var p = new PoolListElement_ClickableDisplayImage { prefab = pic };
        p.SetData(new Pic { DisplayImage = NewSprite() });
        p.Respawn();
        Assert.NotNull(p.GameObject.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ScrollingPoolListElement_PacksOneToFiveValues()
    {
        EngineHost.Reset();
        // One to five values are packed per element and read back as Data1 to Data5.
        var one = new ScrollingPoolListElement<IC, string>();
        one.SetData("a");
        Assert.Equal("a", one.Data1);

        var two = new ScrollingPoolListElement<IC, int, string>();
        var twoMore = new ScrollingPoolListElement<IC, int, string>();
        two.SetData(1, "x");
        twoMore.SetData(2, "y");                          // refills the shared argument array
        Assert.Equal(new object[] { 1, "x", 2, "y" }, new object[] { two.Data1, two.Data2, twoMore.Data1, twoMore.Data2 });

        var three = new ScrollingPoolListElement<IC, int, string, bool>();
        three.SetData(3, "c", true);
        var four = new ScrollingPoolListElement<IC, int, string, bool, float>();
        four.SetData(4, "d", true, 4.5f);
        var five = new ScrollingPoolListElement<IC, int, string, int, int, string>();
        five.SetData(5, "e", 6, 7, "z");
        Assert.Equal(new object[] { true, 4.5f, 5, "e", 6, 7, "z" },
            new object[] { three.Data3, four.Data4, five.Data1, five.Data2, five.Data3, five.Data4, five.Data5 });

        // The values reach the pooled object's typed SetData.
        five.prefab = new GameObject("five");
        five.prefab.SetActive(false);
        five.prefab.AddComponent<Five>();
        var early = new ScrollingPoolListElement<IC, int, string, int, int, string> { prefab = five.prefab };
        early.Respawn();                                  // no data yet: none handed on
        Assert.Null(early.GameObject.GetComponent<Five>().got);
        // Respawned before SetData, so the values set next go straight to the live object's typed
        // SetData.
        five.Respawn();
        five.SetData(1, "a", 2, 3, "b");
        Assert.Equal(new object[] { 1, "a", 2, 3, "b" }, five.GameObject.GetComponent<Five>().got);
    }

    [Fact]
    public void ClickableElement_TooltipClicksHoverAndDragging()
    {
        EngineHost.Reset();
        GameObject prefab = new GameObject("tip");
        prefab.SetActive(false);
        prefab.AddComponent<TipRow>().Wire(prefab.AddComponent<UIButton>(), "fallback");
        // Two rows from one template, later sharing one tooltip handler.
        TipRow a = Spawn<TipRow>(prefab), other = Spawn<TipRow>(prefab);
        UIButton button = a.GetComponent<UIButton>();

        // With no entry and no override, the tooltip is the fallback string.
        Assert.Equal("fallback", a.Tooltip);
        LocalizedStringEntry entry = new LocalizedStringEntry { id = 5, internalName = "tip" };
        entry.texts[SystemLanguage.English] = "Entry";
        // Entry id 5 is registered so the reference below resolves to its English text.
        EntryManager.instance.Add(entry);
        a.TooltipEntry = new ManagedEntryRef(5, "tip");
        Assert.Equal("Entry", a.Tooltip);
        // An override wins over the entry and turns the button's tooltip on; clearing it falls
        // back to the entry and turns it off.
        a.Tooltip = "Override";
        Assert.True(a.Tooltip == "Override" && button.TooltipEnabled);
        a.Tooltip = null;
        Assert.True(a.Tooltip == "Entry" && !button.TooltipEnabled);

        Handler handler = new Handler();
        a.SetTooltipHandler(handler);
        other.SetTooltipHandler(handler);
        int clicks = 0;
        a.SetClickEvent(() => clicks++, InputButton.Left);
        button.OnPointerEnter(null);
        Assert.Same(a, handler.Target);
        // A click clears the handler's target.
        Click(a, InputButton.Left);
        Assert.Null(handler.Target);
        other.GetComponent<UIButton>().OnPointerEnter(null);
        Click(a, InputButton.Left);
        // Leaving a does not clear the target that other set, so it stays other until other is
        // left.
        button.OnPointerExit(null);
        Assert.True(clicks == 2 && handler.Target == other);
        other.GetComponent<UIButton>().OnPointerExit(null);
        Assert.Null(handler.Target);

        // Threshold 4: a 3 pixel drag does not begin; 6 pixels begins and updates; 2 pixels after
        // that still updates, since the threshold only gates the start; the end releases, giving
        // 1, 2, 1.
        a.EnableDragging(true, 4f);
        int begun = 0, updated = 0, released = 0;
        a.DragBegin = () => begun++;
        a.DragUpdate = () => updated++;
        a.DragRelease = () => released++;
        button.OnDrag(new PointerEventData { pressPosition = Vector2.zero, position = new Vector2(3, 0) });
        Assert.Equal(0, begun);                           // within the threshold
        button.OnDrag(new PointerEventData { pressPosition = Vector2.zero, position = new Vector2(6, 0) });
        button.OnDrag(new PointerEventData { pressPosition = Vector2.zero, position = new Vector2(2, 0) });
        button.OnEndDrag(new PointerEventData());
        Assert.Equal(new[] { 1, 2, 1 }, new[] { begun, updated, released });
        a.Despawn();
        // The pool hands back the same instance, and dragging is off again after the despawn.
        Assert.Same(a, Spawn<TipRow>(prefab));
        Assert.False(button.EnableDragging);
    }

    [Fact]
    public void KeepWithinParent_ShrinksAndClampsTheChild()
    {
        EngineHost.Reset();
        RectTransform parent = (RectTransform)new GameObject("panel", typeof(RectTransform)).transform;
        parent.sizeDelta = new Vector2(400, 200);
        RectTransform child = (RectTransform)new GameObject("box", typeof(RectTransform)).transform;
        child.parent = parent;
        child.gameObject.AddComponent<RectTransform_KeepWithinParent>();

        child.sizeDelta = new Vector2(100, 100);
        child.anchoredPosition = new Vector2(500, -300);
        EngineHost.Frame();
        // Parent 400x200, a 100x100 child with centred pivot may sit within 150 in x and 50 in y
        // of the center, so (500, -300) becomes (150, -50).
        Assert.Equal(new Vector2(150, -50), child.anchoredPosition);

        // Top-left pivot, scale 2: a 100x100 box, at most at x 100, y 100.
        child.pivot = new Vector2(0, 1);
        child.localScale = new Vector3(2, 2, 1);
        child.sizeDelta = new Vector2(50, 50);
        child.anchoredPosition = new Vector2(1000, 1000);
        EngineHost.Frame();
        // The scaled box's right edge, x + 100, stays within the half width 200, and its top, y,
        // within the half height 100, so (1000, 1000) becomes (100, 100).
        Assert.Equal(new Vector2(100, 100), child.anchoredPosition);

        // Too wide after scaling: shrunk to 400 / 2, back to x 0.
        child.pivot = new Vector2(0.5f, 0.5f);
        child.sizeDelta = new Vector2(300, 50);
        child.anchoredPosition = new Vector2(30, 10);
        EngineHost.Frame();
        // 300 times scale 2 is 600, wider than 400, so the width becomes 200; the box then fills
        // the parent and x goes to 0, while y 10 fits the height limit of 50.
        Assert.Equal(200f, child.rect.width);
        Assert.Equal(new Vector2(0, 10), child.anchoredPosition);
    }
}
