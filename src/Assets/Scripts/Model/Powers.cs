/*
 * Gives a player a picked-up power of three fireballs or snowballs, fired with the Y button along
 * the last movement direction. It also handles being hit. A snowball freezes the player for two
 * seconds, with speed zeroed, full friction and the ice cylinder shown. A fireball makes the
 * player drop a carried item and drift for two seconds in the fireball's direction. Both reactions
 * run as coroutines and restore the Movement values afterwards.
 */
using UnityEngine;
using System.Collections;

public class Powers : MonoBehaviour {

	[SerializeField] AudioClip hitByIceSound;
	[SerializeField] GameObject fireball;
	[SerializeField] GameObject snowball;
	[SerializeField] GameObject iceCillinder;
	int ballsLeft;

	public PickupItem.ItemType currentItem = PickupItem.ItemType.None;
	float fireballSpeed = 20;
	float snowballSpeed = 20;

	void OnTriggerEnter(Collider col){
		if (col.GetComponent<PickupItem> ()) {
			// Touching any PickupItem replaces the current power and refills the shots to three.
			currentItem = col.GetComponent<PickupItem> ().myType;
			col.GetComponent<PickupItem> ().PickedUp();
			ballsLeft = 3;
		}
	}

	void OnCollisionEnter(Collision col){
		if (col.gameObject.tag == "Snowball") {
			StartCoroutine (hitByIce (col));
		}
		if (col.gameObject.tag == "Fireball") {
			StartCoroutine (hitByFire (col));
		}
	}

	IEnumerator hitByIce(Collision col) {
		AudioSource.PlayClipAtPoint (hitByIceSound, Camera.main.transform.position);

		// The projectile is moved far off before Destroy, which only takes effect later in the
		// frame, so it stops touching anything now. Its velocity is still read afterwards.
		col.gameObject.transform.position = new Vector3 (0, -1000, 0);
		Vector3 vel = col.gameObject.GetComponent<Rigidbody> ().velocity;

		iceCillinder.GetComponent<Renderer> ().enabled = true;
		Movement move = GetComponent<Movement> ();
		move.actualFriction = 1;
		move.speed = 0;
		// The player is pushed by half the snowball's horizontal velocity as an impulse.
		GetComponent<Rigidbody> ().AddForce (new Vector3 (vel.x,0,vel.z) * 0.5f, ForceMode.Impulse);
		Destroy (col.gameObject);

		float start = Time.time;
		float counter = 2;
		while ((Time.time - start) < counter) {
			yield return new WaitForEndOfFrame();
		}
		iceCillinder.GetComponent<Renderer> ().enabled = false;
		move.actualFriction = move.friction;
		move.speed = move.desiredSpeed;
	}

	IEnumerator hitByFire(Collision col) {
		SpriteAnimator animator = transform.GetComponentInChildren<SpriteAnimator> ();
		if (animator) {
			animator.LitFire();
		}

		CarryItems items = transform.GetComponent<CarryItems> ();
		if (items) {
			items.DropItem ();
		}

		col.gameObject.transform.position = new Vector3 (0, -1000, 0);
		Vector3 vel = col.gameObject.GetComponent<Rigidbody> ().velocity;

		Movement move = GetComponent<Movement> ();
		move.speed = 0;
		Destroy (col.gameObject);

		float start = Time.time;
		float counter = 2;
		while ((Time.time - start) < counter) {
			// Every frame for two seconds, horizontal velocity is forced to 5 units per second
			// along the fireball's direction. Vertical velocity is kept, so gravity still works.
			Vector3 velN = vel.normalized * 5;
			GetComponent<Rigidbody> ().velocity = new Vector3(velN.x,GetComponent<Rigidbody> ().velocity.y,velN.z);
			yield return new WaitForEndOfFrame();
		}

		move.speed = move.desiredSpeed;

		if (animator) {
			animator.KillFire();
		}
	}

	void Update () {
		Vector3 dir = GetComponent<Movement> ().lastDirection;

		if (XBoxControllerHandler.YButtonDown (GetComponent<Movement> ().controllerNr)) {
			switch (currentItem) {
			case PickupItem.ItemType.None:
				break;
			case PickupItem.ItemType.Fireball:
				// The projectile spawns one scale-width ahead along the facing direction, outside
				// the player.
				GameObject fire= Instantiate (fireball, transform.position + dir * transform.localScale.x, Quaternion.identity);
				fire.GetComponent<Rigidbody> ().AddForce (dir * fireballSpeed, ForceMode.Impulse);
				ballsLeft--;
				// The third shot used clears the power.
				if (ballsLeft == 0) {
					currentItem = PickupItem.ItemType.None;
				}
				break;
			case PickupItem.ItemType.Snowflake:
				GameObject snow= Instantiate (snowball, transform.position + dir * transform.localScale.x, Quaternion.identity);
				snow.GetComponent<Rigidbody> ().AddForce (dir * snowballSpeed, ForceMode.Impulse);
				ballsLeft--;
				if (ballsLeft == 0) {
					currentItem = PickupItem.ItemType.None;
				}
				break;
			}
		}

	}
}
