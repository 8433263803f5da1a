using UnityEngine;

namespace DALVERO.Core
{
    /// <summary>
    /// A handle on one spawn of a PoolObject. It stays valid until that instance is despawned or
    /// destroyed; the default value is invalid, and every call on an invalid ref is harmless.
    /// </summary>
    public struct PoolRef
    {
        private PoolObject _poolObject;
        private int _spawnCount;

        internal PoolRef(PoolObject poolObject_)
        {
            _poolObject = poolObject_;
            _spawnCount = poolObject_.SpawnCount;
        }

        public bool isValid
        {
            get { return _poolObject != null && !_poolObject.IsDespawned && _poolObject.SpawnCount == _spawnCount; }
        }

        /// <summary>
        /// Null when the ref is invalid.
        /// </summary>
        public Transform transform
        {
            get { return isValid ? _poolObject.transform : null; }
        }

        /// <summary>
        /// Null when the ref is invalid.
        /// </summary>
        public GameObject gameObject
        {
            get { return isValid ? _poolObject.gameObject : null; }
        }

        /// <summary>
        /// Despawns the instance (see PoolObject.Despawn); nothing happens when the ref is invalid.
        /// destroy_ is ignored: the game never sets it.
        /// </summary>
        public void Despawn(bool destroy_ = false, bool unparent_ = false, bool resetTransform_ = false)
        {
            if (isValid)
                _poolObject.Despawn(unparent_, resetTransform_);
        }

        /// <summary>
        /// The component of type T on the spawned object, or default(T) when the ref is invalid.
        /// </summary>
        public T GetPoolObject<T>()
        {
            if (!isValid)
                return default(T);
            return _poolObject.GetComponent<T>();
        }
    }
}
