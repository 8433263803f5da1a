using UnityEngine;
using DALVERO.Core;


public class ArtRoom : MonoBehaviour {
    public GameObject litChild;
    public GameObject darkChild;

    public Transform monsterShadowProjectorLit;
    public Transform monsterShadowProjectorDark;

    /// <summary>
    /// Registers by GameObject name in Awake, so an ArtHouse must be a parent and names must match
    /// the design Room exactly; Room looks it up in Start.
    /// </summary>
    void Awake() {
        ArtHouse ah = GetComponentInParent<ArtHouse>();
        ah.SetRoom(name, this);
    }
    
    // Use to set start light states
    public void Light(bool b, bool start) {
        if (litChild == null || darkChild == null) {
            Debug.LogError(name + " has unassigned light or dark ");
            return;
        }
        
        if (litChild == darkChild) { // children are the same but still show one of them
            litChild.SetActive(true);
            return;
        }
        
        litChild.SetActive(b);
        darkChild.SetActive(!b);
    }
    
    // We don't want the monster to be in the center of the room, we want it to bound fairly close to the actual light in the scene
    // set a projector per room named appropriately, or the nearest light will be used
    public Vector3 GetMonsterShadowLight(bool lit) {
    	if (lit && monsterShadowProjectorLit) return monsterShadowProjectorLit.position;
    	else if (!lit && monsterShadowProjectorDark) return monsterShadowProjectorDark.position;
    	
    	// Without a projector for the requested state, falls back to the first Light under that
    	// state's child.
    	GameObject child = null; 
    	
    	if (lit) child = litChild;
    	else child = darkChild;
    	
    	Light light = child.GetComponentInChildren<Light>();
    	
    	if (light) return light.transform.position;
    	
    	Debug.LogError(name + " has no assigned light projectors and no lights when lit " + lit);
    	// Vector3.zero is returned when a room has neither a projector nor a light.
    	return Vector3.zero;
    }
}
