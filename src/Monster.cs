using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A monster of the house. It is either puppeted (IDLE: night events and the tutorial walk it
/// around) or free (HUNT: it makes its way to the player's room over the monster nodes). A free
/// monster in the player's room pounces unless the player hides; if the player keeps hiding for
/// giveUpTime it leaves (despawns).
/// </summary>
public class Monster : MonoBehaviour
{
    public enum Type
    {
        None,
        Slappy,
        BlueGnome,
    }

    public enum State
    {
        IDLE,   // puppeted
        HUNT,
        POUNCE,
    }

    public enum PuppetState
    {
        Idle,
        Walking,
    }

    static List<Monster> monsters = new List<Monster>();

    public static bool someMonsterPouncing;

    /// <summary>
    /// Loudness that summons monsters (SOUND_SUMMON_TRIGGER compares it), 0 when silent.
    /// </summary>
    public static float summonVolume;

    public Type type;
    public JumpScareCam jumpScareCam;
    public PlayerDetector playerDetector = new PlayerDetector();

    const float speed = 2.0f;
    const float giveUpTime = 5.0f;

    [HideInInspector]
    public State state;
    [HideInInspector]
    public PuppetState puppetState;
    [HideInInspector]
    public MonsterNode currentNode;
    [HideInInspector]
    public float timeOfLastDespawn;

    /// <summary>
    /// Set by the tutorial: the monster pounces as soon as it is free, whatever the player does.
    /// </summary>
    internal bool iTutorialForcePounce;

    Animator anim;
    NightAction walkAction;
    MonsterNode nextNode;
    float hiddenTime;

    public static Monster[] MonsterArray
    {
        get
        {
            monsters.RemoveAll(m => m == null);
            return monsters.ToArray();
        }
    }

    /// <summary>
    /// Forgets every monster; called before the level is left, the next level's monsters register
    /// again.
    /// </summary>
    public static void DestroyList()
    {
        monsters.Clear();
    }

    public static Monster GetMonster(Type type)
    {
        for (int i = 0; i < monsters.Count; i++)
        {
            if (monsters[i] != null && monsters[i].type == type)
            {
                return monsters[i];
            }
        }
        return null;
    }

    public static bool IsDangerMonsterActiveAndInPlayerRoom()
    {
        for (int i = 0; i < monsters.Count; i++)
        {
            Monster m = monsters[i];
            if (m != null && m.gameObject.activeInHierarchy && m.state != State.IDLE && m.IsInPlayerRoom())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when either point is inside the camera's view cone: the dot of the camera forward and
    /// the direction to the point is above threshold.
    /// </summary>
    public static bool InPlayerViewCone(CameraController cameraController, float threshold, Vector3 headPosition, Vector3 bodyPosition)
    {
        Transform cam = cameraController.activeCamera;
        if (Vector3.Dot(cam.forward, (headPosition - cam.position).normalized) > threshold)
        {
            return true;
        }
        return Vector3.Dot(cam.forward, (bodyPosition - cam.position).normalized) > threshold;
    }

    static Room PlayerRoom()
    {
        PlayerNode node = PlayerNodeController.instance.currentNode;
        return node == null ? null : node.room;
    }

    void Awake()
    {
        monsters.Add(this);
        anim = GetComponentInChildren<Animator>();
    }

    public bool IsBlueGnome()
    {
        return type == Type.BlueGnome;
    }

    bool IsInPlayerRoom()
    {
        return currentNode.room == PlayerRoom();
    }

    /// <summary>
    /// Appears at node; free to hunt when hunt is set, puppeted otherwise.
    /// </summary>
    public void Spawn(MonsterNode node, bool hunt)
    {
        currentNode = node;
        nextNode = null;
        walkAction = null;
        hiddenTime = 0;
        iTutorialForcePounce = false;
        puppetState = PuppetState.Idle;
        state = hunt ? State.HUNT : State.IDLE;
        someMonsterPouncing = false;
        transform.position = node.transform.position;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Puppet() hands the monster to a script, Puppet(false) sets it free. A pounce is not
    /// interrupted.
    /// </summary>
    public void Puppet(bool b = true)
    {
        if (state == State.POUNCE)
        {
            return;
        }
        state = b ? State.IDLE : State.HUNT;
    }

    /// <summary>
    /// Walks to evt.obj playing the animation evt.s; evt.complete is set on arrival. The walk only
    /// moves while the monster is puppeted.
    /// </summary>
    public void PuppetWalk(NightAction evt)
    {
        walkAction = evt;
        puppetState = PuppetState.Walking;
        anim.SetTrigger(evt.s);
    }

    public void AnimRun()
    {
        anim.SetTrigger("Run");
    }

    /// <summary>
    /// Tapping a blue gnome (its MONSTER LookyLoo sends Trigger) captures it for the night.
    /// </summary>
    void Trigger()
    {
        if (IsBlueGnome())
        {
            Progression.instance.CaptureMonster(this);
            Restart();
        }
    }

    /// <summary>
    /// Despawns the monster and resets it; the despawn time is kept on the level-load clock.
    /// </summary>
    public void Restart()
    {
        state = State.IDLE;
        puppetState = PuppetState.Idle;
        walkAction = null;
        nextNode = null;
        hiddenTime = 0;
        iTutorialForcePounce = false;
        timeOfLastDespawn = Time.timeSinceLevelLoad;
        gameObject.SetActive(false);
    }

    void Update()
    {
        float dt = Progression.instance.GetDeltaTime();

        if (state == State.IDLE)
        {
            UpdatePuppetWalk(dt);
            return;
        }

        if (state != State.HUNT || someMonsterPouncing || !Progression.instance.IsPlaying())
        {
            return;
        }

        if (iTutorialForcePounce)
        {
            Pounce();
            return;
        }

        if (IsInPlayerRoom())
        {
            if (!CameraController.instance.hiding)
            {
                Pounce();
                return;
            }

            hiddenTime += dt;
            if (hiddenTime > giveUpTime)
            {
                Restart();
            }
            return;
        }

        hiddenTime = 0;
        UpdateHunt(dt);
    }

    void Pounce()
    {
        state = State.POUNCE;
        someMonsterPouncing = true;
        iTutorialForcePounce = false;

        FindObjectOfType<Player>().StopAndBeCaught(transform);
        Progression.instance.Pounce();
        Progression.instance.JumpScare(jumpScareCam, type);
    }

    void UpdatePuppetWalk(float dt)
    {
        if (walkAction == null)
        {
            return;
        }

        if (MoveTowards(walkAction.obj.transform.position, dt))
        {
            currentNode = walkAction.obj.GetComponent<MonsterNode>();
            walkAction.complete = true;
            walkAction = null;
        }
    }

    /// <summary>
    /// One node at a time, always to the neighbour on the shortest path to a node of the player's
    /// room that this monster is allowed on.
    /// </summary>
    void UpdateHunt(float dt)
    {
        if (nextNode == null)
        {
            nextNode = NextNodeTowardPlayer();
            if (nextNode == null)
            {
                return;
            }
        }

        if (MoveTowards(nextNode.transform.position, dt))
        {
            currentNode = nextNode;
            nextNode = null;
        }
    }

    MonsterNode NextNodeTowardPlayer()
    {
        Room room = PlayerRoom();
        if (room == null)
        {
            return null;
        }

        List<MonsterNode> goals = MonsterNodeController.instance.GetMonsterNodesForRoom(room);
        List<MonsterNode> next = MonsterNodeController.instance.GetNeighbours(currentNode);

        MonsterNode best = null;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < next.Count; i++)
        {
            if (!next[i].Allows(type))
            {
                continue;
            }

            float step = (next[i].transform.position - currentNode.transform.position).magnitude;
            for (int j = 0; j < goals.Count; j++)
            {
                if (goals[j].room != room || !goals[j].Allows(type))
                {
                    continue;
                }

                float rest = next[i].nodeDistance[goals[j]];
                if (rest == float.MaxValue)
                {
                    continue;
                }

                if (step + rest < bestDistance)
                {
                    bestDistance = step + rest;
                    best = next[i];
                }
            }
        }
        return best;
    }

    /// <summary>
    /// Moves at speed toward target; true once it is there.
    /// </summary>
    bool MoveTowards(Vector3 target, float dt)
    {
        Vector3 toTarget = target - transform.position;
        float step = speed * dt;
        if (toTarget.magnitude <= step)
        {
            transform.position = target;
            return true;
        }
        transform.position = transform.position + toTarget.normalized * step;
        return false;
    }
}
