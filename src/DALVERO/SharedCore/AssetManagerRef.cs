using System;
using UnityEngine;

using DALVERO.Core;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.SharedCore {
    /// <summary>
    /// A reference to an asset by its resource path. The asset is what Resources.Load returns for
    /// that path.
    /// </summary>
    [Serializable]
    public struct AssetManagerRef {
        [SerializeField, InspectorReadOnly]
        private string path;

        public AssetManagerRef(string path) {
            this.path = path;
        }

        // Now definitions of properties.

        /// <summary>
        /// A ref counts as valid when it has a path. Whether anything is loaded from that path is
        /// not checked.
        /// </summary>
        public bool IsValid {
            get {
                return ! string.IsNullOrEmpty(path);
            }
        }

        /// <summary>
        /// Loads the asset on every call; null when the ref is invalid or nothing is at the path.
        /// </summary>
        public UnityEngine.Object Asset {
            get {
                if( ! IsValid) { return null; }
                return Resources.Load(path);
            }
        }

        // Now definitions of methods.

        /// <summary>
        /// Takes an instance from the asset's pool with no parent. An invalid ref, or a path that
        /// holds no GameObject, gives an invalid PoolRef.
        /// </summary>
        public PoolRef Spawn(Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion)) {
            return PoolObject.Spawn(this, position, rotation, null);
        }

        public override string ToString() {
            return "AssetManagerRef(\"" + path + "\")";
        }
    } // End of struct AssetManagerRef
}
