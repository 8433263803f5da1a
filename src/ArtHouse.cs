/*
 * Keeps a name-to-ArtRoom registry that rooms fill themselves. A lookup with no match returns
 * null. A duplicate name logs an error and keeps the first room.
 */
using UnityEngine;
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;


public class ArtHouse : MonoBehaviour {
    private Dictionary<string, ArtRoom> rooms = new Dictionary<string, ArtRoom>();

    public void SetRoom(string n, ArtRoom room) {
        if (rooms.ContainsKey(n)) {
            Debug.LogError("Can't add art room with dupe name " + n);
            return;
        }
        rooms[n] = room;
    }
    
    public ArtRoom GetRoom(string n) {
    	if (!rooms.ContainsKey(n)) return null;
        return rooms[n];
    }
}
