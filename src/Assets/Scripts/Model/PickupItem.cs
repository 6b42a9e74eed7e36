/*
 * A pickup holds its item kind and destroys its object when picked up.
 */
using UnityEngine;

public class PickupItem : MonoBehaviour {

	public enum ItemType { None, Fireball, Snowflake }

	public ItemType myType;

	public void PickedUp(){
		Destroy(gameObject);
	}
}
