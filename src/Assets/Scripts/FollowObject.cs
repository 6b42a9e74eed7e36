/*
 * Keeps this object at the same offset from `follow` that it had at Start.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {
	[SerializeField] private Transform follow;
	Vector3 startDiff;

	void Start(){
		startDiff = transform.position - follow.position;
	}

	void Update(){
		transform.position = follow.position + startDiff;
	}
}
