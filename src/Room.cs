/*
 * Models a gameplay room's lit state, mirrored onto the same-named ArtRoom found in Start, plus
 * the ambient and switch sounds played on a named HouseAudio source. Reset picks the start state
 * from the night index, Trigger toggles it, and IsLightOn can treat composite rooms as one lit
 * set. The monster queries share a lazily filled node list from MonsterNodeController. They choose
 * hiding or open nodes by monster type, player position and camera facing. Start must run before
 * Reset or any light change, since it assigns artRoom and houseAudio.
 */
using UnityEngine;
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.SharedCore;


public class Room : MonoBehaviour {
    public bool Lit {
        get;
        private set;
    }

    // We say the room should be lit on these nights, unless dark is assigned
    public List<int> nightsToStartLit;

    public string audioHouseSourceObject;

    public string ambientLitLoop;
    public string ambientDarkLoop;

    public string turnOnSound;

    public List<Room> compositeRooms;

    public PlayerNode safeNode;

    private ArtRoom artRoom;
    private HouseAudio houseAudio;

    /// <summary>
    /// Each query refills this when empty, so a room with no nodes asks again on every call.
    /// </summary>
    private List<MonsterNode> monsterNodes = new List<MonsterNode>(); // get this on demand if empty

    void Start() {
        ArtHouse ah = FindObjectOfType<ArtHouse>();
        artRoom = ah.GetRoom(name);
        if (artRoom == null) {
            Debug.LogError("Design room can't find art room, make sure they are named exactly the same!");
        }

        houseAudio = FindObjectOfType<HouseAudio>();
    }

    /// <summary>
    /// Lit when the night index is in nightsToStartLit, otherwise dark. Passing start reapplies the
    /// state even if unchanged and plays no switch sound.
    /// </summary>
    public void Reset() {
        int night = Progression.instance.GetNightIndex();

        // Only logs; SetLight still updates Lit but then returns early, leaving the art and audio
        // untouched.
        if (artRoom == null) {
            Debug.LogError("Reset called before art room assigned");
        }

        bool b = false;
        if (nightsToStartLit == null) {
            b = false;
        }
        else {
            b = nightsToStartLit.Contains(night);
        }
        SetLight(b, true);
    }

    /// <summary>
    /// Pushes Lit to the art room and swaps ambient loops. Audio runs only when a source name is
    /// set and the art room object is active.
    /// </summary>
    void SetLight(bool start = false) {
        if (!artRoom) {
            return;
        }

        artRoom.Light(Lit, start);

        if (!string.IsNullOrEmpty(audioHouseSourceObject) && artRoom.gameObject.activeSelf) {
            if (Lit) {
                houseAudio.StopGroupOnSource(audioHouseSourceObject, ambientDarkLoop);
                // The switch sound plays only on live changes, not when setting up start states.
                if (!start) {
                    houseAudio.PlayGroupOnSource(audioHouseSourceObject, turnOnSound);
                }
                houseAudio.PlayGroupOnSource(audioHouseSourceObject, ambientLitLoop);
            }
            else {
                // Going dark plays no switch sound. The lit loop is stopped even on start, because a
                // reset can move a room from lit to dark.
                houseAudio.StopGroupOnSource(audioHouseSourceObject, ambientLitLoop);
                houseAudio.PlayGroupOnSource(audioHouseSourceObject, ambientDarkLoop);
            }
        }
    }

    public void Trigger() {
        // This naming can be confusing but we need to know if the light is on or not. If it was lit it will be dark. 
        // If an animation is cued for a dark light, we actually have to move it to lit so in the code Lit = dark...
        Lit = !Lit;
        
        SetLight();
    }

    /// <summary>
    /// Ignores repeat requests unless start forces a reapply. E.g. with Lit true, SetLight(true,
    /// false) does nothing, while SetLight(true, true) plays the lit loop again.
    /// </summary>
    public void SetLight(bool b, bool start) {
        if (Lit == b && !start) {
            return;
        }

        Lit = b;
        SetLight(start);
    }

    /// <summary>
    /// Strict mode checks this room only; otherwise any lit composite room makes the whole set
    /// count as lit.
    /// </summary>
    public bool IsLightOn(bool strict = false) {
        if (strict) {
            return Lit;
        }
        bool b = Lit;

        for (int i = 0; i < compositeRooms.Count; i++) {
            b = b || compositeRooms[i].Lit;
        }

        return b;
    }

