using System;
using UnityEngine;

/// <summary>
/// Raises OnButtonDown when the Android back button (Escape) is pressed. Exists on first access
/// and lives across scene loads.
/// </summary>
public class AndroidBackButton : MonoBehaviour {
    private static AndroidBackButton _instance;
    public static AndroidBackButton instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<AndroidBackButton>();
            }
            if (_instance == null) {
                GameObject go = new GameObject("AndroidBackButton");
                _instance = go.AddComponent<AndroidBackButton>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public event Action OnButtonDown;

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && OnButtonDown != null) {
            OnButtonDown();
        }
    }

    public void ClearAll() {
        OnButtonDown = null;
    }
}
