using UnityEngine;

/// <summary>
/// The house scene's tutorial part (night 0): the Typewriter at the study desk wired to the study's
/// loos, collectibles, banged door, light and Slappy's nodes, with its voice-overs and subtitles.
/// Slappy runs in from the Landing to the closet, close enough to catch a player who does not hide.
/// </summary>
public static partial class HouseScene
{
    static partial void BuildTutorial()
    {
        Typewriter t = typewriter;
        Room study = rooms["Study"];
        t.keyTappingSound = "Typewriter keys";
        t.callForAttentionSound = "Typewriter ding";
        t.introductionVOList = new[] { "VO tutorial back story" };
        t.getInkVO = "VO get ink";
        t.inkRestoredVOList = new[] { "VO ink restored" };
        t.hidingEncouragement = "VO hide";
        t.slappyIntroWithBooksVOList = new[] { "VO slappy books" };
        t.findTheBookVOList = new[] { "VO find the book" };
        t.getPageVOList = new[] { "VO get page" };
        t.getKeyVOList = new[] { "VO get key" };
        t.openDoorVOList = new[] { "VO open door" };
        t.roomExitVOList = new[] { "VO room exit" };

        t.onlyLoosActiveForTutorialStart = Loos("Footprints to desk", "Typewriter", "Back from the desk");
        t.onlyLoosActiveForAfterInk = Loos("Back from the desk", "Hide in the closet", "Out of the closet");
        t.bookDrawerLoo = t.booksLookyLoo = loos["Book drawer"];
        t.inkDrawerLookyLoo = loos["Ink drawer"];
        t.inkLoo = loos["Ink bottle"];
        t.pageLookyLoo = loos["Study page"];
        t.keyLookyLoo = loos["Study key"];
        t.fireplaceLookyLoo = loos["Footprints to fireplace"];
        // the first book loo is pickable from anywhere: the way out of the closet after the monologue
        t.tooBookLoos = Loos("Out of the closet", "Footprints to desk").ToArray();
        t.tooPageLoos = Loos("Back from the desk", "Footprints to fireplace", "Study page", "Out of the closet").ToArray();
        t.tooLightLoos = Loos("Back from the fireplace", "Study light switch").ToArray();
        t.tooKeyLoos = Loos("Footprints to fireplace", "Study key").ToArray();
        t.tooDoorLoos = Loos("Back from the fireplace", "Back from the desk", "Out of the closet", "Study door").ToArray();
        t.roomNeedingLight = study;
        t.doorThatIsBanged = doors["Study door"];

        // Slappy comes from the Landing through the study door, runs up to the closet, then to the desk's books
        t.slappySpawnNode = MNodeNamed("Landing corner");
        t.slappyDangerNode = MNode(study, "Study closet front", new Vector3(-1, 3, 11.2f), false, MNodeNamed("Study doorway"));
        t.slappyBookNode = MNodeNamed("Study desk corner");
        PlayerNode middle = nodes["Study middle"];
        t.resetFromDeathTransform = Obj("Reset point", middle.transform, middle.transform.position).transform;
        t.typewriterPage = Sign("Typewriter page", t.transform, t.transform.position + Vector3.up * 0.2f,
            "The page reads: Slappy is coming for the book. Hide when he comes.");
        t.typewriterPage.SetActive(false);

        t.footStepsSubtitleLoc = Str("Tap the footprints to walk.");
        t.findTypewriterSubtitleLoc = Str("Something is ringing on the desk.");
        t.backStorySubtitleLoc = Str("The typewriter types by itself: Slappy is coming for the book.");
        t.getInkSubtitleLoc = Str("The typewriter is out of ink. Look in the drawer.");
        t.fixTypewriterSubtitleLoc = Str("Give the typewriter its ink.");
        t.goHideSubtitleLoc = Str("Someone is coming! Hide in the closet.");
        t.peekyStickSubtitleLoc = Str("Hold your finger down to hide.");
        t.vrHideSubtitleLoc = Str("Hold the button to hide.");
        t.peekyHoldSubtitleLoc = Str("Keep holding...");
        t.vrHideHoldSubtitleLoc = Str("Keep holding the button...");
        t.releaseSubtitleLoc = Str("He is gone. Let go.");
        t.findBookSubtitleLoc = Str("Find the book in the desk.");
        t.findPageSubtitleLoc = Str("A page flew into the fireplace.");
        t.turnOnLightSubtitleLoc = Str("It is too dark. Turn on the light.");
        t.findKeySubtitleLoc = Str("Find the key to the study.");
        t.unlockDoorSubtitleLoc = Str("Unlock the door.");
    }
}

/// <summary>
/// Stands in for the door's art: one line saying whether its door is open and locked.
/// </summary>
public class DoorView : MonoBehaviour
{
    void LateUpdate()
    {
        Door door = GetComponentInParent<Door>();
        GetComponent<TextMesh>().text = (door.open ? "open" : "closed") + (door.playerLocked ? ", locked" : "");
    }
}
