using UnityEngine;
using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

/// <summary>
/// One step of a NightEvent. The event runs its actions in order and starts the next one only
/// when this one reports complete.
/// </summary>
[System.Serializable]
public class NightAction
{
    public enum NightActionType
    {
        MESSAGE,        // obj.SendMessage(s); complete at once
        SPAWN_MONSTER,  // the chosen monster appears at obj's MonsterNode; complete at once
        SUBTITLE,       // shows the subtitle for f seconds; complete when it ends or is replaced
        VICTORY_TEXT,   // SUBTITLE for a victory event, counted down while the victory screen runs
    }
    public NightActionType type;

    public GameObject obj;
    public string s;
    public float f;

    public Monster.Type monster;

    /// <summary>
    /// A spawned monster hunts the player unless this is false, then it waits as a puppet.
    /// </summary>
    public bool hunt = true;

    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef subtitleRef;

    /// <summary>
    /// Set by the action itself, or from outside (Progression ends a subtitle, Monster arrives
    /// at the end of a puppet walk).
    /// </summary>
    public bool complete;

    public void Restart()
    {
        complete = false;
    }

    public void Run()
    {
        complete = false;

        switch (type)
        {
            case NightActionType.MESSAGE:
                obj.SendMessage(s);
                complete = true;
                break;

            case NightActionType.SPAWN_MONSTER:
                Monster.GetMonster(monster).Spawn(obj.GetComponent<MonsterNode>(), hunt);
                complete = true;
                break;

            case NightActionType.SUBTITLE:
                // Progression marks this complete when the subtitle times out or is replaced.
                Progression.instance.SubtitleText(subtitleRef.As<LocalizedStringEntry>(), f, this);
                break;

            case NightActionType.VICTORY_TEXT:
                Progression.instance.VictoryText(subtitleRef.As<LocalizedStringEntry>(), f, this);
                break;
        }
    }
}
