using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A spot the player can stand on. PlayerNodeController moves the player between nodes and
/// stamps the arrival and departure frames read by the night conditions.
/// </summary>
public class PlayerNode : MonoBehaviour {
    public Room room;
    public Floor floor;
    public bool hidingPlace;

    // While hiding here, the head may peek out of this box.
    public BoxCollider peekBox;

    // The loos the player can pick while standing here.
    public List<LookyLoo> lookyLoos = new List<LookyLoo>();

    // The Player while it stands here, else null.
    public Player player;

    private int arrivedFrame = -10;
    private int leftFrame = -10;

    void Awake() {
        if (room == null) {
            room = GetComponentInParent<Room>();
        }
        if (floor == null) {
            floor = GetComponentInParent<Floor>();
        }
    }

    /// <summary>
    /// True on the frame the player arrived and on the next one, since the order in which
    /// components update is not fixed.
    /// </summary>
    public bool JustArrived() {
        return Time.frameCount - arrivedFrame <= 1;
    }

    public bool JustLeft() {
        return Time.frameCount - leftFrame <= 1;
    }

    internal void Arrived(Player p) {
        player = p;
        arrivedFrame = Time.frameCount;
    }

    internal void Left() {
        player = null;
        leftFrame = Time.frameCount;
    }
}
