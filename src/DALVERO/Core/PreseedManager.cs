using UnityEngine;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    /// <summary>
    /// Fills the pools ahead of use: Preseed spawns and despawns one instance of each prefab in
    /// the list, so later spawns reuse an instance that has already run OnPreseed.
    /// </summary>
    public class PreseedManager : MonoBehaviour
    {
        private static PreseedManager _instance;
        public static PreseedManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<PreseedManager>();
                if (_instance == null)
                    _instance = new GameObject("PreseedManager").AddComponent<PreseedManager>();
                return _instance;
            }
        }

        public AssetManagerRef[] prefabs = new AssetManagerRef[0];

        private bool _isPreseeded = false;
        public bool IsPreseeded
        {
            get { return _isPreseeded; }
        }

        public void Preseed()
        {
            foreach (AssetManagerRef prefab in prefabs)
                PoolObject.Spawn(prefab, Vector3.zero, Quaternion.identity, null).Despawn();
            _isPreseeded = true;
        }
    }
}
