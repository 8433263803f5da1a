/*
 * Holds one configurable trigger test for a night's scripted events and evaluates it against live
 * game state each time Satisfied is called. The type field selects which check runs and which
 * serialized parameters it reads. The Use* predicates report that mapping, and the inspector
 * attribute on each parameter refers to them by name. The not flag inverts most checks, but
 * several types ignore it or give it their own meaning. Satisfied reads the Progression,
 * PlayerNodeController, CameraController and CollectionManager singletons, and it advances a
 * private timer on every call; Restart clears that timer and only RANDOM_TIME reads it.
 */
using UnityEngine;

[System.Serializable]
public class NightCondition {
	/// <summary>
	/// When true, most cases in Satisfied invert their test. PLAYER_ARRIVE_AT_NODE,
	/// PLAYER_EXIT_NODE, PLAYER_ARRIVE_IN_ROOM, PLAYER_DEPART_ROOM, RANDOM_TIME and
	/// SOUND_SUMMON_TRIGGER never read it, and PLAYER_ARRIVE_FLOOR uses it to switch from arriving
	/// to leaving.
	/// </summary>
	public bool not;
	public enum NightConditionType
	{
		TIME_IN_NIGHT,
		TIME_SINCE_DESPAWN,
		TIME_SINCE_PLAYER_MOVED,
		PLAYER_ARRIVE_AT_NODE,
		PLAYER_EXIT_NODE,
		PLAYER_AT_NODE,
		PLAYER_ARRIVE_IN_ROOM,
		PLAYER_DEPART_ROOM,
		PLAYER_IN_ROOM,
		PREVIOUS_COMPLETE_DEPRECATED,
		LIGHT_ON,
		DOOR_OPEN,
		MONSTER_SPAWNED,
		MONSTER_PUPPETING,
		MONSTER_IN_ROOM,
		COLLECTED_OBJECT,
		COLLECTED_EXACTLY_THIS_MANY_OF_TYPE,
		COLLECTED_ATLEAST_THIS_MANY_OF_TYPE,
		OBJECT_SEEN,
		SOUND_SUMMON_TRIGGER,
		VICTORY,
		MONSTER_SEEN,
		COLLIDER_CAMERA_CAST,
		RANDOM_TIME,
		IN_FIRST_ROOM,
		PLAYER_ARRIVE_FLOOR,
		OBJECT_ACTIVE,
	}
	public NightConditionType type;

	/// <summary>
	/// Each serialized parameter names the predicate below that lists the types reading it; time is
	/// read by TIME_IN_NIGHT as a threshold and by RANDOM_TIME as the base wait.
	/// </summary>
	[DALVERO.SharedCore.Attributes.InspectorHide("UseTimer")] [SerializeField]
	float time;

	[DALVERO.SharedCore.Attributes.InspectorHide("UseTriggerObject")][SerializeField]
	GameObject triggerObject;

	[DALVERO.SharedCore.Attributes.InspectorHide("UseMonster")] [SerializeField]
	Monster.Type monster;

	[DALVERO.SharedCore.Attributes.InspectorHide("UseString")] [SerializeField]
	string s;

	[DALVERO.SharedCore.Attributes.InspectorHide("UseInt")] [SerializeField]
	int num;

	[DALVERO.SharedCore.Attributes.InspectorHide("UseFloat")] [SerializeField]
	float f;

	[DALVERO.SharedCore.Attributes.InspectorHide("UsePlayerNode")] [SerializeField]
	PlayerNode playerNode;

	[DALVERO.SharedCore.Attributes.InspectorHide("UseRoom")] [SerializeField]
	Room room;

