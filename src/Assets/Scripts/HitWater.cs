/*
 * Spawns the splash prefab, tipped -90 degrees on X, wherever this object enters a collider tagged
 * WaterCollider.
 */
using UnityEngine;

public class HitWater : MonoBehaviour {

	[SerializeField] GameObject splash;

	void OnTriggerEnter(Collider col){
		if (col.tag == "WaterCollider") {
			GameObject go = Instantiate(splash,transform.position,Quaternion.identity);
			go.transform.Rotate(new Vector3(-90,0,0));
		}
	}
}
