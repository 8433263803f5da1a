/*
 * Plays a spoken hint toward the nearest page when the player goes too long without finding one,
 * and reports page collection times to analytics. Awake turns the serialized room and floor arrays
 * into lookup tables and subscribes to collection events. Update runs two timers only while the
 * game is playing, and gives a hint each time the hint timer passes voWaitTime. Collecting a page
 * or calling either reset method zeroes both timers.
 */
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.Core.UI;
using UnityEngine;
using UnityEngine.Analytics;

public class HintManager : MonoBehaviour
{
	[SerializeField] private RoomAudio[] roomAudio;
	[SerializeField] private FloorAudio[] floorAudio;
	[SerializeField] private UIText subTitle;
    [SerializeField] private float voWaitTime = 90f;

    /// <summary>
    /// Built once in Awake; when two entries name the same room or floor, only the first one's
    /// audio is kept.
    /// </summary>
    private Dictionary<Room, string> roomAudioMappings = new Dictionary<Room, string>();
    private Dictionary<Floor, string> floorAudioMappings = new Dictionary<Floor, string>();

	/// <summary>
	/// Restarts after every hint attempt. pageNotFoundTotalTime keeps running until a page is found
	/// or the chapter resets, and it is the value reported as TimeElapsed.
	/// </summary>
	private float pageNotFoundHintTimer;
    private float pageNotFoundTotalTime;

	internal float playerHidingTime;

	private int chapterPagesFound;

	internal static ChairDialog chairDialog;

	private static bool initialized;
	
	private static HintManager _instance;
	/// <summary>
	/// Looked up lazily; it stays null when no HintManager exists and is searched for again on the
	/// next access.
	/// </summary>
	public static HintManager instance
	{
		get {
			if( _instance == null )
				_instance = FindObjectOfType<HintManager>();
			return _instance;
		}
	}
	
	private void Awake()
    {
		// The event is static, so OnDestroy removes the handler again.
		CollectionManager.OneCollected += OneCollected;
        for(int i = 0; i < roomAudio.Length; i++)
        {
            if(!roomAudioMappings.ContainsKey(roomAudio[i].room))
            {
                roomAudioMappings.Add(roomAudio[i].room, roomAudio[i].audio);
            }
        }
        for(int i = 0; i < floorAudio.Length; i++)
        {
            if(!floorAudioMappings.ContainsKey(floorAudio[i].floor))
            {
                floorAudioMappings.Add(floorAudio[i].floor, floorAudio[i].audio);
            }
        }
        initialized = true;
    }

	private void OnDestroy()
	{
		CollectionManager.OneCollected -= OneCollected;
	}

	private void Start()
	{
	}

    public void ResetChapter()
    {
		pageNotFoundHintTimer = 0f;
        pageNotFoundTotalTime = 0f;
		chapterPagesFound = 0;
    }

    public void ResetChapterSaveProgress()
    {
        // intentionaly don't reset  chapterPagesFound
		pageNotFoundHintTimer = 0f;
        pageNotFoundTotalTime = 0f;
    }
	
	private void Update()
	{
		if(Progression.instance != null && Progression.instance.IsPlaying())
		{
            pageNotFoundHintTimer += Time.deltaTime;
            pageNotFoundTotalTime += Time.deltaTime;
	        // With the default voWaitTime of 90, the first hint comes after just over 90 seconds
	        // without a page, and later ones roughly every 90 seconds.
	        if(pageNotFoundHintTimer > voWaitTime)
	        {
                // The timer resets below even when no hint can be given, so a missing node, room,
                // chair dialog or page delays the next try by a full voWaitTime.
                if(PlayerNodeController.instance.currentNode != null && PlayerNodeController.instance.currentNode.room != null && chairDialog != null)
                {
                    PlayerNode playerNode = PlayerNodeController.instance.currentNode;
                    PageNode closestPage = chairDialog.GetClosestPage(playerNode);
                    if(closestPage != null)
                    {
                        // On the player's floor the hint names the page's room; on any other floor
                        // it names only the floor.
                        if(closestPage.floor == playerNode.floor)
	                    {
                            if(roomAudioMappings.ContainsKey(closestPage.room))
                            {
	                            HouseAudio.instance.PlayVO(roomAudioMappings[closestPage.room]);
                            }
                            // Each matching entry sets the subtitle in turn, so the last match in
                            // the array is the one left showing.
                            foreach(RoomAudio room in roomAudio)
                            {
                                if(room.room == closestPage.room)
                                {
                                    SetText(subTitle, Util.As<LocalizedStringEntry>(room.subTitleText));
                                }
                            }
	                    }
	                    else
	                    {
                            if(floorAudioMappings.ContainsKey(closestPage.floor))
                            {
	                            HouseAudio.instance.PlayVO(floorAudioMappings[closestPage.floor]);
                            }
                            foreach(FloorAudio floor in floorAudio)
                            {
                                if(floor.floor == closestPage.floor)
                                {
                                    SetText(subTitle, Util.As<LocalizedStringEntry>(floor.subTitleText));
                                }
                            }
	                    }
                    }
                }

	            //reset the timer if we've maxed out
	            pageNotFoundHintTimer = 0f;
            }
        }
    }

	/// <summary>
	/// A null entry clears the text instead of leaving an old subtitle; a null UIText does nothing.
	/// </summary>
	private void SetText(UIText uiText, LocalizedStringEntry localizedTextEntry)
	{
		if(uiText == null)
		{
			return;
		}

		if(localizedTextEntry == null)
		{
			uiText.text = null;
		}
		else
		{
			uiText.SetLocalizedText(localizedTextEntry);
		}
	}

	/// <summary>
	/// Only "page" collections count. For an item named X this sends the event X_CollectTime with
	/// the time since the last page or reset and the chapter's page count so far.
	/// </summary>
	private void OneCollected(string collectionType, string itemName)
	{
		if(collectionType == "page")
        {
            chapterPagesFound++;

            string eventName = itemName + "_CollectTime";
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("TimeElapsed", pageNotFoundTotalTime);
            eventData.Add("NumberFoundInChapter", chapterPagesFound);
            Analytics.CustomEvent(eventName, eventData);

            pageNotFoundHintTimer = 0f;
            pageNotFoundTotalTime = 0f;
        }
	}
}
