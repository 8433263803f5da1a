/*
 * Treats an object and its renderer-bearing children as one clickable shape. Awake gathers their
 * colliders and adds a BoxCollider to any child that has none; enabling or disabling this
 * component switches all of them. Raycast tests the colliders in list order and drops any that
 * have been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiCollider : MonoBehaviour
{
	private Renderer[] rends;
	private List<Collider> colliders = new List<Collider>();

	private void Awake()
	{
		colliders.Clear();
		Collider col = GetComponent<Collider>();
		if(col != null)
		{
			colliders.Add(col);
		}
		rends = GetComponentsInChildren<Renderer>(true);
		for(int i = 0; i < rends.Length; i++)
		{
			// The object's own collider is already added above, and particle renderers get no
			// collider.
			if(rends[i].transform == transform)
			{
				continue;
			}

			if(rends[i].gameObject.GetComponent<ParticleSystem>() != null)
			{
				continue;
			}

			col = rends[i].gameObject.GetComponent<Collider>();
			if(col == null)
			{
				col = rends[i].gameObject.AddComponent<BoxCollider>();
			}
			colliders.Add(col);
		}
	}
	
	private void OnEnable()
	{
		EnableColliders();
	}
	
	private void OnDisable()
	{
		DisableColliders();
	}
	
	private void EnableColliders()
	{
		for(int i = 0; i < colliders.Count; i++)
		{
			Collider col = colliders[i];

			if(col == null)
			{
				colliders.RemoveAt(i);
				i--;
				continue;
			}

			col.enabled = true;
		}
	}
	
	private void DisableColliders()
	{
		for(int i = 0; i < colliders.Count; i++)
		{
			Collider col = colliders[i];

			if(col == null)
			{
				colliders.RemoveAt(i);
				i--;
				continue;
			}

			col.enabled = false;
		}
	}
	
	public bool Raycast(Ray touchRay, out RaycastHit hit, float distance)
	{
		hit = new RaycastHit();
		// Returns on the first active collider hit in list order, not on the nearest one.
		for(int i = 0; i < colliders.Count; i++)
		{
			Collider col = colliders[i];

			if(col == null)
			{
				colliders.RemoveAt(i);
				i--;
				continue;
			}

			if(!col.gameObject.activeInHierarchy)
			{
				continue;
			}

			if(col.Raycast(touchRay, out hit, distance))
			{
				return true;
			}
		}
		
		return false;
	}
}
