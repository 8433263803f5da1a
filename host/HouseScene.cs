/*
 * Builds the house scene by creating every object in code and keeping the pieces in static fields
 * and name-keyed dictionaries that the other HouseScene parts read. Register must run before the
 * scene is built, because it stores the in-game UI prefab that Build hands to Progression. Build
 * clears the dictionaries, then creates things in a fixed order: rooms, player nodes, loos, doors
 * and collectibles, monster nodes, the player rig, monsters, managers, nights and markers. The
 * Build* hooks run last. Later steps look up earlier objects by name, and a missing name throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameHost;
using UnityEngine.Events;
using UnityEngine.UI;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using DarkTonic.MasterAudio;
using C = NightCondition.NightConditionType;
using L = LookyLoo.LookyLooType;

/// <summary>
/// The scene "BurkesHouse": the house around Progression, built as the editor would have laid it
/// out, with blank art. Two floors: the Living Room, Kitchen and Hall below, the Landing, Bedroom
/// and Study above (Hall and Landing share the stairwell's light). Player nodes with their loos,
/// monster nodes, pages, doors, the player rig with its camera, chair UI and book, the two
/// monsters with their scare cams, the managers, the typewriter of the tutorial (night 0) and
/// Progression with nights 0 to 5 and their night events. Later partial files add to it through
/// the Build* hooks, called at the end of Build.
/// </summary>
public static partial class HouseScene
{
    /// <summary>
    /// AddRoom builds loop names from the room name, so these six must match the names passed to
    /// AddRoom; otherwise Register sets lengths for loop groups that no room plays.
    /// </summary>
    public static readonly string[] roomNames = { "Living Room", "Kitchen", "Hall", "Landing", "Bedroom", "Study" };

    public static Progression progression;
    public static Night[] nights;
    public static Player player;
    public static CameraController cameraController;
    public static UIChair uiChair;
    public static ChairDialog pageMap, dialog, pauseMenu, winScreen;
    public static MagicBook book;
    public static Typewriter typewriter;
    public static HintManager hints;
    public static House house;
    public static Floor ground, upper;
    /// <summary>
    /// Every dictionary here is keyed by the object's name, except monsters, which is keyed by
    /// type. A repeated name overwrites the earlier entry.
    /// </summary>
    public static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    public static readonly Dictionary<string, PlayerNode> nodes = new Dictionary<string, PlayerNode>();
    public static readonly Dictionary<string, LookyLoo> loos = new Dictionary<string, LookyLoo>();
    public static readonly Dictionary<string, MonsterNode> monsterNodes = new Dictionary<string, MonsterNode>();
    public static readonly Dictionary<Monster.Type, Monster> monsters = new Dictionary<Monster.Type, Monster>();
    public static readonly Dictionary<string, Collectible> collectibles = new Dictionary<string, Collectible>();
    public static readonly Dictionary<string, Door> doors = new Dictionary<string, Door>();

    /// <summary>
    /// Set by Register and read by Build when it fills Progression.uiPrefab; if Build runs without
    /// Register, Progression gets this field's stale or default value.
    /// </summary>
    private static AssetManagerRef uiPrefab;
    /// <summary>
    /// Build fills these before the first AddRoom call, which parents each room's audio object and
    /// ArtRoom under them.
    /// </summary>
    private static Transform houseAudio, artHouse;

    /// <summary>
    /// Implemented in the other HouseScene parts and called in this order at the very end of Build.
    /// </summary>
    static partial void BuildMonsters();
    static partial void BuildPages();
    static partial void BuildTutorial();
    static partial void BuildHints();

    /// <summary>Registers the in-game UI Progression spawns; the ambient loops play until stopped.</summary>
    public static void Register()
    {
        // The template stays inactive, as GameHost.Prefab expects, so only spawned copies run.
        GameObject ui = new GameObject("UI");
        ui.SetActive(false);
        Transform canvas = Obj("Canvas", ui.transform, Vector3.zero).transform;
        canvas.gameObject.AddComponent<Canvas>();
        // Registered without a listener, so clicking it does nothing until other code adds one.
        Button(canvas, "Options Button", Str("Pause"), null);
        Obj("Video", canvas, Vector3.zero).AddComponent<RawImage>();
        uiPrefab = GameHost.Prefab("UI/InGameUI", ui);
        foreach (string room in roomNames)
        {
            // Each room gets a lit and a dark loop of 3600 seconds (one hour), for example
            // "Kitchen lit loop".
            MasterAudio.groupLengths[room + " lit loop"] = 3600f;
            MasterAudio.groupLengths[room + " dark loop"] = 3600f;
        }
        RegisterPages(); // the book's capture prefabs (HouseScene.Pages.cs)
    }

    public static void Build()
    {
        // Clearing first keeps a reloaded scene from holding entries that point at the previous
        // load's destroyed objects.
        rooms.Clear();
        nodes.Clear();
        loos.Clear();
        monsterNodes.Clear();
        monsters.Clear();
        collectibles.Clear();
        doors.Clear();

        // ---- the house: floors, rooms (with their art and audio source), nodes and loos ----
        house = Obj("House", null, Vector3.zero).AddComponent<House>();
        // Created before any room, because AddRoom parents art and audio under these two.
        artHouse = Obj("ArtHouse", null, Vector3.zero).AddComponent<ArtHouse>().transform;
        houseAudio = Obj("HouseAudio", null, Vector3.zero).AddComponent<HouseAudio>().transform;
        ground = Obj("Ground Floor", house.transform, Vector3.zero).AddComponent<Floor>();
        // The upper floor sits 3 units up, so every upstairs room, node and loo uses y of 3 or
        // more.
        upper = Obj("Upper Floor", house.transform, new Vector3(0, 3, 0)).AddComponent<Floor>();

        // The trailing numbers are the nights the room starts lit: the Living Room on nights 1, 2,
        // 3 and 5. The Landing and Study list none, so they start dark every night.
        Room living = AddRoom(ground, "Living Room", new Vector3(0, 0, 0), 1, 2, 3, 5);
        Room kitchen = AddRoom(ground, "Kitchen", new Vector3(6, 0, 0), 1, 3);
        Room hall = AddRoom(ground, "Hall", new Vector3(0, 0, 6), 1, 2, 4);
        Room landing = AddRoom(upper, "Landing", new Vector3(0, 3, 6));
        Room bedroom = AddRoom(upper, "Bedroom", new Vector3(6, 3, 6), 2);
        Room study = AddRoom(upper, "Study", new Vector3(0, 3, 12));
        // Listed both ways, so each room names the other as its composite.
        hall.compositeRooms.Add(landing); // one stairwell, one light
        landing.compositeRooms.Add(hall);

        // Call order matters here: Node makes the first node created in a room its safe node. That
        // gives Sofa, Kitchen table, Foot of the stairs, Top of the stairs, Bedside and Study
        // middle. The last number is the node's yaw in degrees.
        PlayerNode sofa = Node(living, "Sofa", new Vector3(0, 0, -1), 0);
        PlayerNode behindSofa = Node(living, "Behind the sofa", new Vector3(-1.5f, 0, -2.2f), 20, true);
        PlayerNode table = Node(kitchen, "Kitchen table", new Vector3(5.5f, 0, 0), 90);
        PlayerNode stairsFoot = Node(hall, "Foot of the stairs", new Vector3(0, 0, 5.5f), 0);
        PlayerNode stairsTop = Node(landing, "Top of the stairs", new Vector3(0, 3, 6.5f), 0);
        PlayerNode bedside = Node(bedroom, "Bedside", new Vector3(5.5f, 3, 6), 90);
        PlayerNode underBed = Node(bedroom, "Under the bed", new Vector3(6.5f, 3, 7.2f), 270, true);
        PlayerNode studyMiddle = Node(study, "Study middle", new Vector3(0, 3, 10.8f), 0);
        PlayerNode desk = Node(study, "Study desk", new Vector3(0, 3, 13), 0);
        PlayerNode closet = Node(study, "Study closet", new Vector3(-2, 3, 12), 270, true);
        PlayerNode fireplace = Node(study, "Study fireplace", new Vector3(2, 3, 12), 90);

        // Each Steps call makes a one-way loo on the first node that leads to the second, so every
        // way back needs its own call.
        Steps(sofa, table, "Footprints to Kitchen");
        Steps(sofa, stairsFoot, "Footprints to Hall");
        Steps(sofa, behindSofa, "Hide behind the sofa", L.HIDING_PLACE);
        Steps(behindSofa, sofa, "Back to the sofa");
        Steps(table, sofa, "Footprints to Living Room");
        Steps(stairsFoot, sofa, "Footprints to the sofa");
        Steps(stairsFoot, stairsTop, "Stairs up");
        Steps(stairsTop, stairsFoot, "Stairs down");
        Steps(stairsTop, bedside, "Footprints to Bedroom");
        Steps(stairsTop, studyMiddle, "Footprints to Study");
        Steps(bedside, stairsTop, "Footprints to Landing");
        Steps(bedside, underBed, "Hide under the bed", L.HIDING_PLACE);
        Steps(underBed, bedside, "Out from under the bed");
        Steps(studyMiddle, stairsTop, "Leave the study");
        Steps(studyMiddle, desk, "Footprints to desk");
        Steps(studyMiddle, fireplace, "Footprints to fireplace");
        Steps(studyMiddle, closet, "Hide in the closet", L.HIDING_PLACE);
        Steps(desk, studyMiddle, "Back from the desk");
        Steps(closet, studyMiddle, "Out of the closet");
        Steps(fireplace, studyMiddle, "Back from the fireplace");

        // Placed on each room's first node; switches must exist before MNode runs, because MNode
        // links a room's switch to its non-hiding monster nodes.
        Switch(sofa, living, new Vector3(-0.6f, 1.3f, 1.5f));
        Switch(table, kitchen, new Vector3(7.5f, 1.3f, 1.2f));
        Switch(stairsFoot, hall, new Vector3(-1.2f, 1.3f, 7.5f));
        Switch(stairsTop, landing, new Vector3(-1.2f, 4.3f, 8));
        Switch(bedside, bedroom, new Vector3(7.5f, 4.3f, 7));
        Switch(studyMiddle, study, new Vector3(-0.8f, 4.3f, 12.5f));

        // The Kitchen door starts open and the Bedroom door closed; a null key type leaves them
        // unlocked.
        AddDoor(table, "Kitchen door", L.DOOR, new Vector3(7.6f, 1.2f, -0.8f), true, null);
        AddDoor(bedside, "Bedroom door", L.DOOR, new Vector3(7.6f, 4.2f, 5), false, null);
        // Stays locked until an item of type "study key" is collected, the type given to the Study
        // key collectible below.
        Door studyDoor = AddDoor(studyMiddle, "Study door", L.DOOR, new Vector3(0.8f, 4.2f, 9.6f), false, "study key");
        // A Door on a MOVING_THING loo, so the drawer uses the same open and closed state and
        // DoorView line as a door.
        AddDoor(desk, "Ink drawer", L.MOVING_THING, new Vector3(-0.6f, 4.1f, 14.3f), false, null); // opens like a door

        // pages per night: 1 Kitchen+Bedroom (+ the placeholder), 2 Hall+Landing+Bedroom, 3 Kitchen+Hall,
        // 4 Hall+Landing+Bedroom, 5 Kitchen+Hall+Landing; the tutorial's page, book, ink and key
        Collect(table, "Kitchen page", "page", new Vector3(7, 0.9f, 0.8f), 1, 3, 5);
        // The trailing numbers are the nights a collectible is out. Night 2, for example, has the
        // Hall, Landing and Bedroom pages: three, matching that night's pagesToWin of 3.
        Collect(stairsFoot, "Hall page", "page", new Vector3(1, 0.9f, 7.5f), 2, 3, 4, 5);
        Collect(stairsTop, "Landing page", "page", new Vector3(1.2f, 3.9f, 8), 2, 4, 5);
        Collect(bedside, "Bedroom page", "page", new Vector3(7.5f, 3.9f, 5.8f), 1, 2, 4);
        // The remaining four are tutorial items, active only on night 0.
        Collect(fireplace, "Study page", "page", new Vector3(3.4f, 4.1f, 12.3f), 0);
        Collect(fireplace, "Study key", "study key", new Vector3(3.4f, 4.3f, 11.5f), 0);
        Collect(desk, "Ink bottle", "ink", new Vector3(-1, 4.3f, 14.4f), 0);
        Collect(desk, "Book drawer", "book", new Vector3(0.6f, 4.1f, 14.3f), 0);

        // monster nodes, linked both ways by MonsterNodeController; the stairs are the floors' portal
        MonsterNode livingCorner = MNode(living, "Living Room corner", new Vector3(1.5f, 0, 1.5f), false);
        // Nodes are made in order from the Living Room corner outward, since each one can only
        // list neighbours that already exist.
        MonsterNode kitchenCorner = MNode(kitchen, "Kitchen corner", new Vector3(7.5f, 0, -1.5f), false, livingCorner);
        MonsterNode hallCorner = MNode(hall, "Hall corner", new Vector3(1, 0, 7), false, livingCorner);
        MonsterNode landingCorner = MNode(landing, "Landing corner", new Vector3(1.2f, 3, 7.2f), false, hallCorner);
        // A hiding node, so MNode gives it no light switch even though the Bedroom has one.
        MNode(bedroom, "Bedroom corner", new Vector3(7.5f, 3, 4.5f), true, landingCorner);
        MonsterNode doorway = MNode(study, "Study doorway", new Vector3(0, 3, 9.8f), false, landingCorner);
        MNode(study, "Study desk corner", new Vector3(1.2f, 3, 14), false, doorway);
        // A monster leaves the ground floor at the Hall corner and arrives at the Landing corner;
        // the upper floor's portal runs the other way.
        ground.portals = new List<FloorPortal> { new FloorPortal { to = upper, from = hallCorner, teleportTo = landingCorner } };
        upper.portals = new List<FloorPortal> { new FloorPortal { to = ground, from = landingCorner, teleportTo = hallCorner } };

        // the typewriter of the tutorial, at the desk (wired in HouseScene.Tutorial.cs)
        GameObject tw = Loo(desk, "Typewriter", L.TYPEWRITER, new Vector3(0, 4.2f, 14.4f), null).gameObject;
        // The Typewriter sits on the loo's own GameObject, so the loo and the tutorial logic share
        // one object.
        typewriter = tw.AddComponent<Typewriter>();

        // ---- the player rig: head camera with the reticle, view line, chair UI, book, scare cams ----
        GameObject rig = Obj("Player", null, sofa.transform.position);
        // The rig starts at the Sofa's position.
        player = rig.AddComponent<Player>();
        player.enterSoundDefault = "Hide enter";
        player.exitSoundDefault = "Hide exit";
        player.runSound = "Player run";
        player.blinkCam = Obj("Blink Cam", rig.transform, rig.transform.position).transform;
        cameraController = rig.AddComponent<CameraController>();
        // The head is 1.5 units above the rig; its MainCamera tag makes it what Camera.main
        // returns, which the tap and look commands and PlayerView use.
        GameObject head = Obj("Head", rig.transform, rig.transform.position + Vector3.up * 1.5f);
        head.tag = "MainCamera";
        head.AddComponent<Camera>().fieldOfView = 60f;
        cameraController.activeCamera = head.transform;
        // The filler's cursor, fill image and fader are private fields, so they are filled by
        // reflection through Set.
        ReticleFiller filler = Obj("ReticleFiller", head.transform, head.transform.position).AddComponent<ReticleFiller>();
        GameObject reticle = Obj("Reticle", filler.transform, head.transform.position);
        reticle.AddComponent<Canvas>();
        GameObject cursor = Obj("Cursor", reticle.transform, head.transform.position + Vector3.forward);
        Set(filler, "cursor", cursor.AddComponent<RectTransform>());
        Set(filler, "fillImage", cursor.AddComponent<Image>());
        Set(filler, "fader", reticle.AddComponent<Fader>());
        // A root object whose TextMesh PlayerView rewrites every frame, so the screen print shows
        // where the player is.
        Obj("View", null, Vector3.zero).AddComponent<TextMesh>().gameObject.AddComponent<PlayerView>();

        uiChair = Obj("UIChair", rig.transform, rig.transform.position + new Vector3(0, 1.2f, 1)).AddComponent<UIChair>();
        Transform chair = uiChair.transform;
        pageMap = Dialog(chair, "Page Map", false, false); // wakes first: HintManager.chairDialog
        uiChair.subtitlePanel = Obj("Subtitle", chair, chair.position);
        uiChair.subtitleText = Obj("Text", uiChair.subtitlePanel.transform, chair.position).AddComponent<UIText>();
        uiChair.subtitlePanel.SetActive(false);
        // The one dialog with a button; its label has no localized entry, so other code sets it.
        dialog = uiChair.dialog1B = Dialog(chair, "Dialog", true, true, "Dialog Button");
        pauseMenu = uiChair.pauseMenu = Dialog(chair, "Pause Menu", false, true);
        Button(pauseMenu.transform, "Resume", Str("Resume"), null);
        Button(pauseMenu.transform, "Retry", Str("Retry"), null);
        Button(pauseMenu.transform, "Main Menu", Str("Main menu"), null).gameObject.AddComponent<BackToMain>();
        // Gathered with inactive children included, in creation order: Resume, Retry, Main Menu.
        Set(pauseMenu, "buttons", pauseMenu.GetComponentsInChildren<Button>(true));
        winScreen = uiChair.winScreen = Dialog(chair, "Win Screen", true, true);
        Set(winScreen, "buttons", new[] { Button(winScreen.transform, "Next", Str("Next"), null) });
        uiChair.continueScreen = Obj("Continue Screen", chair, chair.position);
        Label(uiChair.continueScreen.transform, "Text", Str("Watch a video to keep your pages?"));
        // Hidden only after their buttons were gathered; the page map is left active.
        foreach (GameObject go in new[] { dialog.gameObject, pauseMenu.gameObject, winScreen.gameObject, uiChair.continueScreen })
            go.SetActive(false);

        book = Obj("MagicBook", rig.transform, rig.transform.position + new Vector3(0, 1, 0.5f)).AddComponent<MagicBook>();
        book.bookOpenSound = "Book open";
        book.bookCloseSound = "Book close";
        book.bookCollectSound = "Book collect";
        // The Pages text and the Book animator are blank children with no wiring here.
        Obj("Pages", book.transform, book.transform.position).AddComponent<Text>();
        Obj("Book", book.transform, book.transform.position).AddComponent<Animator>();
        book.completedBookGlow = Sign("Glow", book.transform, book.transform.position, "the book glows");
        book.completedBookGlow.SetActive(false);

        // ---- the monsters, each with its scare cam (single and dual camera rigs) ----
        AddMonster(Monster.Type.Slappy, "Slappy", landingCorner, 1.6f, head.transform);
        AddMonster(Monster.Type.BlueGnome, "Blue Gnome", MNodeNamed("Bedroom corner"), 0.6f, head.transform);

        // ---- managers ----
        Obj("PlayerNodeController", null, Vector3.zero).AddComponent<PlayerNodeController>();
        Obj("MonsterNodeController", null, Vector3.zero).AddComponent<MonsterNodeController>();
        Obj("ActionNodeController", null, Vector3.zero).AddComponent<ActionNodeController>();
        Obj("CollectionManager", null, Vector3.zero).AddComponent<CollectionManager>();
        hints = Obj("HintManager", null, Vector3.zero).AddComponent<HintManager>();
        List<RoomAudio> roomHints = new List<RoomAudio>();
        foreach (Room r in rooms.Values)
            roomHints.Add(new RoomAudio { room = r, audio = "Hint " + r.name, subTitleText = Str("A page is hidden in the " + r.name + ".") });
        Set(hints, "roomAudio", roomHints.ToArray());
        // HintManager's arrays are private, so they are set by reflection.
        Set(hints, "floorAudio", new[] {
            new FloorAudio { floor = ground, audio = "Hint downstairs", subTitleText = Str("Try downstairs.") },
            new FloorAudio { floor = upper, audio = "Hint upstairs", subTitleText = Str("Try upstairs.") } });

        // ---- Progression with one night per chapter and their events ----
        progression = Obj("Progression", null, Vector3.zero).AddComponent<Progression>();
        progression.totalNights = 5;
        progression.uiPrefab = uiPrefab;
        progression.dialogButtonLabelRef = Str("Let's go");
        // Six slots, so nights[n] is night n for 0 to 5; AddNight stores each one at its index.
        nights = new Night[6];
        Night n0 = AddNight(0, study, 0, "Tutorial", null);
        // Only the tutorial begins without the book.
        n0.startWithoutBook = true;
        Night n1 = AddNight(1, living, 3, "Chapter 1: Lights Out", "Slappy has torn the pages out of the book. Find them before he finds you.");
        Night n2 = AddNight(2, living, 3, "Chapter 2: Upstairs", null);
        Night n3 = AddNight(3, living, 2, "Chapter 3: The Stairs", "The pages are scattered again. Watch the stairs.");
        Night n4 = AddNight(4, kitchen, 3, "Chapter 4: The Blue Gnome", "A blue gnome has come to help Slappy. Catch it if you can.");
        Night n5 = AddNight(5, living, 3, "Chapter 5: The Last Night", "The last night. There is no pause, and no way out.");

        // Each On call makes one night event: every If builds a condition, and the actions follow.
        // For example, If(C.TIME_IN_NIGHT, "time", 3f) sets the condition's time field to 3.
        On(n1, "Leave the room hint", new[] { If(C.IN_FIRST_ROOM), If(C.TIME_IN_NIGHT, "time", 3f) },
            Say("Tap the footprints to leave the living room.", 10f));
        On(n1, "Kitchen lights fail", new[] { If(C.PLAYER_ARRIVE_IN_ROOM, "room", kitchen), If(C.LIGHT_ON, "room", kitchen) },
            Send(kitchen, "Trigger"), Say("The kitchen lights just went out.", 4f), Say("Find the light switch.", 3f));
        // Sets the condition's s field to "page" and its num field to 2.
        On(n1, "Second page", new[] { If(C.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE, "s", "page", "num", 2) },
            Say("One more page to go.", 4f));
        // Sets the condition's time field to 20 and its f field to 10.
        On(n2, "Hall light flickers", new[] { If(C.RANDOM_TIME, "time", 20f, "f", 10f) }, Send(hall, "Trigger"));
        On(n2, "Stairwell", new[] { If(C.PLAYER_ARRIVE_AT_NODE, "playerNode", stairsTop), If(C.LIGHT_ON, "room", landing) },
            Say("The stairwell light reaches up here.", 3f));
        On(n3, "Halfway", new[] { If(C.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE, "s", "page", "num", 1) }, Say("Halfway there.", 3f));
        // The last argument sets the spawned monster's hunt flag.
        On(n3, "Slappy comes", new[] { If(C.TIME_IN_NIGHT, "time", 45f) }, Spawn(Monster.Type.Slappy, landingCorner, true));
        On(n4, "Gnome appears", new[] { If(C.TIME_IN_NIGHT, "time", 2f) }, Spawn(Monster.Type.BlueGnome, MNodeNamed("Bedroom corner"), false),
            Say("Something small giggles upstairs.", 3f));
        On(n5, "No pause", new[] { If(C.TIME_IN_NIGHT, "time", 1f) }, Say("There is no pausing now.", 3f));
        On(n5, "Slappy hunts", new[] { If(C.TIME_IN_NIGHT, "time", 60f) }, Spawn(Monster.Type.Slappy, kitchenCorner, true));

        // the page map's markers: one per page, and the gnome on the nights it drops one
        List<MarkerMapping> markers = new List<MarkerMapping>();
        // One marker per page collectible (Kitchen, Hall, Landing, Bedroom and Study pages, so
        // five), plus the gnome's marker for night 4.
        foreach (Collectible c in collectibles.Values)
            if (c.collectionType == "page")
                markers.Add(new MarkerMapping { markerObject = Obj(c.name + " marker", pageMap.transform, pageMap.transform.position), colectiblePage = c });
        markers.Add(new MarkerMapping { markerObject = Obj("Gnome marker", pageMap.transform, pageMap.transform.position), dropMonster = monsters[Monster.Type.BlueGnome], monsterNights = new[] { 4 } });
        foreach (MarkerMapping m in markers)
            m.markerObject.SetActive(false);
        // BuildHints reads this array back by reflection to label the markers, so it must be set
        // before the hooks run.
        Set(pageMap, "markerMappings", markers.ToArray());

        // Run last, because the hooks look up nodes, loos, rooms, monsters and collectibles that
        // Build made earlier by name.
        BuildMonsters();
        BuildPages();
        BuildTutorial();
        BuildHints();
    }

    // ---- building blocks ----

    private static ManagedEntryRef Str(string english)
    {
        // Passes no translations, so every string built here has English text only; the same
        // English text returns the same entry.
        return GameHost.Str(english);
    }

    private static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // Parented first, then placed, so the given position is in world space whatever the
        // parent's position is.
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    // Blank art: an object whose only look is a line of text in the screen print.
    private static GameObject Sign(string name, Transform parent, Vector3 position, string text)
    {
        GameObject go = Obj(name, parent, position);
        // The text is the object's only look; it shows up in GameHost's screen print.
        go.AddComponent<TextMesh>().text = text;
        return go;
    }

    private static UIText Label(Transform parent, string name, ManagedEntryRef entry)
    {
        UIText text = Obj(name, parent, parent.position).AddComponent<UIText>();
        // Only a valid entry gets a Localize that binds the text to it; otherwise the UIText is
        // left for other code to fill.
        if (entry.IsValid)
        {
            Localize localize = text.gameObject.AddComponent<Localize>();
            localize.uiText = text;
            localize.localizedString = entry;
        }
        return text;
    }

    private static Button Button(Transform parent, string name, ManagedEntryRef label, UnityAction onClick)
    {
        GameObject go = Obj(name, parent, parent.position);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // A null action leaves the button with no listener.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        Label(go.transform, "Text", label);
        return button;
    }

    // A ChairDialog with its title and body texts, and (for buttonName) one button whose label the code sets.
    private static ChairDialog Dialog(Transform parent, string name, bool title, bool body, string buttonName = null)
    {
        // The private arrays are all set, empty where unused, so none is left unassigned; with
        // buttonName given, buttons and labels are replaced by one-element arrays.
        ChairDialog d = Obj(name, parent, parent.position).AddComponent<ChairDialog>();
        if (title)
            Set(d, "title", Label(d.transform, "Title", default(ManagedEntryRef)));
        if (body)
            Set(d, "body", Label(d.transform, "Body", default(ManagedEntryRef)));
        Set(d, "buttons", new Button[0]);
        Set(d, "labels", new UIText[0]);
        if (buttonName != null)
        {
            Button b = Button(d.transform, buttonName, default(ManagedEntryRef), null);
            Set(d, "buttons", new[] { b });
            // The label is the UIText that Button created under b, found with inactive children
            // included.
            Set(d, "labels", new[] { b.GetComponentInChildren<UIText>(true) });
        }
        Set(d, "markerMappings", new MarkerMapping[0]);
        Set(d, "allFloorMaps", new GameObject[0]);
        Set(d, "floorMappings", new FloorMapping[0]);
        return d;
    }

    // A room with its ArtRoom (lit and dark children) and its audio source object under HouseAudio.
    private static Room AddRoom(Floor floor, string name, Vector3 center, params int[] litNights)
    {
        Room room = Obj(name, floor.transform, center).AddComponent<Room>();
        room.nightsToStartLit = new List<int>(litNights);
        // For the Kitchen this gives "Kitchen audio", "Kitchen lit loop" and "Kitchen dark loop";
        // the loop names match what Register sets lengths for.
        room.audioHouseSourceObject = name + " audio";
        room.ambientLitLoop = name + " lit loop";
        room.ambientDarkLoop = name + " dark loop";
        room.turnOnSound = "Light switch on";
        room.compositeRooms = new List<Room>();
        Obj(room.audioHouseSourceObject, houseAudio, center);
        // Named like its room, so artHouse.Find(room name) finds it, as the monster part does for
        // the Kitchen.
        ArtRoom art = Obj(name, artHouse, center).AddComponent<ArtRoom>();
        art.litChild = Sign("Lit", art.transform, center + Vector3.up * 2.5f, "lights on");
        art.darkChild = Sign("Dark", art.transform, center + Vector3.up * 2.5f, "dark");
        // By default each art state's shadow projector is its own sign object.
        art.monsterShadowProjectorLit = art.litChild.transform;
        art.monsterShadowProjectorDark = art.darkChild.transform;
        rooms[name] = room;
        return room;
    }

    // The first node of a room is its safe node.
    private static PlayerNode Node(Room room, string name, Vector3 position, float yaw, bool hiding = false)
    {
        PlayerNode node = Obj(name, room.transform, position).AddComponent<PlayerNode>();
        node.transform.rotation = Quaternion.Euler(0, yaw, 0);
        node.hidingPlace = hiding;
        if (hiding)
        {
            // Only hiding nodes get a peek box: 1.2 by 0.8 by 1.2, centred 1.2 units above the
            // node.
            node.peekBox = Obj("Peek box", node.transform, position + Vector3.up * 1.2f).AddComponent<BoxCollider>();
            node.peekBox.size = new Vector3(1.2f, 0.8f, 1.2f);
        }
        // Only the room's first node becomes its safe node; later calls leave it unchanged.
        if (room.safeNode == null)
            room.safeNode = node;
        nodes[name] = node;
        return node;
    }

    // A loo picked from node at: on the LookyLoo layer, with a box for the rays and an outline blinger.
    private static LookyLoo Loo(PlayerNode at, string name, L type, Vector3 position, PlayerNode target)
    {
        return Loo(at, Obj(name, at.transform, position), type, target);
    }

    private static LookyLoo Loo(PlayerNode at, GameObject go, L type, PlayerNode target)
    {
        // NameToLayer gives -1 when no layer has that name.
        go.layer = LayerMask.NameToLayer("LookyLoo");
        go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        LookyLoo loo = go.AddComponent<LookyLoo>();
        loo.type = type;
        loo.target = target;
        go.AddComponent<OutlineBlinger>();
        go.AddComponent<Renderer>(); // the outline the blinger pulses
        // Registered twice: in the node's own list and in loos by name, where a repeated name
        // overwrites the earlier dictionary entry but both stay in their nodes' lists.
        at.lookyLoos.Add(loo);
        loos[go.name] = loo;
        return loo;
    }

    // Footprints (or a hiding place) a little way from a node toward the next, at waist height and
    // a little to the right, so the way back from the next node does not hide them.
    private static void Steps(PlayerNode from, PlayerNode to, string name, L type = L.FOOT_PRINTS)
    {
        // Worked example, Sofa (0,0,-1) to Kitchen table (5.5,0,0). flat is (5.5,0,1), length
        // about 5.59; 0.45 of that is 2.52, clamped to 2. Turning the direction 90 degrees about y
        // gives the right-hand offset of 0.3. The height is 1, so p is about (2.02,1,-0.94). For
        // the stairs up, 0.45 is clamped to 1.2 and the 3-unit rise lifts the loo to 1.9. Nodes at
        // the same x and z give a zero direction, so the loo sits straight above the start.
        Vector3 a = from.transform.position, b = to.transform.position;
        Vector3 flat = new Vector3(b.x - a.x, 0, b.z - a.z);
        Vector3 p = a + flat.normalized * Mathf.Clamp(flat.magnitude * 0.45f, 1.2f, 2f) + Quaternion.Euler(0, 90, 0) * flat.normalized * 0.3f
            + Vector3.up * (1f + Mathf.Max(0, b.y - a.y) * 0.3f);
        Loo(from, name, type, p, to);
    }

    private static void Switch(PlayerNode at, Room room, Vector3 position)
    {
        // The loo is named after the room, for example "Study light switch", which the tutorial
        // looks up.
        Loo(at, room.name + " light switch", L.LIGHT_SWITCH, position, null).gameObject.AddComponent<LightSwitch>().room = room;
    }

    // A door (or drawer) the player opens and closes; with a key type it stays locked until that key is collected.
    private static Door AddDoor(PlayerNode at, string name, L type, Vector3 position, bool open, string keyType)
    {
        Door door = Loo(at, name, type, position, null).gameObject.AddComponent<Door>();
        door.open = open;
        // A door is locked exactly when it has a key type.
        door.playerLocked = keyType != null;
        door.keyType = keyType;
        // An empty sign whose text DoorView rewrites every frame.
        Sign("State", door.transform, position, "").AddComponent<DoorView>();
        doors[name] = door;
        return door;
    }

    private static void Collect(PlayerNode at, string name, string type, Vector3 position, params int[] activeNights)
    {
        Collectible c = Loo(at, name, L.COLLECTIBLE, position, null).gameObject.AddComponent<Collectible>();
        c.collectionType = type;
        c.activeNights = new List<int>(activeNights);
        // Node parents each node to its room, so the node's parent is the room the collectible
        // belongs to.
        c.room = at.transform.parent.GetComponent<Room>();
        collectibles[name] = c;
    }

    private static MonsterNode MNode(Room room, string name, Vector3 position, bool hiding, params MonsterNode[] neighbours)
    {
        MonsterNode node = Obj(name, room.transform, position).AddComponent<MonsterNode>();
        node.room = room;
        node.hiding = hiding;
        // Links are added only on this node; the existing comment above says MonsterNodeController
        // makes them two-way.
        node.neighbours.AddRange(neighbours);
        // Searched with inactive children included; it finds a switch only if Switch has already
        // run for this room.
        LightSwitch ls = room.GetComponentInChildren<LightSwitch>(true);
        if (ls != null && !hiding)
            node.lightSwitch = ls;
        monsterNodes[name] = node;
        return node;
    }

    private static MonsterNode MNodeNamed(string name)
    {
        // An unknown name throws KeyNotFoundException.
        return monsterNodes[name];
    }

    private static List<LookyLoo> Loos(params string[] names)
    {
        List<LookyLoo> list = new List<LookyLoo>();
        foreach (string n in names)
            list.Add(loos[n]);
        return list;
    }

    // A monster at its node (active, so it registers), with a head, an animator and its scare cam under the player's head.
    private static void AddMonster(Monster.Type type, string name, MonsterNode home, float height, Transform playerHead)
    {
        // Created active at its home node with currentNode already set.
        Monster m = Obj(name, null, home.transform.position).AddComponent<Monster>();
        m.type = type;
        m.currentNode = home;
        m.playerDetector.head = Obj("Head", m.transform, home.transform.position + Vector3.up * height).transform;
        Obj("Model", m.transform, home.transform.position).AddComponent<Animator>();
        // The scare cam rig hangs under the player's head and starts inactive; its single camera
        // and its left and right eye cameras are the two rigs it can show.
        JumpScareCam scare = Obj(name + " scare cam", playerHead, playerHead.position).AddComponent<JumpScareCam>();
        scare.length = 2f;
        scare.singleCamParent = Obj("Single cam", scare.transform, playerHead.position);
        scare.singleCamParent.AddComponent<Camera>();
        scare.dualCamParent = Obj("Dual cam", scare.transform, playerHead.position);
        Obj("Left eye", scare.dualCamParent.transform, playerHead.position).AddComponent<Camera>();
        Obj("Right eye", scare.dualCamParent.transform, playerHead.position).AddComponent<Camera>();
        scare.gameObject.SetActive(false);
        m.jumpScareCam = scare;
        monsters[type] = m;
    }

    private static Night AddNight(int n, Room start, int pagesToWin, string title, string intro)
    {
        // Parented to Progression, and night.night keeps the index that nights[] uses.
        Night night = Obj("Night " + n, progression.transform, Vector3.zero).AddComponent<Night>();
        night.night = n;
        night.startingRoom = start;
        night.pagesToWin = pagesToWin;
        night.chapterTextRef = Str(title);
        // A night with no intro text gets neither intro text nor intro voice-over; its name would
        // otherwise be "VO night 3 intro", for example.
        if (intro != null)
        {
            night.introTextRef = Str(intro);
            night.introVO = "VO night " + n + " intro";
        }
        night.restartLoc = Str("Try again.");
        if (pagesToWin > 0) // the tutorial has no book to complete
        {
            night.bookCompleteVO = "VO book complete";
            night.bookCompleteLoc = Str("The book is complete!");
        }
        // For example, "Tutorial: complete".
        night.victoryTitle = Str(title + ": complete");
        night.victoryTexts = new[] { Str("You made it through the night."), Str("But Slappy is still out there...") };
        nights[n] = night;
        return night;
    }

    // A NightCondition with its settings given as name, value pairs.
    private static NightCondition If(C type, params object[] settings)
    {
        // Settings are read as name and value pairs, and an unpaired last item is ignored. Each
        // value must fit the named field's type, or Set throws, so
        // If(C.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE, "s", "page", "num", 1) sets s to "page" and
        // num to the int 1.
        NightCondition c = new NightCondition { type = type };
        for (int i = 0; i + 1 < settings.Length; i += 2)
            Set(c, (string)settings[i], settings[i + 1]);
        return c;
    }

    private static NightAction Say(string text, float seconds, NightAction.NightActionType type = NightAction.NightActionType.SUBTITLE)
    {
        // The action's f field holds the subtitle's seconds; the type defaults to a plain
        // subtitle.
        return new NightAction { type = type, subtitleRef = Str(text), f = seconds };
    }

    private static NightAction Send(Component target, string message)
    {
        // The target's GameObject and the message name, for example "Trigger" for the Kitchen's
        // room.
        return new NightAction { type = NightAction.NightActionType.MESSAGE, obj = target.gameObject, s = message };
    }

    private static NightAction Spawn(Monster.Type type, MonsterNode node, bool hunt)
    {
        // The monster to spawn goes in monster, and its node's GameObject in obj.
        return new NightAction { type = NightAction.NightActionType.SPAWN_MONSTER, monster = type, obj = node.gameObject, hunt = hunt };
    }

    private static NightEvent On(Night night, string name, NightCondition[] when, params NightAction[] then)
    {
        // Parented to its night, so each night owns its events; an event's path reads, for
        // example, "Night 1/Kitchen lights fail".
        NightEvent e = Obj(name, night.transform, Vector3.zero).AddComponent<NightEvent>();
        e.conditions.AddRange(when);
        e.actions.AddRange(then);
        return e;
    }
}

/// <summary>
/// Stands in for the picture on the screen (the art is blank): one line saying where the player
/// is or walks to, the loos that can be picked there (those the camera does not see marked) and
/// the reticle's fill while it fills.
/// </summary>
public class PlayerView : MonoBehaviour
{
    void LateUpdate()
    {
        // Rebuilt every LateUpdate from the controller's and camera's current state.
        TextMesh mesh = GetComponent<TextMesh>();
        PlayerNodeController pnc = PlayerNodeController.instance;
        Camera cam = Camera.main;
        // Blank until a node controller with a current node and a main camera both exist.
        if (pnc == null || pnc.currentNode == null || cam == null)
        {
            mesh.text = "";
            return;
        }
        // While moving, the current node is the one being walked to.
        if (pnc.IsPlayerMoving())
        {
            mesh.text = "walking to " + pnc.currentNode.name;
            return;
        }
        List<string> names = new List<string>();
        foreach (LookyLoo loo in pnc.GetActiveLoos())
        {
            Vector3 p = cam.WorldToScreenPoint(loo.transform.position);
            // Seen means in front of the camera (z above 0) and inside the screen rectangle;
            // anything else gets "(out of view)".
            bool seen = p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
            names.Add(seen ? loo.name : loo.name + " (out of view)");
        }
        string text = "at " + pnc.currentNode.name;
        if (CameraController.instance != null && CameraController.instance.hiding)
            text += ", hiding";
        text += "; can pick: " + (names.Count > 0 ? string.Join(", ", names) : "nothing");
        ReticleFiller filler = FindObjectOfType<ReticleFiller>();
        // The fill shows as a rounded percentage, so 0.456 prints as 46%, and only while it is
        // above zero.
        if (filler != null && filler.GetFill() > 0)
            text += "; reticle " + Mathf.RoundToInt(filler.GetFill() * 100) + "%";
        mesh.text = text;
    }
}
