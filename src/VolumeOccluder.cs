/*
 * Holds an occlusion percentage and low-pass multiplier as inspector-tunable values.
 */
using UnityEngine;

public class VolumeOccluder : MonoBehaviour {

	public float occlusionPercentage = 0.5f;
	public float lowPassFilterMultiplier = 1f;
}
