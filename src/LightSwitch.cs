using UnityEngine;

/// <summary>
/// Picked through its LookyLoo ("Trigger"): switches its room's light.
/// </summary>
public class LightSwitch : MonoBehaviour {
    public Room room;

    public void Trigger() {
        room.Trigger();
    }
}