	public bool UseTriggerObject() {
		return
			type == NightConditionType.DOOR_OPEN ||
			type == NightConditionType.COLLECTED_OBJECT ||
			type == NightConditionType.OBJECT_SEEN ||
			type == NightConditionType.PLAYER_ARRIVE_FLOOR ||
			type == NightConditionType.COLLIDER_CAMERA_CAST  ||
			type == NightConditionType.OBJECT_ACTIVE
			;
	}
	public bool UseTimer() {
		return
			type == NightConditionType.TIME_IN_NIGHT || 
			type == NightConditionType.RANDOM_TIME
			;
	}
	public bool UseMonster() {
		return
			type == NightConditionType.MONSTER_SPAWNED ||
			type == NightConditionType.MONSTER_PUPPETING ||
			type == NightConditionType.MONSTER_IN_ROOM ||
			type == NightConditionType.TIME_SINCE_DESPAWN ||
			type == NightConditionType.MONSTER_SEEN;
	}
	public bool UseString() {
		return
			type == NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE ||
			type == NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE
			;
	}
	public bool UseInt() {
		return 
			type == NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE ||
			type == NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE
			;
	}
	/// <summary>
	/// f is compared with seconds since despawn, with PlayerNodeController.timeSinceMoved, and with
	/// summonVolume scaled by 10. It bounds the random extra delay for RANDOM_TIME and is a view
	/// half-angle in radians for OBJECT_SEEN.
	/// </summary>
	public bool UseFloat() {
		return 
			type == NightConditionType.OBJECT_SEEN ||
			type == NightConditionType.RANDOM_TIME ||
			type == NightConditionType.TIME_SINCE_DESPAWN ||
			type == NightConditionType.TIME_SINCE_PLAYER_MOVED ||
			type == NightConditionType.SOUND_SUMMON_TRIGGER;
	}
	public bool UsePlayerNode () {
		return
			type == NightConditionType.PLAYER_ARRIVE_AT_NODE ||
			type == NightConditionType.PLAYER_EXIT_NODE ||
			type == NightConditionType.PLAYER_AT_NODE
			;
	}
	/// <summary>
	/// MONSTER_IN_ROOM needs both a monster and a room, so it appears here and in UseMonster.
	/// </summary>
	public bool UseRoom() {
		return
			type == NightConditionType.PLAYER_ARRIVE_IN_ROOM ||
			type == NightConditionType.PLAYER_DEPART_ROOM ||
			type == NightConditionType.PLAYER_IN_ROOM ||
			type == NightConditionType.MONSTER_IN_ROOM ||
			type == NightConditionType.LIGHT_ON
			;
	}

	//time based condition checking
	float randomExtraDelay;
	/// <summary>
	/// Sum of Progression delta times since the last Restart or RANDOM_TIME firing;
	/// randomExtraDelay holds the extra wait drawn at the last firing.
	/// </summary>
	float timer;
	/// <summary>
	/// Clears only the accumulated timer; randomExtraDelay keeps the value drawn at the last
	/// RANDOM_TIME firing.
	/// </summary>
	public void Restart() {
		timer = 0;
	}

