using UnityEngine;

/// <summary>
/// A door the player opens and closes through its LookyLoo. A player-locked door opens only once
/// the player holds its key; monsters bang it with Set.
/// </summary>
public class Door : MonoBehaviour {
    public bool open;
    public bool playerLocked;

    // The collection type of the key (for example "study key").
    public string keyType;

    private bool startOpen;
    private bool startLocked;

    void Awake() {
        startOpen = open;
        startLocked = playerLocked;
    }

    public void Trigger() {
        if (playerLocked) {
            if (CollectionManager.instance.GetNumCollected(keyType) == 0) {
                return;
            }
            playerLocked = false;
            Set(true);
            return;
        }
        Set(!open);
    }

    public void Set(bool b) {
        open = b;
    }

    /// <summary>
    /// Back to the state the scene started with.
    /// </summary>
    public void StartOver() {
        playerLocked = startLocked;
        Set(startOpen);
    }
}
