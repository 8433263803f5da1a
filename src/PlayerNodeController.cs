using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the player between PlayerNodes and decides which LookyLoos can be picked. Touch modes pick
/// the loo under the finger when it is lifted; VR fills the reticle while the player gazes at a loo
/// and picks it when full.
/// </summary>
public class PlayerNodeController : MonoBehaviour {
    private static PlayerNodeController _instance;
    public static PlayerNodeController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<PlayerNodeController>();
            }
            return _instance;
        }
    }

    // Seconds since the player last stood still after a move (stays 0 while moving). Counts only
    // unpaused time.
    public static float timeSinceMoved;

    public PlayerNode currentNode;
    public PlayerNode lastNode;

    // When not empty only these loos can be picked; blacklisted ones never can. A loo is
    // blacklisted or not: adding it twice and removing it once leaves it pickable.
    public List<LookyLoo> looWhiteList = new List<LookyLoo>();
    public HashSet<LookyLoo> looBlackList = new HashSet<LookyLoo>();

    // When set only loos of this room can be picked.
    public Room lookyLooOnlyRoom;

    const float minMoveTime = 0.25f;
    const float gazeTime = 1.0f;
    const float maxRayDistance = 100.0f;
    // A press that travels further than this (pixels) is a drag, not a tap.
    const float dragThreshold = 20.0f;

    private Player player;
    private PlayerNode arrivedNode;

    private bool moving;
    private Vector3 moveFrom;
    private float moveTimer;
    private float moveDuration;
    private int numMoves;

    private bool locked;
    private List<LookyLoo> addedLoos = new List<LookyLoo>();
    private List<LookyLoo> removedLoos = new List<LookyLoo>();

    private Vector3 pressPosition;
    private bool pressSpoiled;

    private LookyLoo gazeLoo;
    private LookyLoo spentLoo;
    private float gazeTimer;

    void Update() {
        // A node set from outside (a restart, a teleport) counts as an arrival straight away.
        if (!moving && currentNode != arrivedNode) {
            ArriveAtCurrent();
        }

        if (moving) {
            timeSinceMoved = 0;
            moveTimer += Time.deltaTime;
            float t = Mathf.Clamp01(moveTimer / moveDuration);
            player.transform.position = Vector3.Lerp(moveFrom, currentNode.transform.position, t);
            if (t >= 1) {
                player.Arrive();
            }
        }
        else {
            timeSinceMoved += Progression.instance != null ? Progression.instance.GetDeltaTime() : Time.deltaTime;
        }

        CameraController cc = CameraController.instance;
        if (cc != null && cc.mode == CameraController.Mode.VR) {
            UpdateGaze(cc);
        }
        else {
            UpdateTouch(cc);
        }
    }

    /// <summary>
    /// The finger picks on release, unless the press became a drag or a hide, or began while the
    /// loos were locked (the tap that closes the intro dialog picks nothing).
    /// </summary>
    void UpdateTouch(CameraController cc) {
        if (Input.GetMouseButtonDown(0)) {
            pressPosition = Input.mousePosition;
            pressSpoiled = locked;
        }
        if (Input.GetMouseButton(0)) {
            if (locked || (Input.mousePosition - pressPosition).magnitude > dragThreshold || (cc != null && cc.hiding)) {
                pressSpoiled = true;
            }
        }
        if (Input.GetMouseButtonUp(0) && !pressSpoiled && !moving) {
            LookyLoo loo = LooOnRay(Camera.main.ScreenPointToRay(Input.mousePosition));
            if (IsLooActive(loo)) {
                loo.Activate();
            }
        }
    }

    /// <summary>
    /// Gazing at a pickable loo fills the reticle over gazeTime; a loo is picked once per gaze.
    /// </summary>
    void UpdateGaze(CameraController cc) {
        LookyLoo loo = null;
        if (!moving) {
            loo = LooOnRay(new Ray(cc.activeCamera.position, cc.activeCamera.forward));
            if (!IsLooActive(loo)) {
                loo = null;
            }
        }
        if (loo != spentLoo) {
            spentLoo = null;
        }
        if (loo != gazeLoo) {
            gazeLoo = loo;
            gazeTimer = 0;
        }
        if (gazeLoo == null || gazeLoo == spentLoo) {
            return;
        }

        gazeTimer += Time.deltaTime;
        ReticleFiller.Color = Palette.GetLookyLooColor1(gazeLoo.type);
        ReticleFiller.Fill = gazeTimer / gazeTime;
        if (gazeTimer >= gazeTime) {
            spentLoo = gazeLoo;
            gazeTimer = 0;
            spentLoo.Activate();
        }
    }

    LookyLoo LooOnRay(Ray ray) {
        RaycastHit hit;
        int mask = 1 << LayerMask.NameToLayer("LookyLoo");
        if (!Physics.Raycast(ray.origin, ray.direction, out hit, maxRayDistance, mask)) {
            return null;
        }
        return hit.collider.GetComponentInParent<LookyLoo>();
    }

    /// <summary>
    /// Pickable: not locked, enabled, on the current node or added, not removed or blacklisted,
    /// whitelisted when there is a whitelist, and in lookyLooOnlyRoom when that is set.
    /// </summary>
    public bool IsLooActive(LookyLoo loo) {
        if (loo == null || locked || !loo.isActiveAndEnabled) {
            return false;
        }
        if (looBlackList.Contains(loo) || removedLoos.Contains(loo)) {
            return false;
        }
        if (looWhiteList.Count > 0 && !looWhiteList.Contains(loo)) {
            return false;
        }
        if (lookyLooOnlyRoom != null && loo.room != lookyLooOnlyRoom) {
            return false;
        }
        return addedLoos.Contains(loo) || (currentNode != null && currentNode.lookyLoos.Contains(loo));
    }

    public List<LookyLoo> GetActiveLoos() {
        List<LookyLoo> result = new List<LookyLoo>();
        if (currentNode != null) {
            for (int i = 0; i < currentNode.lookyLoos.Count; i++) {
                if (IsLooActive(currentNode.lookyLoos[i]) && !result.Contains(currentNode.lookyLoos[i])) {
                    result.Add(currentNode.lookyLoos[i]);
                }
            }
        }
        for (int i = 0; i < addedLoos.Count; i++) {
            if (IsLooActive(addedLoos[i]) && !result.Contains(addedLoos[i])) {
                result.Add(addedLoos[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Starts a move: the target is the current node at once (the old one is left now), the rig
    /// travels at the player's standing speed, and ArriveAtCurrent ends the move.
    /// </summary>
    public void MoveTo(PlayerNode node) {
        if (node == currentNode) {
            return;
        }
        if (currentNode != null) {
            currentNode.Left();
            if (currentNode.hidingPlace) {
                HouseAudio.instance.Play3dSound(player.exitSoundDefault, player.transform);
            }
        }
        lastNode = currentNode != null ? currentNode : node;
        currentNode = node;
        arrivedNode = null;

        moving = true;
        numMoves++;
        timeSinceMoved = 0;
        moveTimer = 0;
        moveFrom = player.transform.position;
        moveDuration = Mathf.Max(minMoveTime, (node.transform.position - moveFrom).magnitude / player.standingSpeed);

        if (Monster.IsDangerMonsterActiveAndInPlayerRoom()) {
            player.PlayRunSound();
        }
    }

    /// <summary>
    /// Ends any move: the rig stands on the current node, which gets the player and its arrival
    /// stamp. A node set without a move (a teleport) leaves the node the player stood on.
    /// </summary>
    public void ArriveAtCurrent() {
        moving = false;
        if (arrivedNode != null && arrivedNode != currentNode) {
            arrivedNode.Left();
            lastNode = arrivedNode;
        }
        arrivedNode = currentNode;
        if (currentNode == null) {
            return;
        }
        if (lastNode == null) {
            lastNode = currentNode;
        }
        if (player == null) {
            player = FindObjectOfType<Player>();
        }
        if (player != null) {
            player.transform.position = currentNode.transform.position;
        }
        currentNode.Arrived(player);
        if (currentNode.hidingPlace && player != null) {
            HouseAudio.instance.Play3dSound(player.enterSoundDefault, player.transform);
        }
    }

    public bool IsPlayerMoving() {
        return moving;
    }

    public int GetNumMoves() {
        return numMoves;
    }

    public BoxCollider GetCurrentPeekBox() {
        return currentNode != null ? currentNode.peekBox : null;
    }

    /// <summary>
    /// Stops any move and forgets the moves and the loos added or removed by hand; the night places
    /// the player afterwards.
    /// </summary>
    public void Restart() {
        moving = false;
        numMoves = 0;
        timeSinceMoved = 0;
        addedLoos.Clear();
        removedLoos.Clear();
        gazeLoo = null;
        spentLoo = null;
        gazeTimer = 0;
        pressSpoiled = true;
    }

    public void LockAllLookyLoos(bool b) {
        locked = b;
    }

    public void AddToActiveNodes(LookyLoo loo) {
        removedLoos.Remove(loo);
        if (!addedLoos.Contains(loo)) {
            addedLoos.Add(loo);
        }
    }

    public void RemoveFromActiveNodes(LookyLoo loo) {
        addedLoos.Remove(loo);
        if (!removedLoos.Contains(loo)) {
            removedLoos.Add(loo);
        }
    }

    /// <summary>
    /// For a loose loo that goes away (a collected dropped page).
    /// </summary>
    public void RemoveDisconnectedLoo(LookyLoo loo) {
        RemoveFromActiveNodes(loo);
        if (gazeLoo == loo) {
            gazeLoo = null;
        }
    }

    public bool WhiteListed(LookyLoo loo) {
        return looWhiteList.Contains(loo);
    }

    public bool BlackListed(LookyLoo loo) {
        return looBlackList.Contains(loo);
    }
}
