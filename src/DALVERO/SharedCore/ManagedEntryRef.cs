/*
 * Serializable reference to a ManagedEntry, held as its integer id plus its internal name.
 * Identity, hashing and validity depend on the id alone, and the name is carried only for display
 * and serialization. Serialize and Deserialize convert to and from "id" or "id#name" text.
 */
using System;
using UnityEngine;

using DALVERO.SharedCore.Attributes;

namespace DALVERO.SharedCore {
    [Serializable, RequireType(typeof(ManagedEntry), order = int.MaxValue)]
    public struct ManagedEntryRef : IEquatable<ManagedEntryRef> {
        [InspectorReadOnly, SerializeField]
        private int id;

        [SerializeField, InspectorReadOnly]
        private string internalName;

        // Start in managed entry ref.

        public ManagedEntryRef(int id, string internalName) {
            this.id = id;
            this.internalName = internalName;
        }

        /// <summary>
        /// Calling this() gives the struct defaults first, so a null entry yields id 0 and a null
        /// name, which IsValid reports as invalid.
        /// </summary>
        public ManagedEntryRef(ManagedEntry managedEntry) : this() {
            if(managedEntry != null) {
                this.id = managedEntry.id;
                this.internalName = managedEntry.internalName;
            }
        }

        // Now defintions of properties.

        public int Id {
            get {
                return id;
            }
        }

        public string InternalName {
            get {
                return internalName;
            }
        }

        /// <summary>
        /// Id 0 is the value of a default or unset ref and is treated as "no entry".
        /// </summary>
        public bool IsValid {
            get {
                return id != 0;
            }
        }

        // Now equality operators.

        public bool Equals(ManagedEntryRef obj) {
            return this == obj;
        }

        public override bool Equals(object obj) {
            if( ! (obj is ManagedEntryRef)) { return false; }
            return this == (ManagedEntryRef)obj;
        }

        /// <summary>
        /// The hash is the id, which matches == ignoring the name; refs with the same id and
        /// different names are equal.
        /// </summary>
        public override int GetHashCode() {
            return id;
        }

        // Now serializers / deserializers.

        public string Serialize() {
            // For example, id 42 with no name gives "42", and with name "Sword" gives "42#Sword".
            if(string.IsNullOrEmpty(internalName))
                return id.ToString();
            return id.ToString() + "#" + internalName;
        }

        public static ManagedEntryRef Deserialize(string serializedId) {
            // A null input yields id 0, an invalid ref.
            if(serializedId == null) {
                // Default struct instance.
                return new ManagedEntryRef();
            }

            string internalName = null;
            int extraParameterStart = serializedId.IndexOf('#');
            if(extraParameterStart >= 0) {
                // The name runs from after '#' up to the next ':' or to the end. For example,
                // "42#Sword:x" gives id 42 and name "Sword", and "42#" gives an empty name. A name
                // that itself contains ':' comes back cut short.
                int extraParameterEnd = serializedId.IndexOf(':', extraParameterStart + 1);
                if(extraParameterEnd < 0) {
                    extraParameterEnd = serializedId.Length;
                }
                internalName = serializedId.Substring(extraParameterStart + 1, extraParameterEnd - (extraParameterStart + 1));
                serializedId = serializedId.Substring(0, extraParameterStart);
            }

            int id = 0;
            // If parsing fails, id stays 0, so text that is not a number yields an invalid ref
            // rather than an exception.
            int.TryParse(serializedId, out id);
            return new ManagedEntryRef(id, internalName);
        }

        // ToString() override.

        public override string ToString() {
            return "ManagedEntryRef(" + id + ", \"" + internalName + "\")";
        }

        // Now equality and relational operators.

        public static bool operator==(ManagedEntryRef a, ManagedEntryRef b) {
            return a.id == b.id;
        }

        public static bool operator!=(ManagedEntryRef a, ManagedEntryRef b) {
            return ! (a == b);
        }
    } // End of struct ManagedEntryRef
}
