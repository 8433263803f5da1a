/*
 * Builds the menu scene's object tree in code and hands LevelLogic references to its panels,
 * buttons and loading screen. Register must run before Build, because Build copies the
 * loading-screen prefab reference that Register stores in a static field. Every object is made
 * through Obj, and every clickable element goes through Button. FireWithInt, Cycler and Sign each
 * add a MenuButton that carries a message name, and sometimes an integer or a list of selections,
 * for LevelLogic. HeadTracking turns the camera with the phone's gyroscope.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameHost;
using UnityEngine.Events;
using UnityEngine.UI;
using DALVERO.Core;
using DALVERO.SharedCore;

/// <summary>
/// The scene "MainWithChapters": the menu around LevelLogic, built as the editor would have laid it
/// out, with blank art: a camera with the reticle, the canvas with the logos, main menu, chapters,
/// options, VR options and offers panels, two world-space signs, and the loading-screen prefab.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Set by Register and read by Build. It keeps its default value if Build runs first.
    /// </summary>
    private static AssetManagerRef loadingScreen;

    /// <summary>Registers the loading-screen prefab LevelLogic spawns.</summary>
    public static void Register()
    {
        GameObject screen = new GameObject("LoadingScreen");
        // The template is made inactive before its components are added, then passed to
        // GameHost.Prefab as the prefab's source object.
        screen.SetActive(false);
        screen.AddComponent<Canvas>();
        Label(screen.transform, Str("Loading...", "Chargement..."));
        loadingScreen = GameHost.Prefab("UI/LoadingScreen", screen);
    }

    public static void Build()
    {
        // ToArray takes a copy of GameHost.prefabs as it stands when Build runs, so prefabs
        // registered afterwards are not in this array.
        Obj("PreseedManager", null).AddComponent<PreseedManager>().prefabs = GameHost.prefabs.ToArray();
        Obj("DALVEROFuseManager", null).AddComponent<DALVEROFuseManager>();
        LevelLogic ll = Obj("LevelLogic", null).AddComponent<LevelLogic>();
        ll.totalNights = 5; // as Progression's nights
        ll.loadingScreen = loadingScreen;
        // An empty array rather than null, so code reading it sees zero test scenes.
        ll.testScenes = new SceneRef[0];

        GameObject cam = Obj("Main Camera", null);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().fieldOfView = 60f;
        cam.AddComponent<HeadTracking>();
        ReticleFiller filler = Obj("ReticleFiller", cam.transform).AddComponent<ReticleFiller>();
        GameObject reticle = Obj("Reticle", filler.transform);
        reticle.AddComponent<Canvas>();
        GameObject cursor = Obj("Cursor", reticle.transform);
        cursor.transform.localPosition = new Vector3(0f, 0f, 1f);
        // The filler's cursor and fillImage fields are set by name through Set, and both point at
        // components on the same Cursor object.
        Set(filler, "cursor", cursor.AddComponent<RectTransform>());
        Set(filler, "fillImage", cursor.AddComponent<Image>());
        Obj("MergeCursor", reticle.transform).AddComponent<Image>().gameObject.AddComponent<MergeCursor>();

        Transform canvas = Obj("Canvas", null).transform;
        canvas.gameObject.AddComponent<Canvas>();
        LogoPicker logos = Obj("Logos", canvas).AddComponent<LogoPicker>();
        logos.englishLogo = Logo(logos, "English");
        logos.frenchLogo = Logo(logos, "French");
        logos.italianLogo = Logo(logos, "Italian");
        logos.germanLogo = Logo(logos, "German");
        logos.spanishLogo = Logo(logos, "Spanish");
        logos.koreanLogo = Logo(logos, "Korean");
        logos.chineseLogo = Logo(logos, "Chinese");
        logos.japaneseLogo = Logo(logos, "Japanese");

        // These three entries are used twice: as the main menu cycler's selections and as the
        // labels of the three control-mode buttons in the options panel.
        ManagedEntryRef touch = Str("Touch", "Tactile"), vr = Str("VR", "RV"), look = Str("Look around", "Regarder autour");
        ll.mainMenu = Obj("MainMenu", canvas);
        Transform main = ll.mainMenu.transform;
        Button(main, "Options", Str("Options", "Options"), ll.ShowOptions);
        MenuButton mode = Cycler(main, "ControlMode", "SetControlMode", touch, vr, look);
        // Index 1 of this cycler's selections (touch, vr, look) is the vr entry.
        mode.gameObject.AddComponent<MenuButtonVRSkipper>().entryToSkip = 1;
        ll.offersButton = FireWithInt(main, "Offers", Str("Offers", "Offres"), "ShowOffers", 0).GetComponent<Button>();
        // Both signs lie 6 units ahead and 1.5 below. The Play sign is 2 units to the left and the
        // Offers sign 2 to the right.
        Sign(main, "PlaySign", Str("Play", "Jouer"), "StartLevel", new Vector3(-2f, -1.5f, 6f));
        Sign(main, "OffersSign", Str("Offers", "Offres"), "ShowOffers", new Vector3(2f, -1.5f, 6f));

        ll.chapters = Obj("ChaptersPanel", canvas);
        // One slot more than totalNights, because index 0 is the tutorial. With 5 nights that
        // gives 6 buttons: Tutorial, then Night 1 to Night 5, each sending SetNight with its own
        // index.
        ll.chapterButtons = new MenuButton[ll.totalNights + 1];
        for (int n = 0; n <= ll.totalNights; n++)
            ll.chapterButtons[n] = FireWithInt(ll.chapters.transform, "Night" + n,
                n == 0 ? Str("Tutorial", "Tutoriel") : Str("Night " + n, "Nuit " + n), "SetNight", n);

        ll.options = Obj("OptionsPanel", canvas);
        Transform options = ll.options.transform;
        ll.optionsButtons = new Button[3];
        ManagedEntryRef[] modes = { touch, vr, look };
        string[] names = { "Touch", "VR", "Look" };
        for (int i = 0; i < 3; i++)
        {
            // A copy of i is needed because C# for loops share one loop variable. Without it,
            // every lambda would read i after the loop ends and call SetControlMode(3).
            int m = i;
            // Index i matches the cycler's selection order: 0 is Touch, 1 is VR and 2 is Look.
            ll.optionsButtons[i] = Button(options, names[i], modes[i], () => ll.SetControlMode(m));
        }
        Button(options, "ReverseTouchOn", Str("Reverse touch: on", "Toucher inversé : oui"), () => ll.SetReverseTouch(true));
        Button(options, "ReverseTouchOff", Str("Reverse touch: off", "Toucher inversé : non"), () => ll.SetReverseTouch(false));
        ll.shareScareButton = Cycler(options, "ShareScare", "ToggleShareYourScare",
            Str("Share your scare: off", "Partager ta frayeur : non"), Str("Share your scare: on", "Partager ta frayeur : oui"));
        // Cycler passes no label, so Button adds no Localize text. The only Text found here is the
        // plain one that Cycler creates itself.
        ll.shareScareText = ll.shareScareButton.GetComponentInChildren<Text>();
        FireWithInt(options, "PrivacyPolicy", Str("Privacy policy", "Confidentialité"), "ShowPrivacyPolicy", 0);
        Button(options, "Back", Str("Back", "Retour"), ll.HideOptions);

        ll.vrOptions = Obj("VROptionsPanel", canvas);
        Label(Obj("Info", ll.vrOptions.transform).transform, Str("Put your phone in the headset", "Place ton téléphone dans le casque"));
        Button(ll.vrOptions.transform, "Accept", Str("Play in VR", "Jouer en RV"), ll.AcceptVROptions);
        Button(ll.vrOptions.transform, "Back", Str("Back", "Retour"), ll.HideVROptions);

        ll.offers = Obj("OffersPanel", canvas);
        Transform offers = ll.offers.transform;
        FireWithInt(offers, "Tab0", Str("VR", "RV"), "ButtonOffer", 0);
        FireWithInt(offers, "Tab1", Str("Store", "Boutique"), "ButtonOffer", 1);
        ll.offerTabs = new[] { Obj("OfferTab0", offers), Obj("OfferTab1", offers) };
        Button(ll.offerTabs[0].transform, "VROffer", Str("Watch a video to unlock VR", "Regarde une vidéo pour la RV"), ll.ShowVROfferAd);
        FireWithInt(ll.offerTabs[0].transform, "BonusOffer", Str("Watch a video for a bonus chapter", "Regarde une vidéo pour un chapitre bonus"), "ShowBonusOfferAd", 0);
        FireWithInt(ll.offerTabs[1].transform, "Offer1", Str("Offer 1", "Offre 1"), "ShowOffer1", 0);
        FireWithInt(ll.offerTabs[1].transform, "Offer2", Str("Offer 2", "Offre 2"), "ShowOffer2", 0);
        FireWithInt(ll.offerTabs[1].transform, "Store", Str("Get the full game", "Le jeu complet"), "GotoStore", 0);
        Button(offers, "Close", Str("Close", "Fermer"), ll.HideOffers);
        // Only the first offer tab is left active, so the panel opens on tab 0. The whole offers
        // panel then starts hidden. The chapters, options and VR options panels stay active as
        // built.
        ll.offerTabs[1].SetActive(false);
        ll.offers.SetActive(false);
    }

    private static ManagedEntryRef Str(string english, string french)
    {
        // The English text goes through unchanged. The French text gets a "French:" prefix in
        // GameHost.Str's second argument.
        return GameHost.Str(english, "French:" + french);
    }

    private static GameObject Obj(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // A null parent puts the object at the scene root.
        go.transform.parent = parent;
        return go;
    }

    private static GameObject Logo(LogoPicker picker, string language)
    {
        GameObject logo = Obj(language + "Logo", picker.transform);
        // The logos show bracketed placeholder text instead of art.
        logo.AddComponent<Text>().text = "[" + language + " logo]";
        return logo;
    }

    // A child "Text" showing the entry through Localize.
    private static Text Label(Transform parent, ManagedEntryRef entry)
    {
        Text text = Obj("Text", parent).AddComponent<Text>();
        Localize localize = text.gameObject.AddComponent<Localize>();
        localize.uiText = text;
        localize.localizedString = entry;
        return text;
    }

    private static Button Button(Transform parent, string name, ManagedEntryRef label, UnityAction onClick)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // FireWithInt and Cycler pass null here and add their own MenuButton listener afterwards.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        // An invalid entry, such as the default value Cycler passes, adds no localized label
        // child.
        if (label.IsValid)
            Label(go.transform, label);
        return button;
    }

    // A UI MenuButton sending msg with its integer.
    private static MenuButton FireWithInt(Transform parent, string name, ManagedEntryRef label, string msg, int integer)
    {
        Button button = Button(parent, name, label, null);
        MenuButton mb = button.gameObject.AddComponent<MenuButton>();
        mb.msg = msg;
        mb.integer = integer;
        // An empty list rather than null. These buttons send their fixed integer instead of
        // cycling.
        mb.selections = new List<ManagedEntryRef>();
        button.onClick.AddListener(mb.FireWithInt);
        return mb;
    }

    // A UI MenuButton cycling through its selections, sending msg with the new index.
    private static MenuButton Cycler(Transform parent, string name, string msg, params ManagedEntryRef[] selections)
    {
        Button button = Button(parent, name, default(ManagedEntryRef), null);
        // A plain Text with no Localize, which leaves the shown text to whoever updates it.
        Obj("Text", button.transform).AddComponent<Text>();
        MenuButton mb = button.gameObject.AddComponent<MenuButton>();
        mb.msg = msg;
        mb.selections = new List<ManagedEntryRef>(selections);
        button.onClick.AddListener(mb.Fire);
        return mb;
    }

    // A world-space MenuButton: a text with a box, fired by a touch or half a second of gaze.
    private static void Sign(Transform parent, string name, ManagedEntryRef label, string msg, Vector3 position)
    {
        GameObject go = Obj(name, parent);
        // This sets a world position, not a local one, so the coordinates given by Build apply
        // even though the sign sits under the main menu object.
        go.transform.position = position;
        go.AddComponent<TextMesh>();
        // The label is assigned to the field localizedStringEntryRef, passed by name through Set.
        Set(go.AddComponent<LocalizedTextMesh>(), "localizedStringEntryRef", label);
        // The 2 by 0.6 by 0.2 box gives the sign a collider that rays can hit. Unlike the UI
        // buttons, no onClick listener is added here.
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 0.6f, 0.2f);
        MenuButton mb = go.AddComponent<MenuButton>();
        mb.msg = msg;
        mb.selections = new List<ManagedEntryRef>();
    }
}

/// <summary>
/// Stands in for the headset SDK's head tracking on the menu camera: it turns with the head (gyro).
/// </summary>
public class HeadTracking : MonoBehaviour
{
    void Update()
    {
        // Every frame the rotation is replaced with the raw device attitude, with no smoothing and
        // no offset.
        transform.rotation = Input.gyro.attitude;
    }
}
