/*
 * Runs in edit mode and exposes two inspector buttons. One fills the array with every asset loaded
 * from Resources folders; the other replaces it with an empty array.
 */
using UnityEngine;
using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

[ExecuteInEditMode]
public class ReferenceResourceList : MonoBehaviour {
    [InspectorButton("PopulateWithAllResources", "Populate with All Resources", true, DirtyObject = true)]
    [InspectorButton("ClearAll", "Clear All Resources", true, DirtyObject = true)]
    public UnityEngine.Object[] resources;

    void PopulateWithAllResources() {
        resources = Resources.LoadAll("");
    }

    void ClearAll() {
        resources = new UnityEngine.Object[0];
    }
}
