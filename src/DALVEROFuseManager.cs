using UnityEngine;

public class DALVEROFuseManager : MonoBehaviour {

    public static bool HasWatchedVRMovie = false;
    public static bool HasWatchedBonusChapterMovie = false;

    // Use this for initialization
    void Start () {
        // Handlers are never removed, so this object must live for the whole session, which the
        // call below provides.
        FuseSDK.SessionStartReceived += GotSessionStarted;

        //Ad display failure occurred while presenting
        FuseSDK.AdFailedToDisplay += FuseSDK_AdFailedToDisplay;

        //We can use this event to give away rewards to the user.
        FuseSDK.RewardedAdCompletedWithObject += FuseSDK_RewardedAdCompletedWithObject;

        //Lifecycle events for when an ad shows and subsequently closes.
        FuseSDK.AdDidShow += FuseSDK_AdDidShow;
        FuseSDK.AdWillClose += FuseSDK_AdWillClose;

        DontDestroyOnLoad(this);
    }

    //This event will get fired when an ad is closed by the user, and will signal to the client that resources can now be safely unloaded
    void FuseSDK_AdWillClose()
    {
    }

    //Event that gets fired when a user watches a rewarded video with an object successfully.
    //Use this to reward the user.

    void FuseSDK_RewardedAdCompletedWithObject(FuseMisc.RewardedInfo obj)
    {
        string rewardString = obj.RewardItem;
        // Reward names must match the reward items set up for the ad zones exactly, including
        // case.
        if (string.Compare(rewardString, "VR Unlocked") == 0)
        {
            HasWatchedVRMovie = true;
            LevelLogic.instance.HideOffers();
            // Only the VR reward opens options; the bonus chapter just hides offers and sets its
            // flag.
            LevelLogic.instance.ShowVROptions();
        } else if (string.Compare(rewardString, "Bonus Chapter Unlocked") == 0)
        {
            HasWatchedBonusChapterMovie = true;
            LevelLogic.instance.HideOffers();

        }

        // Restores audio on completion as well, in case AdDidShow did not already.
        DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
        DarkTonic.MasterAudio.MasterAudio.UnpauseEverything();
    }

    /// <summary>
    /// Audio is silenced after the show request; AdDidShow, AdFailedToDisplay or completion undo
    /// the mute and pause.
    /// </summary>
    public static void ShowAd(string zoneid) {
        // show ad here
        FuseSDK.ShowAdForZoneID(zoneid, null);

        // mute the game    
        DarkTonic.MasterAudio.MasterAudio.MuteEverything();
        DarkTonic.MasterAudio.MasterAudio.PauseEverything();
    }

    //Lifecycle event for when an ad has been displayed on screen

    void FuseSDK_AdDidShow(int arg1, int arg2)
    {
        DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
        DarkTonic.MasterAudio.MasterAudio.UnpauseEverything();
    }

    //Ad display failure occurred while presenting
    void FuseSDK_AdFailedToDisplay()
    {
        DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
        DarkTonic.MasterAudio.MasterAudio.UnpauseEverything();
    }

    // Update is called once per frame
    void Update () {
	
	}

    void GotSessionStarted() {

    }

    public static bool CanPlayAds()
    {
        // Always false as written, so callers that check this never show ads.
        return false;
    }
}