    public bool IsThereAMonsterLightSwitch() {
        if (monsterNodes.Count == 0) {
            monsterNodes = MonsterNodeController.instance.GetMonsterNodesForRoom(this);
        }

        for (int i = 0; i < monsterNodes.Count; i++) {
            // Nodes belonging to another room are skipped, so only this room's own switches count.
            if (monsterNodes[i].room != this) {
                continue;
            }
            if (monsterNodes[i].GetAdjacentLightSwitch() != null) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when room is this one or any of its composite rooms.
    /// </summary>
    public bool IsRoomInSet(Room room) {
        bool b = room == this;

        for (int i = 0; i < compositeRooms.Count; i++) {
            b = b || (room == compositeRooms[i]);
        }

        return b;
    }

    // Anything other than the scene cam must not have any lights assigned to it. 
    public void ArtRoomEnable(bool b) {
        // Returns at once when already in the requested state, so loops are not started again.
        if (b == artRoom.gameObject.activeSelf) return;
        
        artRoom.gameObject.SetActive(b);

        if (!string.IsNullOrEmpty(audioHouseSourceObject)) {
            // Enabling starts the loop that matches Lit; disabling makes no audio call.
            if (b) {
                if (Lit) {
                    houseAudio.PlayGroupOnSource(audioHouseSourceObject, ambientLitLoop);
                }
                else {
                    houseAudio.PlayGroupOnSource(audioHouseSourceObject, ambientDarkLoop);
                }
            }
        }
    }

    public bool IsArtRoomEnabled() {
        return artRoom.gameObject.activeSelf;
    }

    /// <summary>
    /// Picks uniformly at random among hiding nodes that allow the type, excluding notThisOne;
    /// returns null when none qualify.
    /// </summary>
    public MonsterNode GetMonsterHidingPlace(Monster.Type t, MonsterNode notThisOne = null) {
        if (monsterNodes.Count == 0) {
            monsterNodes = MonsterNodeController.instance.GetMonsterNodesForRoom(this);
        }

        List<MonsterNode> validNodes = new List<MonsterNode>();
        for (int i = 0; i < monsterNodes.Count; i++) {
            if (!monsterNodes[i].Allows(t)) {
                continue;
            }
            if (monsterNodes[i].IsHidingNode() && monsterNodes[i] != notThisOne) {
                validNodes.Add(monsterNodes[i]);
            }
        }

        if (validNodes.Count > 0) {
            int index = UnityEngine.Random.Range(0, validNodes.Count);
            return validNodes[index];
        }
        return null;
    }

    /// <summary>
    /// Same selection as GetMonsterHidingPlace, minus nodes inside the player's view cone.
    /// </summary>
    public MonsterNode GetMonsterHidingPlacePlayerNotFacing(Monster.Type t, MonsterNode notThisOne = null) {
        if (monsterNodes.Count == 0) {
            monsterNodes = MonsterNodeController.instance.GetMonsterNodesForRoom(this);
        }

        List<MonsterNode> validNodes = new List<MonsterNode>();
        for (int i = 0; i < monsterNodes.Count; i++) {
            if (!monsterNodes[i].Allows(t)) {
                continue;
            }

            Vector3 posDiff = monsterNodes[i].transform.position - PlayerNodeController.instance.currentNode.transform.position;
            posDiff.y = 0;

            Vector3 playerForward = CameraController.instance.activeCamera.forward;
            playerForward.y = 0;

            float dot = Vector3.Dot(posDiff.normalized, playerForward.normalized);
            // A dot above 0.5 between the flattened unit vectors puts the node within about 60
            // degrees of the camera's horizontal forward.
            if (dot > 0.5f) {
                // player looking at this node.. don't use
                continue;
            }
            
            if (monsterNodes[i].IsHidingNode() && monsterNodes[i] != notThisOne) {
                validNodes.Add(monsterNodes[i]);
            }
        }

        if (validNodes.Count > 0) {
            int index = UnityEngine.Random.Range(0, validNodes.Count);
            return validNodes[index];
        }
        return null;
    }

    // returns the nearest node in the room that is not hiding
    public MonsterNode GetMonsterNonHidingPlaceNearestPlayer(Monster.Type t) {
        if (monsterNodes.Count == 0) {
            monsterNodes = MonsterNodeController.instance.GetMonsterNodesForRoom(this);
        }

        // In the player's room, the allowed open node with the smallest squared distance wins;
        // elsewhere, the first allowed open node in list order is returned.
        if (PlayerNodeController.instance.currentNode.room == this) { // player is in here
            float closestSqr = float.MaxValue;
            MonsterNode closest = null;

            for (int i = 0; i < monsterNodes.Count; i++) {
                if (!monsterNodes[i].Allows(t)) {
                    continue;
                }

                if (monsterNodes[i].IsHidingNode()) {
                    continue;
                }

                Vector3 diff = monsterNodes[i].transform.position - PlayerNodeController.instance.currentNode.transform.position;
                if (diff.sqrMagnitude < closestSqr) {
                    closestSqr = diff.sqrMagnitude;
                    closest = monsterNodes[i];
                }
            }

            return closest;
        }
        else {

            for (int i = 0; i < monsterNodes.Count; i++) {
                if (!monsterNodes[i].Allows(t)) {
                    continue;
                }

                if (!monsterNodes[i].IsHidingNode()) {
                    return monsterNodes[i];
                }
            }
        }

        return null;
    }

    public MonsterNode GetMonsterNonHidingPlacePlayerNotFacing(Monster.Type t) {
        if (monsterNodes.Count == 0) {
            monsterNodes = MonsterNodeController.instance.GetMonsterNodesForRoom(this);
        }

        // In the player's room, the result is the nearest open node outside the view cone and at
        // least 1 unit away horizontally. Elsewhere, it is the first node passing the same tests,
        // measured from the camera position instead of the player node.
        if (PlayerNodeController.instance.currentNode.room == this) { // player is in here
            float closestSqr = float.MaxValue;
            MonsterNode closest = null;

            for (int i = 0; i < monsterNodes.Count; i++) {
                if (!monsterNodes[i].Allows(t)) {
                    continue;
                }
                if (monsterNodes[i].IsHidingNode()) {
                    continue;
                }

                Vector3 posDiff = monsterNodes[i].transform.position - PlayerNodeController.instance.currentNode.transform.position;
                posDiff.y = 0;

                Vector3 playerForward = CameraController.instance.activeCamera.forward;
                playerForward.y = 0;

                float dot = Vector3.Dot(posDiff.normalized, playerForward.normalized);
                if (dot > 0.5f) { // player is looking at this node
                    continue;
                }

                // posDiff is flattened, so height is ignored; e.g. a node 0.6 units across and 2
                // units up is still rejected.
                if (posDiff.magnitude < 1.0f) {
                    continue;
                }

                if (posDiff.sqrMagnitude < closestSqr) {
                    closestSqr = posDiff.sqrMagnitude;
                    closest = monsterNodes[i];
                }
            }

            return closest;
        }
        else {

            for (int i = 0; i < monsterNodes.Count; i++) {
                if (!monsterNodes[i].Allows(t)) {
                    continue;
                }
                if (monsterNodes[i].IsHidingNode()) {
                    continue;
                }

                Vector3 posDiff = monsterNodes[i].transform.position - CameraController.instance.activeCamera.position;
                posDiff.y = 0;

                Vector3 playerForward = CameraController.instance.activeCamera.forward;
                playerForward.y = 0;

                float dot = Vector3.Dot(posDiff.normalized, playerForward.normalized);
                if (dot > 0.5f) { // player is looking at this node
                    continue;
                }

                if (posDiff.magnitude < 1.0f) {
                    continue;
                }

                return monsterNodes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the allowed node with an adjacent light switch that has the lowest nodeDistance from
    /// node, or null.
    /// </summary>
    public MonsterNode GetNearestLightswitchToNode(Monster.Type t, MonsterNode node) {
        if (monsterNodes.Count == 0) {
            monsterNodes = MonsterNodeController.instance.GetMonsterNodesForRoom(this);
        }

        float closestDistance = float.MaxValue;
        MonsterNode r = null;
        for (int i = 0; i < monsterNodes.Count; i++) {
            if (!monsterNodes[i].Allows(t)) {
                continue;
            }
            LightSwitch ls = monsterNodes[i].GetAdjacentLightSwitch();
            if (ls == null) {
                continue;
            }

            // Distance is read from node.nodeDistance keyed by the candidate, not computed from
            // positions.
            float distance = node.nodeDistance[monsterNodes[i]];

            if (distance < closestDistance) {
                closestDistance = distance;
                r = monsterNodes[i];
            }
        }

        return r;
    }

    /// <summary>
    /// Returns the art room's shadow light position for the current Lit state.
    /// </summary>
    public Vector3 GetNearestMonsterLight(Vector3 pos) {
        return artRoom.GetMonsterShadowLight(Lit);
    }
}
