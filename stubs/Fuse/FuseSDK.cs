// Stand-in for the Fuse ad SDK (FuseSDK, FuseMisc.RewardedInfo): plain C# replacement with no ads to show.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FuseMisc
{
    public struct RewardedInfo
    {
        public string RewardItem;
    }
}

// A component, as in the real SDK: the one instance raises the answer to a show request on the next frame,
// the way the SDK calls back after ShowAdForZoneID has returned.
public class FuseSDK : MonoBehaviour
{
#pragma warning disable 0414 // never raised here: no session, no ad shown
    public static event Action SessionStartReceived;
    public static event Action AdFailedToDisplay;
    public static event Action<FuseMisc.RewardedInfo> RewardedAdCompletedWithObject;
    public static event Action<int, int> AdDidShow;
    public static event Action AdWillClose;
#pragma warning restore 0414

    // Every level passed to RegisterLevel, in order.
    public static readonly List<int> registeredLevels = new List<int>();

    private static FuseSDK _instance;
    private static int pendingFailures;

    // There is never an ad here: the request fails (AdFailedToDisplay on the next frame).
    public static void ShowAdForZoneID(string zoneId, Dictionary<string, string> options)
    {
        EngineHost.Print("FuseSDK: no ad to show for zone " + zoneId);
        if (_instance == null)
        {
            _instance = new GameObject("FuseSDK").AddComponent<FuseSDK>();
            DontDestroyOnLoad(_instance.gameObject);
        }
        pendingFailures++;
    }

    public static void RegisterLevel(int level)
    {
        registeredLevels.Add(level);
    }

    // For tests only: the SDK reporting a rewarded video watched to the end.
    public static void RaiseRewardedAdCompletedForTest(FuseMisc.RewardedInfo info)
    {
        if (RewardedAdCompletedWithObject != null)
            RewardedAdCompletedWithObject(info);
    }

    // Host: no handlers, nothing registered or pending.
    public static void ResetForHost()
    {
        SessionStartReceived = null;
        AdFailedToDisplay = null;
        RewardedAdCompletedWithObject = null;
        AdDidShow = null;
        AdWillClose = null;
        registeredLevels.Clear();
        pendingFailures = 0;
        _instance = null;
    }

    void Update()
    {
        while (pendingFailures > 0)
        {
            pendingFailures--;
            if (AdFailedToDisplay != null)
                AdFailedToDisplay();
        }
    }
}
