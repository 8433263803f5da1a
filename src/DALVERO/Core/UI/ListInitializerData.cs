/*
 * Serializable data entry listing pairs, each tying a reference to a managed entry to a reference
 * to a prefab asset; it declares data only, with no behaviour of its own.
 */
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;
using DALVERO.Core;
using DALVERO.Core.UI;

namespace DALVERO.Core.UI
{
    [System.Serializable]
    [GenerateUnityWrapper(false)]
    public class ListInitializerData : ManagedEntry
    {
        [System.Serializable]
        public struct Entry
        {
            [RequireType(typeof(ManagedEntry))]
            public ManagedEntryRef managedEntry;
            [RequireType(typeof(GameObject))]
            public AssetManagerRef prefab;
        }

        public Entry[] entries;
    }
}
