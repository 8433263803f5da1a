using UnityEngine;

/// <summary>
/// On the Player rig. Turns the head (activeCamera) by finger drag in touch mode or from the
/// gyroscope in VR and look mode, works out hiding, and animates the bloom amount.
/// </summary>
public class CameraController : MonoBehaviour {
    // LevelLogic saves these as ints: TouchOnly 0, VR 1, GyroFullScreen 2.
    public enum Mode {
        TouchOnly = 0,
        VR = 1,
        GyroFullScreen = 2,
        STANDALONE = 3,
    }

    private static CameraController _instance;
    public static CameraController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<CameraController>();
            }
            return _instance;
        }
    }

    // Used when the house scene runs without the menu's LevelLogic.
    public Mode mode = Mode.TouchOnly;

    // The camera the player sees through (a child of the rig).
    public Transform activeCamera;

    // Degrees the head turns for a drag across the whole screen width.
    const float degreesPerScreenWidth = 90.0f;
    const float maxPitch = 80.0f;

    // How long the finger (or the headset button) is held on a hiding place before the player
    // hides, so a tap there still picks a loo.
    const float holdToHideTime = 0.25f;

    public bool hiding;

    private Player player;
    private float yaw;
    private float pitch;
    private Vector3 lastPointer;
    private float holdTimer;

    private float bloom;
    private float bloomFrom;
    private float bloomTo;
    private float bloomDelay;
    private float bloomDuration = -1;
    private float bloomTimer;

    public float BloomAmount {
        get { return bloom; }
    }

    void Awake() {
        if (LevelLogic.instance) {
            mode = LevelLogic.instance.mode;
        }
        if (activeCamera == null) {
            activeCamera = transform;
        }
        player = GetComponent<Player>();
    }

    void Start() {
        yaw = activeCamera.rotation.eulerAngles.y;
    }

    void Update() {
        if (mode == Mode.VR || mode == Mode.GyroFullScreen) {
            // The attitude is the head's rotation in the house.
            activeCamera.rotation = Input.gyro.attitude;
        }
        else {
            UpdateDrag();
            activeCamera.rotation = Quaternion.Euler(pitch, yaw, 0);
        }

        UpdateHiding();
        UpdateBloom();
    }

    /// <summary>
    /// Dragging moves the house with the finger; LevelLogic.reverseControls turns the head with it
    /// instead.
    /// </summary>
    void UpdateDrag() {
        if (Input.GetMouseButtonDown(0)) {
            lastPointer = Input.mousePosition;
        }
        if (!Input.GetMouseButton(0)) {
            return;
        }

        Vector3 delta = Input.mousePosition - lastPointer;
        lastPointer = Input.mousePosition;

        float scale = degreesPerScreenWidth / Screen.width;
        if (LevelLogic.instance && LevelLogic.instance.reverseControls) {
            scale = -scale;
        }
        yaw -= delta.x * scale;
        pitch = Mathf.Clamp(pitch + delta.y * scale, -maxPitch, maxPitch);
    }

    /// <summary>
    /// The player hides by holding the finger down while standing (not moving) on a hiding place.
    /// </summary>
    void UpdateHiding() {
        holdTimer = Input.GetMouseButton(0) ? holdTimer + Time.deltaTime : 0;

        PlayerNodeController pnc = PlayerNodeController.instance;
        bool canHide = pnc != null && pnc.currentNode != null && pnc.currentNode.hidingPlace && !pnc.IsPlayerMoving();
        hiding = canHide && holdTimer >= holdToHideTime;

        if (player != null) {
            player.SetHiding(hiding);
        }
    }

    void UpdateBloom() {
        if (bloomDuration < 0) {
            return;
        }
        bloomTimer += Time.deltaTime;
        if (bloomTimer < bloomDelay) {
            return;
        }
        float t = bloomDuration > 0 ? Mathf.Clamp01((bloomTimer - bloomDelay) / bloomDuration) : 1;
        bloom = Mathf.Lerp(bloomFrom, bloomTo, t);
        if (t >= 1) {
            bloomDuration = -1;
        }
    }

    /// <summary>
    /// After delay seconds the bloom rises to intensity over time seconds.
    /// </summary>
    public void BloomOut(float delay, float time, float intensity) {
        bloomFrom = bloom;
        bloomTo = intensity;
        bloomDelay = delay;
        bloomDuration = Mathf.Max(0, time);
        bloomTimer = 0;
    }

    public void BloomIn(float time) {
        BloomOut(0, time, 0);
    }

    public void KillBloom() {
        bloom = 0;
        bloomDuration = -1;
    }

    /// <summary>
    /// Turns the rig (the chair) to the head's yaw; the view itself does not change.
    /// </summary>
    public void AlignChairToHeadYaw() {
        Quaternion head = activeCamera.rotation;
        transform.rotation = Quaternion.Euler(0, head.eulerAngles.y, 0);
        activeCamera.rotation = head;
    }

    /// <summary>
    /// Puts the rig on target at once, facing its yaw.
    /// </summary>
    public void BlinkPort(Transform target) {
        float targetYaw = target.rotation.eulerAngles.y;
        transform.position = target.position;
        transform.rotation = Quaternion.Euler(0, targetYaw, 0);
        if (mode != Mode.VR && mode != Mode.GyroFullScreen) {
            yaw = targetYaw;
            pitch = 0;
            activeCamera.rotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }
}
