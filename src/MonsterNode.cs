using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place a monster can stand. Nodes are linked to their neighbours (a link works both ways);
/// MonsterNodeController fills nodeDistance from those links.
/// </summary>
public class MonsterNode : MonoBehaviour
{
    public Room room;

    public List<MonsterNode> neighbours = new List<MonsterNode>();

    public LightSwitch lightSwitch;

    /// <summary>
    /// Empty allows every monster type.
    /// </summary>
    public List<Monster.Type> allowedTypes = new List<Monster.Type>();

    public bool hiding;

    /// <summary>
    /// Path length over the neighbour links to every node; float.MaxValue for nodes that cannot
    /// be reached.
    /// </summary>
    public Dictionary<MonsterNode, float> nodeDistance = new Dictionary<MonsterNode, float>();

    public LightSwitch GetAdjacentLightSwitch()
    {
        return lightSwitch;
    }

    public bool Allows(Monster.Type type)
    {
        return allowedTypes.Count == 0 || allowedTypes.Contains(type);
    }

    public bool IsHidingNode()
    {
        return hiding;
    }
}
