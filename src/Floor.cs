/*
 * Holds a floor's rooms, collected from its children in Awake, and its portal list. Each query
 * scans the portals in order and answers from the first one whose target floor or entrance node
 * matches. When none matches, it returns null or false.
 */
using UnityEngine;
using System.Collections.Generic;


public class Floor : MonoBehaviour {
    private Room[] rooms;
    
    public List<FloorPortal> portals;

    void Awake() {
        rooms = GetComponentsInChildren<Room>();
    }

    /// <summary>
    /// Valid only after Awake has filled rooms.
    /// </summary>
    public int NumberOfRooms() {
        return rooms.Length;
    }

    public bool IsFloorAdjacent(Floor floor) {
        for (int i = 0; i < portals.Count; i++) {
            if (portals[i].to == floor) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the matching portal's entrance node on this floor; GetExitToFloor returns that same
    /// portal's teleportTo node.
    /// </summary>
    public MonsterNode GetPortalNode(Floor floor) {
        for (int i = 0; i < portals.Count; i++) {
            if (portals[i].to == floor) {
                return portals[i].from;
            }
        }

        return null;
    }

    public MonsterNode GetExitToFloor(Floor floor) {
        for (int i = 0; i < portals.Count; i++) {
            if (portals[i].to == floor) {
                return portals[i].teleportTo;
            }
        }

        return null;
    }

    public MonsterNode GetTeleportNode(MonsterNode entrance) {
        for (int i = 0; i < portals.Count; i++) {
            if (portals[i].from == entrance) {
                return portals[i].teleportTo;
            }
        }
        return null;
    }

    public bool IsPortalNode(MonsterNode node) {
        for (int i = 0; i < portals.Count; i++) {
            if (portals[i].from == node) {
                return true;
            }
        }

        return false;
    }
}
