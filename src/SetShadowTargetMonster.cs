/*
 * Points the required DrawTargetObject at the monster of the configured type whenever this
 * component is enabled.
 */
using UnityEngine;
using DynamicShadowProjector;

[RequireComponent(typeof(DrawTargetObject))]
public class SetShadowTargetMonster : MonoBehaviour {

	private DrawTargetObject targetObject;

	[SerializeField]
	private Monster.Type monsterType = Monster.Type.Slappy;

	void Awake()
	{
		targetObject = GetComponent<DrawTargetObject>();
	}

	void OnEnable()
	{
		targetObject.target = Monster.GetMonster(monsterType).transform;

	}


}