	/// <summary>
	/// Returns false as soon as the selected check fails and true otherwise; timeOfNight is read
	/// only by TIME_IN_NIGHT. The monster lookup and timer advance run before the switch for every
	/// type.
	/// </summary>
	public bool Satisfied(float timeOfNight) {
		Monster mon = Monster.GetMonster(monster);
		timer += Progression.instance.GetDeltaTime();
		switch (type) {
		case NightConditionType.TIME_IN_NIGHT:
			bool beforeTime = timeOfNight < time;
			// During victory the comparison uses Progression's stateTimer instead of timeOfNight.
			// Example: with time 30 and a clock of 29.5, beforeTime is true, so the plain
			// condition fails and the negated one passes; from 30 on this flips.
			if(Progression.instance.IsVictory()) {
				beforeTime = Progression.instance.stateTimer < time;
			}

			if(this.not && !beforeTime) {
				return false;
			}
			if(!this.not) {
				if(beforeTime)
					return false;
			}
			
			break;
		case NightConditionType.IN_FIRST_ROOM:
			if (not && Progression.instance.InFirstRoom ())
				return false;
			if (!not && !Progression.instance.InFirstRoom ())
				return false;
			break;
		case NightConditionType.RANDOM_TIME:
			// Example: time 10, f 4. The first firing comes once timer reaches 10; a delay in [0,
			// 4] is then drawn, say 2.5, and the next firing needs 12.5 more after the reset.
			if(timer < time + randomExtraDelay) {
				return false;
			}
			// randomExtraDelay starts at zero, so the first firing waits exactly time seconds.
			randomExtraDelay = Random.Range(0, f);
			timer = 0;
			break;
		case NightConditionType.DOOR_OPEN:
			if(triggerObject == null) {
				Debug.LogError("door condition require trigger object " + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			// The door's open flag decides the result; not requires the door closed.
			Door door = triggerObject.GetComponent<Door>();
			if(door.open && not) {
				return false;
			}
			if(!not && !door.open) {
				return false;
			}
			break;
		case NightConditionType.LIGHT_ON:
			if (room == null) {
				Debug.LogError("light condition requires trigger with room component" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			bool light = room.IsLightOn ();


				
			if(not) {
				if(light)
					return false;
			}

			if(!not && !light) {
				return false;
			}
			break;
		case NightConditionType.MONSTER_SPAWNED:
			if(mon ==null) {
				Debug.LogError("monster condition requires monster selection" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			// Spawned means the monster's GameObject is active.
			if(not && mon.gameObject.activeSelf)
				return false;
			if(!not && !mon.gameObject.activeSelf)
				return false;
			break;
		case NightConditionType.MONSTER_PUPPETING:
			if(mon ==null) {
				Debug.LogError("monster condition requires monster selection" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			// An inactive monster fails regardless of not. As written, the plain form is met when
			// the state is IDLE, and the negated form when it is any other state.
			if(!mon.gameObject.activeSelf)
				return false;
			
			if(not && mon.state == Monster.State.IDLE) {
				return false;
			}
			if(!not && mon.state != Monster.State.IDLE) {
				return false;
			}
			break;
		case NightConditionType.MONSTER_IN_ROOM:
			if(mon ==null) {
				Debug.LogError("monster condition requires monster selection" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			if(!mon.gameObject.activeSelf)
				return false;
			
			// Rooms are compared by reference against the room of the monster's current node.
			if(not && mon.currentNode.room == room) {
				return false;
			}
			if(!not && mon.currentNode.room != room) {
				return false;
			}
			break;
		case NightConditionType.COLLECTED_OBJECT:
			if(triggerObject == null) {
				Debug.LogError("collection condition require trigger object" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			Collectible collectible = triggerObject.GetComponent<Collectible>();
			if(not && collectible.collected) {
				return false;
			}
			if(!not && !collectible.collected) {
				return false;
			}
			break;
		case NightConditionType.OBJECT_ACTIVE:
			if(triggerObject == null) {
				Debug.LogError("active condition require trigger object" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			if(not && triggerObject.activeSelf) {
				return false;
			}
			if(!not && !triggerObject.activeSelf) {
				return false;
			}
			break;
		case NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE:
			if(string.IsNullOrEmpty(s)) {
				Debug.LogError("collection type needs string" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			// Example: num 3 with 3 collected of type s passes; 2 or 4 fail, and not reverses
			// that.
			bool exactly = CollectionManager.instance.GetNumCollected(s) == num ;
			if(not) {
				if(exactly)
					return false;
			}
			if(!not && !exactly) {
				return false;
			}

			break;
		case NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE:
			if(string.IsNullOrEmpty(s)) {
				Debug.LogError("collection type needs string");
			}
			// A count of type s at or above num passes; the negated form passes only below num.
			if(not && CollectionManager.instance.GetNumCollected(s) >= num) {
				return false;
			}
			if(!not && CollectionManager.instance.GetNumCollected(s) < num) {
				return false;
			}
			break;
		case NightConditionType.OBJECT_SEEN:
			if(triggerObject == null) {
				Debug.LogError("object seen condition requires trigger object" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			if(f == 0) {
				Debug.LogError("object seen condition requires f > 0");
			}
			// Visibility is built in three steps: the object must be active, inside the view cone,
			// and unobstructed.
			bool result = true;
			if(!triggerObject.activeSelf) {
				result = false;
			}
			if(result) {
				Vector3 cameraPos = CameraController.instance.activeCamera.position;
				Vector3 cameraForward = CameraController.instance.activeCamera.forward;
				Vector3 relativePos = (triggerObject.transform.position - cameraPos);
				float facingDot = Vector3.Dot(cameraForward, relativePos.normalized);
				// f is a half-angle in radians: f 0.5 gives a cosine of about 0.878, roughly 28.6
				// degrees either side of the camera's forward axis.
				if(facingDot < Mathf.Cos(f)) {
					result = false;
				}
			}
			if(result) {
				RaycastHit hit;
				Vector3 dir = (triggerObject.transform.position - CameraController.instance.activeCamera.position);
				// Start from every layer and remove the Monster and LookyLoo layers, so colliders
				// on them never block the line of sight.
				LayerMask mask = ~0;
				mask &= ~(1 << LayerMask.NameToLayer("Monster"));
				mask &= ~(1 << LayerMask.NameToLayer("LookyLoo"));
				// The ray stops at the object's distance. Hitting nothing counts as visible, and a
				// nearer hit on any other GameObject counts as blocked.
				if (Physics.Raycast (CameraController.instance.activeCamera.position, dir.normalized, out hit, dir.magnitude, mask)  
				    && hit.collider.gameObject != triggerObject) {
					result = false;
				}
			}
			if(not) {
				if(result)
					return false;
			}
			if(!not && !result) {
				return false;
			}
			break;
		case NightConditionType.COLLIDER_CAMERA_CAST:
			if(triggerObject == null) {
				Debug.LogError("Night Event Collider Camera Cast need object with collider" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			Collider col = triggerObject.GetComponent<Collider>();
			if(col == null) {
				Debug.LogError("Night Event Collider Camera Cast need object with collider" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}

			RaycastHit raycastHit;
			Vector3 castOrigin = CameraController.instance.activeCamera.position;
			Vector3 castDirection = CameraController.instance.activeCamera.forward;
			Ray r = new Ray(castOrigin, castDirection);
			// Tests only this collider against a ray from the camera along its forward axis, up to
			// 100 units, so other geometry in between does not block it.
			bool coll = col.Raycast(r, out raycastHit, 100);
			if(not) {
				if(coll)
					return false;
			}
			if(!not && !coll) {
				return false;
			}
			break;
		case NightConditionType.MONSTER_SEEN:
			bool seen = true;
			if(!mon.gameObject.activeSelf) {
				seen = false;
			} else {
				// An inactive monster counts as unseen, so the negated form passes. Otherwise
				// Monster.InPlayerViewCone decides, using the monster's head and body positions.
				seen = Monster.InPlayerViewCone(CameraController.instance, 0.7f, mon.playerDetector.head.position, mon.transform.position);
			}
			if(not) {
				if(seen) {
					return false;
				}
			}
			if(!not && !seen) {
				return false;
			}
			break;
		case NightConditionType.TIME_SINCE_DESPAWN:
			if(mon ==null) {
				Debug.LogError("monster condition requires monster selection" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
			}
			// While the monster is active, both the plain and negated forms fail. Example: f 5,
			// last despawn at 100 seconds since level load, now 106; 6 > 5, so elapsed is true.
			if(mon.gameObject.activeSelf)
				return false;
			float despawnTime = Time.timeSinceLevelLoad - mon.timeOfLastDespawn;
			bool elapsed = despawnTime > f;
			if(not) {
				if(elapsed)
					return false;
			}
			if(!not && !elapsed) {
				return false;
			}

			break;
		case NightConditionType.TIME_SINCE_PLAYER_MOVED:
			// Strictly more than f since the last move passes; the negated form passes at f or
			// less.
			if(not && PlayerNodeController.timeSinceMoved > f) {
				return false;
			}
			if(!not && PlayerNodeController.timeSinceMoved <= f) {
				return false;
			}
			break;
		// This case and PLAYER_EXIT_NODE defer to the node's own JustArrived and JustLeft results
		// and ignore not.
		case NightConditionType.PLAYER_ARRIVE_AT_NODE:
			if(!playerNode.JustArrived()) {
				return false;
			}
			break;
		case NightConditionType.PLAYER_EXIT_NODE:
			if(!playerNode.JustLeft()) {
				return false;
			}
			break;
		// Arrival requires the player to be stopped, in a room of room's set, coming from a
		// different room, and on a node that just reports arrival; not is ignored.
		case NightConditionType.PLAYER_ARRIVE_IN_ROOM:
			if(PlayerNodeController.instance.IsPlayerMoving())
				return false;
			if(!room.IsRoomInSet(PlayerNodeController.instance.currentNode.room)) {
				return false;
			}
			if(PlayerNodeController.instance.currentNode.room == PlayerNodeController.instance.lastNode.room) {
				return false;
			}
			if (!PlayerNodeController.instance.currentNode.JustArrived ())
				return false;
			break;
		case NightConditionType.PLAYER_DEPART_ROOM:
			// Departure does not check movement: the last node's room must be in the set and
			// differ from the current room, and that node must report JustLeft.
			if(!room.IsRoomInSet(PlayerNodeController.instance.lastNode.room)) {
				return false;
			}
			if(PlayerNodeController.instance.currentNode.room == PlayerNodeController.instance.lastNode.room) {
				return false;
			}
			if (!PlayerNodeController.instance.lastNode.JustLeft ())
				return false;
			break;
		case NightConditionType.PLAYER_ARRIVE_FLOOR:
			
			PlayerNode playerNowNode = PlayerNodeController.instance.currentNode;
			PlayerNode playerLastNode = PlayerNodeController.instance.lastNode;
			
			Floor floor = triggerObject.GetComponent<Floor>();
			// Here not selects leaving instead of negating. The plain form passes when the current
			// node just arrived on this floor from another floor; the negated form passes when the
			// last node just left this floor for another.
			if(!not) {
				if(!playerNowNode.JustArrived())
					return false;
				if(playerNowNode.floor != floor)
					return false;
				if(playerLastNode.floor == floor)
					return false;
			}
			else {
				if(!playerLastNode.JustLeft())
					return false;
				if(playerLastNode.floor != floor)
					return false;
				if(playerNowNode.floor == floor)
					return false;
			}
			break;
		case NightConditionType.PLAYER_IN_ROOM:
			// While the player moves, both forms fail; afterwards set membership of the current
			// node's room decides.
			if(PlayerNodeController.instance.IsPlayerMoving())
				return false;
			bool inRoom = room.IsRoomInSet(PlayerNodeController.instance.currentNode.room);
			if(not) {
				if(inRoom)
					return false;
			}
			if(!not && !inRoom) {
				return false;
			}
			break;
		case NightConditionType.PLAYER_AT_NODE:
			// While the player moves, both forms fail; afterwards playerNode is compared by
			// reference with the current node.
			if(PlayerNodeController.instance.IsPlayerMoving())
				return false;
			if(not && playerNode == PlayerNodeController.instance.currentNode) {
				return false;
			}
			if(!not && playerNode != PlayerNodeController.instance.currentNode) {
				return false;
			}
			break;
		case NightConditionType.SOUND_SUMMON_TRIGGER:
			// not is ignored. Zero volume fails; otherwise summonVolume times 10 must reach f.
			// Example: f 3 needs a summonVolume of at least 0.3.
			if(Monster.summonVolume == 0) {
				return false;
			}
			if(Monster.summonVolume * 10 < f) {
				return false;
			}
			break;
		}
		// Types with no case above, such as PREVIOUS_COMPLETE_DEPRECATED and VICTORY, fall through
		// the switch and count as satisfied.
		return true;
	}
}
