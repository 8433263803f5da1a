using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows every MonsterNode. On first use it links them (both ways) and fills each node's
/// nodeDistance with the shortest path length over those links.
/// </summary>
public class MonsterNodeController : MonoBehaviour
{
    private static MonsterNodeController _instance;
    public static MonsterNodeController instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<MonsterNodeController>();
            return _instance;
        }
    }

    MonsterNode[] nodes;
    Dictionary<MonsterNode, List<MonsterNode>> links;

    /// <summary>
    /// Done on first use rather than in Awake, so every node and link of the scene is in place.
    /// </summary>
    void Init()
    {
        nodes = FindObjectsOfType<MonsterNode>();
        links = new Dictionary<MonsterNode, List<MonsterNode>>();

        for (int i = 0; i < nodes.Length; i++)
        {
            links[nodes[i]] = new List<MonsterNode>();
        }

        for (int i = 0; i < nodes.Length; i++)
        {
            List<MonsterNode> neighbours = nodes[i].neighbours;
            for (int j = 0; j < neighbours.Count; j++)
            {
                MonsterNode n = neighbours[j];
                if (!links[nodes[i]].Contains(n))
                {
                    links[nodes[i]].Add(n);
                }
                if (!links[n].Contains(nodes[i]))
                {
                    links[n].Add(nodes[i]);
                }
            }
        }

        for (int i = 0; i < nodes.Length; i++)
        {
            FillDistances(nodes[i]);
        }
    }

    /// <summary>
    /// Dijkstra from one node; a link is as long as the straight line between its two nodes.
    /// </summary>
    void FillDistances(MonsterNode from)
    {
        Dictionary<MonsterNode, float> dist = from.nodeDistance;
        dist.Clear();
        for (int i = 0; i < nodes.Length; i++)
        {
            dist[nodes[i]] = float.MaxValue;
        }
        dist[from] = 0;

        List<MonsterNode> open = new List<MonsterNode>(nodes);
        while (open.Count > 0)
        {
            int best = 0;
            for (int i = 1; i < open.Count; i++)
            {
                if (dist[open[i]] < dist[open[best]])
                {
                    best = i;
                }
            }

            MonsterNode n = open[best];
            open.RemoveAt(best);
            if (dist[n] == float.MaxValue)
            {
                break;
            }

            List<MonsterNode> next = links[n];
            for (int i = 0; i < next.Count; i++)
            {
                float d = dist[n] + (next[i].transform.position - n.transform.position).magnitude;
                if (d < dist[next[i]])
                {
                    dist[next[i]] = d;
                }
            }
        }
    }

    /// <summary>
    /// Nodes whose room is room or one of its composite rooms.
    /// </summary>
    public List<MonsterNode> GetMonsterNodesForRoom(Room room)
    {
        if (nodes == null)
        {
            Init();
        }

        List<MonsterNode> result = new List<MonsterNode>();
        for (int i = 0; i < nodes.Length; i++)
        {
            if (room.IsRoomInSet(nodes[i].room))
            {
                result.Add(nodes[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// The nodes linked to node, in either direction.
    /// </summary>
    public List<MonsterNode> GetNeighbours(MonsterNode node)
    {
        if (nodes == null)
        {
            Init();
        }

        return links[node];
    }
}
