/*
 * Pairs a room with an audio name and a subtitle reference restricted to localized strings.
 */
using UnityEngine;
using DALVERO.Core;
using DALVERO.SharedCore.Attributes;
using DALVERO.SharedCore;

[System.Serializable]
public class RoomAudio {
    public Room room;
    public string audio;
    [RequireType(typeof(LocalizedStringEntry))] public ManagedEntryRef subTitleText = new ManagedEntryRef();
}
