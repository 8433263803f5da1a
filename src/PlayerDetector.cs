using UnityEngine;

/// <summary>
/// The points of a monster the player can see it by; head is checked with the body for
/// MONSTER_SEEN.
/// </summary>
[System.Serializable]
public class PlayerDetector
{
    public Transform head;
}
