/*
 * Collects its child rooms on wake. StartOver resets each room so its light returns to the current
 * night's start state.
 */
using UnityEngine;
using DALVERO.Core;
using DALVERO.SharedCore;

public class House : MonoBehaviour {
    private Room[] rooms;

    void Awake() {
        rooms = GetComponentsInChildren<Room>();
    }

    public void StartOver() {
        for (int i = 0; i < rooms.Length; i++) {
            rooms[i].Reset();
        }
    }   
}
