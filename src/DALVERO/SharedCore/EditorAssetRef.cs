/*
 * Serializable value that names an asset by a uuid string and a type string. Equality and hashing
 * use both strings, while validity looks at the uuid alone. Reading Target at runtime always
 * yields null and logs an error when error logging is on, so callers get no asset object from this
 * struct.
 */
using System;
using UnityEngine;
using log4net;

using DALVERO.SharedCore.Attributes;

namespace DALVERO.SharedCore {
    [Serializable, RequireType("UnityEngine.Object", order = int.MaxValue)]
    public struct EditorAssetRef : IEquatable<EditorAssetRef> {
        public EditorAssetRef(UnityEngine.Object target) {
            uuid    = null;
            type    = null;
        }

        private static readonly ILog logger
            = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Now definitions of properties

        [InspectorReadOnly]
        public string uuid;
        public string Uuid {
            get {
                return uuid;
            }
        }

        [InspectorReadOnly]
        public string type;
        public string Type {
            get {
                return type;
            }
        }

        /// <summary>
        /// Only the uuid decides validity, so a ref with a uuid but a null or empty type still
        /// counts as valid.
        /// </summary>
        public bool IsValid {
            get {
                return ! string.IsNullOrEmpty(uuid);
            }
        }

        /// <summary>
        /// Always returns null; the error is written only when the logger has error level enabled.
        /// </summary>
        public UnityEngine.Object Target {
            get {
                if(logger.IsErrorEnabled) {
                    logger.Error("EditorAssetRef should only be used in editor.");
                }
                return null;
            }
        }

        // Now equality operators.

        public bool Equals(EditorAssetRef obj) {
            return this == obj;
        }

        public override bool Equals(object obj) {
            if( ! (obj is EditorAssetRef)) { return false; }
            return this == (EditorAssetRef)obj;
        }

        /// <summary>
        /// Null fields count as 0 in the XOR. This matches == comparing both fields; for example,
        /// uuid "a" with a null type hashes to "a".GetHashCode().
        /// </summary>
        public override int GetHashCode() {
            return
                (uuid == null ? 0 : uuid.GetHashCode()) ^
                (type == null ? 0 : type.GetHashCode());
        }

        /// <summary>
        /// String == compares by value and treats two nulls as equal, so two default instances are
        /// equal.
        /// </summary>
        public static bool operator==(EditorAssetRef a, EditorAssetRef b) {
            return a.uuid == b.uuid && a.type == b.type;
        }

        public static bool operator!=(EditorAssetRef a, EditorAssetRef b) {
            return ! (a == b);
        }

        // End of struct definition.
    }
}
