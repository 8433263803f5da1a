using UnityEngine;
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

/// <summary>
/// One chapter, a child of Progression. Progression activates the one whose night matches and
/// drives its timers; the night evaluates its NightEvent children.
/// </summary>
public class Night : MonoBehaviour
{
    public int night;
    public int pagesToWin;
    public bool startWithoutBook;
    public Room startingRoom;

    public string introVO;
    public string restartVO;
    public string bookCompleteVO;

    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef introTextRef;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef chapterTextRef;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef restartLoc;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef bookCompleteLoc;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef victoryTitle;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef[] victoryTexts;

    /// <summary>
    /// Advanced by Progression while the night is played.
    /// </summary>
    [HideInInspector]
    public float timeOfNight;
    [HideInInspector]
    public float lightningTimer;

    /// <summary>
    /// The event whose conditions are being evaluated, so condition errors can name it.
    /// </summary>
    [HideInInspector]
    public NightEvent currentlyCalculatingEvent;

    List<NightEvent> nightEvents;
    List<NightEvent> victoryEvents;
    List<Monster> captured = new List<Monster>();

    void GatherEvents()
    {
        nightEvents = new List<NightEvent>();
        victoryEvents = new List<NightEvent>();

        NightEvent[] events = GetComponentsInChildren<NightEvent>(true);
        for (int i = 0; i < events.Length; i++)
        {
            if (events[i].IsVictoryEvent())
            {
                victoryEvents.Add(events[i]);
            }
            else
            {
                nightEvents.Add(events[i]);
            }
        }
    }

    /// <summary>
    /// Called by Progression when the night starts or is retried from scratch.
    /// </summary>
    public void Restart()
    {
        if (nightEvents == null)
        {
            GatherEvents();
        }

        timeOfNight = 0;
        lightningTimer = 0;
        captured.Clear();

        for (int i = 0; i < nightEvents.Count; i++)
        {
            nightEvents[i].Restart();
        }

        for (int i = 0; i < victoryEvents.Count; i++)
        {
            victoryEvents[i].Restart();
        }

        RestartPlayer(null);
    }

    /// <summary>
    /// Puts the player on pn, or on the starting room's safe node when pn is null. Given a node (a
    /// restart after a death), the night's clock starts again and the events that spawn a monster
    /// are armed again, so the danger comes back on the night's own schedule.
    /// </summary>
    public void RestartPlayer(PlayerNode pn)
    {
        if (pn == null)
        {
            pn = startingRoom.safeNode;
        }
        else
        {
            timeOfNight = 0;
            for (int i = 0; i < nightEvents.Count; i++)
            {
                if (nightEvents[i].SpawnsMonster())
                {
                    nightEvents[i].Restart();
                }
            }
        }

        PlayerNodeController pnc = PlayerNodeController.instance;
        CameraController.instance.BlinkPort(pn.transform);
        pnc.currentNode = pn;
        pnc.ArriveAtCurrent();
    }

    public void UpdateNightEvents()
    {
        UpdateEvents(nightEvents);
    }

    public void UpdateVictoryEvents()
    {
        UpdateEvents(victoryEvents);
    }

    /// <summary>
    /// Armed events fire on the first evaluation where all their conditions hold; fired events
    /// move their action sequence on.
    /// </summary>
    void UpdateEvents(List<NightEvent> events)
    {
        for (int i = 0; i < events.Count; i++)
        {
            NightEvent evt = events[i];

            if (!evt.IsArmed())
            {
                evt.Continue();
                continue;
            }

            currentlyCalculatingEvent = evt;
            if (evt.ConditionsSatisfied(timeOfNight))
            {
                evt.Fire();
            }
        }

        currentlyCalculatingEvent = null;
    }

    /// <summary>
    /// Won when the pages collected match pagesToWin, once play has seen the book complete and its
    /// line has ended. A night without pages to win (the tutorial) is not won this way.
    /// </summary>
    public bool DetermineWin()
    {
        if (pagesToWin <= 0)
        {
            return false;
        }

        return Progression.instance.bookComplete && !UIChair.IsSubtitleOn() && Progression.instance.IsAllPagesCollected();
    }

    public void CaptureMonster(Monster m)
    {
        captured.Add(m);
    }

    public bool MonsterCaptured(Monster m)
    {
        return captured.Contains(m);
    }

    /// <summary>
    /// Stops the night when the level is left: no event fires or moves on, and the monsters are
    /// put away.
    /// </summary>
    public void ExitNight()
    {
        for (int i = 0; i < nightEvents.Count; i++)
        {
            nightEvents[i].Stop();
        }

        for (int i = 0; i < victoryEvents.Count; i++)
        {
            victoryEvents[i].Stop();
        }

        Monster[] monsters = Monster.MonsterArray;
        for (int i = 0; i < monsters.Length; i++)
        {
            monsters[i].Restart();
        }
    }
}
