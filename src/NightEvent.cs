using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A child of a Night. When every condition holds it fires and runs its actions in order,
/// each one after the previous is complete. An event with a VICTORY condition is a victory event:
/// it is only evaluated while the victory screen runs.
/// </summary>
public class NightEvent : MonoBehaviour
{
    public List<NightCondition> conditions = new List<NightCondition>();
    public List<NightAction> actions = new List<NightAction>();

    bool fired;
    int actionIndex;

    public bool IsVictoryEvent()
    {
        return HasCondition(NightCondition.NightConditionType.VICTORY);
    }

    bool HasCondition(NightCondition.NightConditionType type)
    {
        return conditions.Exists(c => c.type == type);
    }

    public bool SpawnsMonster()
    {
        return actions.Exists(a => a.type == NightAction.NightActionType.SPAWN_MONSTER);
    }

    public bool IsArmed()
    {
        return !fired;
    }

    public void Restart()
    {
        fired = false;
        actionIndex = 0;

        for (int i = 0; i < conditions.Count; i++)
        {
            conditions[i].Restart();
        }

        for (int i = 0; i < actions.Count; i++)
        {
            actions[i].Restart();
        }
    }

    /// <summary>
    /// Disarms the event and drops whatever actions have not started yet.
    /// </summary>
    public void Stop()
    {
        fired = true;
        actionIndex = actions.Count;
    }

    /// <summary>
    /// Every condition is asked once per evaluation, even after one has failed, so the timers the
    /// conditions keep advance the same way whatever their order.
    /// </summary>
    public bool ConditionsSatisfied(float timeOfNight)
    {
        bool all = true;
        for (int i = 0; i < conditions.Count; i++)
        {
            if (!conditions[i].Satisfied(timeOfNight))
            {
                all = false;
            }
        }
        return all;
    }

    public void Fire()
    {
        fired = true;
        actionIndex = 0;

        if (actions.Count > 0)
        {
            actions[0].Run();
        }

        Continue();
    }

    /// <summary>
    /// Moves on past every completed action, starting the next one; actions that complete at once
    /// run in the same frame. An event with a RANDOM_TIME condition arms itself again once its
    /// last action is complete; that condition has already reset its own timer.
    /// </summary>
    public void Continue()
    {
        while (actionIndex < actions.Count && actions[actionIndex].complete)
        {
            actionIndex++;
            if (actionIndex < actions.Count)
            {
                actions[actionIndex].Run();
            }
            else if (HasCondition(NightCondition.NightConditionType.RANDOM_TIME))
            {
                fired = false;
            }
        }
    }
}
