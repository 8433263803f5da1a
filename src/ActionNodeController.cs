using UnityEngine;

/// <summary>
/// Puts the house's interactive objects back the way a night starts.
/// </summary>
public class ActionNodeController : MonoBehaviour {
    private static ActionNodeController _instance;
    public static ActionNodeController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ActionNodeController>();
            }
            return _instance;
        }
    }

    public void Restart() {
        Door[] doors = FindObjectsOfType<Door>();
        for (int i = 0; i < doors.Length; i++) {
            doors[i].StartOver();
        }
    }
}
