/*
 * Serializable reference to a scene by name, with an optional uuid carried alongside. Equality,
 * hashing and validity use only the name, so two refs that differ only in uuid are the same scene.
 * Serialize and Deserialize convert to and from "name" or "name#uuid" text.
 */
using System;
using UnityEngine;

using DALVERO.SharedCore.Attributes;

namespace DALVERO.SharedCore {
    [Serializable]
    public struct SceneRef : IEquatable<SceneRef> {
        [SerializeField, InspectorReadOnly]
        private string name;

        [SerializeField, InspectorReadOnly]
        private string uuid;

        public SceneRef(string name, string uuid) {
            this.name = name;
            this.uuid = uuid;
        }

        // Now definitions of properties.

        public string Name {
            get {
                return name;
            }
        }

        public string Uuid {
            get {
                return uuid;
            }
        }

        /// <summary>
        /// Only a non-empty name makes the ref valid; the uuid is not checked.
        /// </summary>
        public bool IsValid {
            get {
                return ! string.IsNullOrEmpty(name);
            }
        }

        // Now equality operators.

        public bool Equals(SceneRef obj) {
            return this == obj;
        }

        public override bool Equals(object obj) {
            if( ! (obj is SceneRef)) { return false; }
            return this == (SceneRef)obj;
        }

        /// <summary>
        /// A null name hashes like "", so null and "" share a hash yet compare unequal under ==,
        /// which the hash contract permits.
        /// </summary>
        public override int GetHashCode() {
            if(name == null)
                return string.Empty.GetHashCode();
            return name.GetHashCode();
        }

        // Now serializer/deserializer.

        public string Serialize() {
            // For example, "Main" with no uuid gives "Main", and with uuid "ab" gives "Main#ab".
            if(string.IsNullOrEmpty(uuid))
                return name;
            return name + "#" + uuid;
        }

        public static SceneRef Deserialize(string serializedName) {
            if(serializedName == null) {
                // Default struct instance.
                return new SceneRef();
            }

            string uuid = null;
            // The text is split at the first '#', and everything after it becomes the uuid. For
            // example, "Main#ab#c" gives name "Main" and uuid "ab#c"; with no '#', the uuid stays
            // null.
            int extraParameterStart = serializedName.IndexOf('#');
            if(extraParameterStart >= 0) {
                uuid = serializedName.Substring(extraParameterStart + 1,
                    serializedName.Length - (extraParameterStart + 1));
                serializedName = serializedName.Substring(0, extraParameterStart);
            }
            return new SceneRef(serializedName, uuid);
        }

        // ToString() override.

        public override string ToString() {
            return "SceneRef(\"" + name + "\", \"" + uuid + "\")";
        }

        // Now equality and relational operators.

        public static bool operator==(SceneRef a, SceneRef b) {
            // Static string.Equals compares names by ordinal value and accepts nulls on either
            // side; the uuid plays no part.
            return string.Equals(a.name, b.name);
        }

        public static bool operator!=(SceneRef a, SceneRef b) {
            return ! (a == b);
        }
    }
}
