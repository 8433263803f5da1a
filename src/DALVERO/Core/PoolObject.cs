using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    /// <summary>
    /// An instance of a prefab that is reused instead of destroyed. Spawn takes a despawned
    /// instance of the prefab or instantiates a new one; Despawn deactivates it and puts it back.
    /// Instances destroyed by a scene load simply drop out of their pool.
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        private static readonly Dictionary<GameObject, List<PoolObject>> _pools = new Dictionary<GameObject, List<PoolObject>>();

        [NonSerialized]
        private GameObject _prefab;
        [NonSerialized]
        private bool _despawned;
        [NonSerialized]
        private int _spawnCount;

        /// <summary>
        /// Counts the spawns of this instance, so a PoolRef from an earlier spawn no longer
        /// matches once the instance is reused.
        /// </summary>
        internal int SpawnCount
        {
            get { return _spawnCount; }
        }

        internal bool IsDespawned
        {
            get { return _despawned; }
        }

        /// <summary>
        /// Spawns the GameObject the asset ref loads. An invalid ref, or one that loads no
        /// GameObject, spawns nothing and gives an invalid PoolRef.
        /// </summary>
        public static PoolRef Spawn(AssetManagerRef asset_, Vector3 position_, Quaternion rotation_, Transform parent_)
        {
            GameObject prefab = asset_.Asset as GameObject;
            if (prefab == null)
            {
                Debug.LogError("PoolObject.Spawn: nothing to spawn for " + asset_);
                return new PoolRef();
            }
            return Spawn(prefab, position_, rotation_, parent_);
        }

        /// <summary>
        /// Reuses a despawned instance of the prefab or instantiates one (adding a PoolObject when
        /// the prefab has none, then calling OnPreseed once). The instance is placed under
        /// parent_ at the world position and rotation, activated, and OnSpawn is called.
        /// </summary>
        public static PoolRef Spawn(GameObject prefab_, Vector3 position_, Quaternion rotation_, Transform parent_)
        {
            List<PoolObject> pool;
            if (!_pools.TryGetValue(prefab_, out pool))
            {
                pool = new List<PoolObject>();
                _pools[prefab_] = pool;
            }

            PoolObject poolObject = null;
            while (poolObject == null && pool.Count > 0)
            {
                poolObject = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }

            bool isNew = poolObject == null;
            if (isNew)
            {
                GameObject instance = Instantiate(prefab_);
                instance.name = prefab_.name;
                poolObject = instance.GetComponent<PoolObject>();
                if (poolObject == null)
                    poolObject = instance.AddComponent<PoolObject>();
                poolObject._prefab = prefab_;
            }

            // A zero quaternion (default(Quaternion), as callers pass for "no rotation") is not a
            // rotation, so it means identity.
            if (rotation_.x == 0f && rotation_.y == 0f && rotation_.z == 0f && rotation_.w == 0f)
                rotation_ = Quaternion.identity;

            Transform t = poolObject.transform;
            t.parent = parent_;
            t.position = position_;
            t.rotation = rotation_;

            poolObject._despawned = false;
            poolObject._spawnCount++;
            poolObject.gameObject.SetActive(true);

            if (isNew)
                poolObject.OnPreseed();
            poolObject.OnSpawn();

            return new PoolRef(poolObject);
        }

        /// <summary>
        /// Deactivates the instance and returns it to its prefab's pool; an instance not made by
        /// Spawn is only deactivated. unparent_ moves it to the scene root, resetTransform_ puts it
        /// back at the origin with no rotation and unit scale. Despawning an instance already in
        /// its pool does nothing.
        /// </summary>
        public void Despawn(bool unparent_ = false, bool resetTransform_ = false)
        {
            if (_despawned)
                return;
            _despawned = true;

            gameObject.SetActive(false);
            if (unparent_)
                transform.parent = null;
            if (resetTransform_)
            {
                transform.localPosition = Vector3.zero;
                transform.rotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }

            if (_prefab != null)
                _pools[_prefab].Add(this);
        }

        /// <summary>
        /// Called once on a new instance, after it is placed and activated and before its first
        /// OnSpawn.
        /// </summary>
        public virtual void OnPreseed()
        {
        }

        /// <summary>
        /// Called on every spawn, after the instance is placed and activated.
        /// </summary>
        public virtual void OnSpawn()
        {
        }

        /// <summary>
        /// A hook for pooled objects that react to clicks; the base ignores the event.
        /// </summary>
        public virtual void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_)
        {
        }
    }
}
