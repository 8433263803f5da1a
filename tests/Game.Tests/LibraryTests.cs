/*
 * Tests for the reference types, the entry registry, the localization components and art-room
 * registration. The reference types tested are ManagedEntryRef, SceneRef and EditorAssetRef. Each
 * test starts with UnityEngine.EngineHost.Reset(). Entries are added to the shared
 * EntryManager.instance, and each test uses its own ids (9101, 9102, 9201 and so on). AddText and
 * MakeTextMesh build the string entries and the text-mesh objects that the localization tests read
 * back.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DALVERO.Core;
using DALVERO.SharedCore;

public class LibraryTests
{
    /// <summary>
    /// An entry whose Initialize always throws. The registry test uses it to check that Add wraps
    /// the error and leaves the entry uninitialized.
    /// </summary>
    private class FailingEntry : ManagedEntry
    {
        protected override void Initialize(IManagedEntryService entryService)
        {
            throw new InvalidOperationException("broken");
        }
    }

    /// <summary>
    /// An entry with no overrides. It shows that Add alone marks an entry initialized and makes it
    /// findable by id.
    /// </summary>
    private class PlainEntry : ManagedEntry
    {
    }

    /// <summary>
    /// Builds a string entry with the given id, internal name "text" plus the id, and English text,
    /// then registers it. For example, AddText(9201, "Hello") gives internal name "text9201". The
    /// entry is returned so a test can add more languages to it.
    /// </summary>
    private static LocalizedStringEntry AddText(int id, string english)
    {
        LocalizedStringEntry entry = new LocalizedStringEntry { id = id, internalName = "text" + id };
        entry.texts[SystemLanguage.English] = english;
        EntryManager.instance.Add(entry);
        return entry;
    }

    [Fact]
    public void ManagedEntryRef_TextFormKeepsIdAndName()
    {
        UnityEngine.EngineHost.Reset();
        // The text form is "id#name", or just "id" when the name is null, and deserializing
        // restores both parts.
        ManagedEntryRef named = new ManagedEntryRef(42, "Sword");
        Assert.Equal("42#Sword", named.Serialize());
        Assert.Equal("42", new ManagedEntryRef(42, null).Serialize());

        ManagedEntryRef back = ManagedEntryRef.Deserialize("42#Sword");
        Assert.Equal(42, back.Id);
        Assert.Equal("Sword", back.InternalName);
    }

    [Fact]
    public void ManagedEntryRef_ColonAfterNameEndsIt()
    {
        UnityEngine.EngineHost.Reset();
        // Anything after a colon that follows the name is dropped, so "42#Sword:extra" reads back
        // as id 42 and name "Sword".
        ManagedEntryRef r = ManagedEntryRef.Deserialize("42#Sword:extra");
        Assert.Equal(42, r.Id);
        Assert.Equal("Sword", r.InternalName);
    }

    [Fact]
    public void ManagedEntryRef_NullOrNonNumericTextIsInvalid()
    {
        UnityEngine.EngineHost.Reset();
        // Null text, text with no number ("Sword"), and a non-numeric id before the '#'
        // ("x#Sword") all give a ref that is not valid.
        Assert.False(ManagedEntryRef.Deserialize(null).IsValid);
        Assert.False(ManagedEntryRef.Deserialize("Sword").IsValid);
        Assert.False(ManagedEntryRef.Deserialize("x#Sword").IsValid);
    }

    [Fact]
    public void ManagedEntryRef_EqualityComparesOnlyTheId()
    {
        UnityEngine.EngineHost.Reset();
        // Both the operators and Equals(object) ignore InternalName, so refs with the same id and
        // different names or a null name are equal.
        Assert.True(new ManagedEntryRef(7, "a") == new ManagedEntryRef(7, "b"));
        Assert.True(new ManagedEntryRef(7, "a").Equals((object)new ManagedEntryRef(7, null)));
        Assert.True(new ManagedEntryRef(7, "a") != new ManagedEntryRef(8, "a"));
    }

    [Fact]
    public void SceneRef_TextFormKeepsNameAndUuid()
    {
        UnityEngine.EngineHost.Reset();
        // The form is "name#uuid", or just the name when the uuid is null.
        Assert.Equal("Level1#ab", new SceneRef("Level1", "ab").Serialize());
        Assert.Equal("Level1", new SceneRef("Level1", null).Serialize());

        // Only the first '#' splits the text, so "Level1#ab#c" gives name "Level1" and uuid
        // "ab#c".
        SceneRef back = SceneRef.Deserialize("Level1#ab#c");
        Assert.Equal("Level1", back.Name);
        Assert.Equal("ab#c", back.Uuid);
    }

    [Fact]
    public void SceneRef_NullOrNamelessTextIsInvalid()
    {
        UnityEngine.EngineHost.Reset();
        Assert.False(SceneRef.Deserialize(null).IsValid);
        // An empty name before the '#' makes the ref invalid even though a uuid follows.
        Assert.False(SceneRef.Deserialize("#ab").IsValid);
    }

    [Fact]
    public void SceneRef_EqualityComparesOnlyTheName()
    {
        UnityEngine.EngineHost.Reset();
        Assert.True(new SceneRef("Level1", "a") == new SceneRef("Level1", "b"));
        Assert.True(new SceneRef("Level1", "a") != new SceneRef("Level2", "a"));
        // The hash ignores the uuid and treats a null name like an empty one, so these two refs
        // hash alike.
        Assert.Equal(new SceneRef(null, "a").GetHashCode(), new SceneRef("", "b").GetHashCode());
    }

    [Fact]
    public void EditorAssetRef_ConstructedFromATargetIsNeverValid()
    {
        UnityEngine.EngineHost.Reset();
        // Building it from a GameObject still gives an invalid ref with a null Target.
        EditorAssetRef r = new EditorAssetRef(new GameObject("asset"));
        Assert.False(r.IsValid);
        Assert.Null(r.Target);
    }

    [Fact]
    public void EditorAssetRef_EqualNeedsUuidAndType()
    {
        UnityEngine.EngineHost.Reset();
        // Equality needs both uuid and type to match; one difference in either makes the refs
        // unequal.
        EditorAssetRef a = new EditorAssetRef { uuid = "u1", type = "T" };
        Assert.True(a == new EditorAssetRef { uuid = "u1", type = "T" });
        Assert.True(a != new EditorAssetRef { uuid = "u1", type = "Other" });
        Assert.True(a != new EditorAssetRef { uuid = "u2", type = "T" });
    }

    [Fact]
    public void EntryManager_AddInitializesTheEntryAndGetFindsIt()
    {
        UnityEngine.EngineHost.Reset();
        PlainEntry entry = new PlainEntry { id = 9101, internalName = "plain" };
        // Add initializes the entry at once, and Get finds the same instance from a ref that
        // carries only the id.
        EntryManager.instance.Add(entry);
        Assert.True(entry.IsInitialized);
        Assert.Same(entry, EntryManager.instance.Get<PlainEntry>(new ManagedEntryRef(9101, null)));
    }

    [Fact]
    public void EntryManager_FailingInitializeIsWrappedAndLeavesEntryUninitialized()
    {
        UnityEngine.EngineHost.Reset();
        FailingEntry entry = new FailingEntry { id = 9102, internalName = "broken" };
        // The exception from Initialize comes back wrapped, with the original as InnerException.
        // IsInitialized stays false.
        ManagedEntryInitializationException e = Assert.Throws<ManagedEntryInitializationException>(() => EntryManager.instance.Add(entry));
        Assert.IsType<InvalidOperationException>(e.InnerException);
        Assert.False(entry.IsInitialized);
    }

    [Fact]
    public void EntryManager_UnknownIdThrowsNotFound()
    {
        UnityEngine.EngineHost.Reset();
        // Resolving an id that was never added throws rather than returning null.
        Assert.Throws<ManagedEntryNotFoundException>(() => new ManagedEntryRef(987654, "missing").As<LocalizedStringEntry>());
    }

    [Fact]
    public void Localize_ShowsTheEntryTextForTheSystemLanguage()
    {
        UnityEngine.EngineHost.Reset();
        LocalizedStringEntry entry = AddText(9201, "Hello");
        entry.texts[SystemLanguage.French] = "Bonjour";
        Application.systemLanguage = SystemLanguage.French;

        GameObject go = new GameObject("label");
        // The object stays inactive while uiText and localizedString are set. Activating it is
        // what fills the label: the French text appears with no SetText call.
        go.SetActive(false);
        Localize localize = go.AddComponent<Localize>();
        localize.uiText = go.AddComponent<Text>();
        localize.localizedString = new ManagedEntryRef(entry);
        go.SetActive(true);
        Assert.Equal("Bonjour", localize.uiText.text);

        // Changing the system language does not change the label by itself; SetText has to run
        // again. German has no text, so the English one shows.
        Application.systemLanguage = SystemLanguage.German;
        localize.SetText();
        Assert.Equal("Hello", localize.uiText.text);
    }

    /// <summary>
    /// Builds an inactive TextMesh object with a LocalizedTextMesh pointing at the given entry,
    /// then activates it so the entry's text shows. The component comes back through the out
    /// parameter.
    /// </summary>
    private static TextMesh MakeTextMesh(LocalizedStringEntry first, out LocalizedTextMesh localized)
    {
        GameObject go = new GameObject("mesh");
        go.SetActive(false);
        TextMesh mesh = go.AddComponent<TextMesh>();
        localized = go.AddComponent<LocalizedTextMesh>();
        // The ref field is not public, so it is set by reflection. If the field is renamed,
        // GetField returns null and this line throws NullReferenceException.
        typeof(LocalizedTextMesh).GetField("localizedStringEntryRef", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(localized, new ManagedEntryRef(first));
        go.SetActive(true);
        return mesh;
    }

    [Fact]
    public void LocalizedTextMesh_FillsParametersOfTheEntry()
    {
        UnityEngine.EngineHost.Reset();
        LocalizedStringEntry night = AddText(9301, "Night {0} of {1}");
        LocalizedTextMesh localized;
        TextMesh mesh = MakeTextMesh(AddText(9302, "Start"), out localized);
        Assert.Equal("Start", mesh.text);

        // The arguments fill the entry's numbered placeholders: "Night {0} of {1}" with "2" and
        // "5" gives "Night 2 of 5".
        localized.SetText(night, "2", "5");
        Assert.Equal("Night 2 of 5", mesh.text);
    }

    [Fact]
    public void LocalizedTextMesh_IgnoresNullEntryAndInvalidRef()
    {
        UnityEngine.EngineHost.Reset();
        LocalizedTextMesh localized;
        TextMesh mesh = MakeTextMesh(AddText(9401, "Kept"), out localized);

        // A null entry and a default, invalid ref are both ignored and leave "Kept" in place.
        // UpdateText afterwards keeps it too.
        localized.SetText((LocalizedStringEntry)null, "x");
        localized.SetText(new ManagedEntryRef(), "x");
        Assert.Equal("Kept", mesh.text);

        localized.UpdateText();
        Assert.Equal("Kept", mesh.text);
    }

    [Fact]
    public void ArtRoom_RegistersWithItsArtHouseByNameAndADuplicateKeepsTheFirst()
    {
        UnityEngine.EngineHost.Reset();
        // Both "Kitchen" rooms stay inactive until they are parented under the house, and no room
        // is found before they are activated. Activating them in order registers the first. The
        // second is only logged as "dupe name Kitchen", and the house keeps the first.
        ArtHouse house = new GameObject("ArtHouse").AddComponent<ArtHouse>();
        GameObject first = new GameObject("Kitchen");
        first.SetActive(false);
        first.transform.SetParent(house.transform);
        ArtRoom kitchen = first.AddComponent<ArtRoom>();
        GameObject second = new GameObject("Kitchen");
        second.SetActive(false);
        second.transform.SetParent(house.transform);
        second.AddComponent<ArtRoom>();

        Assert.Null(house.GetRoom("Kitchen"));
        first.SetActive(true);
        second.SetActive(true);

        Assert.Same(kitchen, house.GetRoom("Kitchen"));
        Assert.Contains(UnityEngine.EngineHost.TakeLog(), l => l.Contains("dupe name Kitchen"));
    }
}
