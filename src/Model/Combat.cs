/*
 * Handles punching. Each frame the child box trigger is swung around the body to face
 * `movement.lastDirection`. On the B button it plays the punch animation, box-casts at the trigger
 * and pushes every other Rigidbody it touches. Punching pauses while CarryItems reports a freeze
 * or a picked-up item, and comes back through the delayed EnablePunch call.
 */
using UnityEngine;

public class Combat : MonoBehaviour {

	[SerializeField] float force = 5;
	[SerializeField] AudioClip hitSound;
	[SerializeField] AudioClip punchSound;

	private GameObject hitObject;
	private BoxCollider trigger;
	private Movement movement;
	private Animator animator;
	bool punchEnabled = true;
	bool frozen = false;

	void Start () {
		movement = GetComponent<Movement> ();
		// The first BoxCollider found on this object or its children serves as the hit box, and
		// the Animator under it plays the punch.
		trigger = GetComponentInChildren<BoxCollider> ();
		animator = trigger.GetComponentInChildren<Animator> ();
		CarryItems items = GetComponent<CarryItems> ();
        if (items)
        {
            items.FreezeEvent += new CarryItems.FreezeAction(OnFreeze);
            items.UnFreezeEvent += new CarryItems.UnFreezeAction(OnUnFreeze);
            items.PickEvent += new CarryItems.PickAction(OnPickUp);
            items.ThrowEvent += new CarryItems.ThrowAction(OnThrow);
        }
	}

	void OnFreeze(){
        frozen = true;
	}

	void OnUnFreeze(){
        frozen = false;
    }

	void EnablePunch(){
		punchEnabled = true;
	}
	void OnPickUp(){
		// Cancelling a pending EnablePunch stops an earlier timer from turning punches back on
		// while an item is held.
		CancelInvoke ("EnablePunch");
		punchEnabled = false;
	}
    void OnThrow()
    {
        Invoke("EnablePunch", 0.3f);
    }

	// Update is called once per frame
	void Update () {
		if (punchEnabled && !frozen) {
			// Keeps the trigger's horizontal distance from the center and changes only its angle.
			// For example, a lastDirection of (0,0,1) gives an angle of pi/2 and puts the trigger
			// straight ahead on +z.
			float mag = new Vector2(trigger.transform.localPosition.x,trigger.transform.localPosition.z).magnitude;

			float angle = Mathf.Atan2 (movement.lastDirection.z, movement.lastDirection.x);

			trigger.transform.localPosition = new Vector3 (mag * Mathf.Cos (angle), trigger.transform.localPosition.y, mag * Mathf.Sin (angle));
			Vector3 rot = trigger.transform.eulerAngles;
			// Converts the math angle into Unity yaw: an angle of 0 (+x) gives 90 degrees, and
			// pi/2 (+z) gives 0.
			rot.y = 90 - (angle / Mathf.PI * 180);
			trigger.transform.eulerAngles = rot;

			if (XBoxControllerHandler.BButtonDown (GetComponent<Movement> ().controllerNr)) {
					if (animator != null) {
							animator.Play ("Punch", -1, 0);
							punchEnabled = false;
							Invoke ("EnablePunch", animator.GetCurrentAnimatorStateInfo (0).length);
					} else {
							Debug.LogError ("Animator is null");
					}

					// Half extents scaled by both the trigger's and the body's local scale. With a
					// cast distance of 0, the cast only tests overlap at the trigger's current
					// pose.
					Vector3 size = trigger.size * 0.5f;
					size.x *= trigger.transform.localScale.x * transform.localScale.x;
					size.y *= trigger.transform.localScale.y * transform.localScale.y;
					size.z *= trigger.transform.localScale.z * transform.localScale.z;
					RaycastHit[] hits = Physics.BoxCastAll (trigger.transform.position, size, trigger.transform.forward, trigger.transform.rotation, 0);

					bool hitted = false;

					foreach (RaycastHit hit in hits) {
							Rigidbody rb = hit.transform.GetComponent<Rigidbody> ();
							if (rb && transform != hit.transform) {
									hitted = true;

									CarryItems items = hit.transform.GetComponent<CarryItems> ();
									if (items) {
											items.DropItem ();
									}

									Vector3 dir = movement.lastDirection;
									dir.y += 0.1f;
									rb.AddForce (dir * force, ForceMode.VelocityChange);
							}
					}
					if (hitted) {
							AudioSource.PlayClipAtPoint (hitSound, Camera.main.transform.position);
					} else if (punchSound) {
							AudioSource.PlayClipAtPoint (punchSound, Camera.main.transform.position);
					}
			}
		}
	}
}
