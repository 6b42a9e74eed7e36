/*
 * Lets a player grab, carry, drop and throw Relic objects with the controller buttons. A grab
 * parents the relic to the player and turns off its physics. A coroutine then lifts the relic to
 * local (0,1,0) while frozen blocks normal input. After that, Update keeps the relic circling the
 * player toward the last movement direction. Dropping or throwing unparents it and turns physics
 * back on. Freeze, UnFreeze, Pick and Throw events let other scripts react.
 */
using UnityEngine;
using System.Collections;

public class CarryItems : MonoBehaviour {

	private bool frozen = false;
	private BoxCollider grabArea;
	[SerializeField] float throwForce = 10;
	private GameObject obj;
	private Movement movement;
	private AutoReset reset;

	void Start () {
		movement = GetComponent<Movement>();
		reset = GetComponent<AutoReset>();
		grabArea = transform.GetComponentInChildren<BoxCollider> ();
        // Dying in AutoReset drops whatever is held.
        reset.DieEvent += new AutoReset.DieAction(OnDied);
    }

    void OnDied()
    {
        DropItem();
    }

    /// <summary>
    /// Releases any held relic without force and cancels an unfinished lift, raising Throw and
    /// UnFreeze as needed. Powers calls it when the player is hit by fire.
    /// </summary>
    public void DropItem()
    {
        if (obj)
        {
            Relic rel = obj.GetComponent<Relic>();
            obj.transform.parent = null;
            obj = null;
            rel.EnablePhysics();

            if (ThrowEvent != null)
            {
                ThrowEvent();
            }
        }
        
        if (frozen)
        {
            StopAllCoroutines();
            frozen = false;
            if (UnFreezeEvent != null)
            {
                UnFreezeEvent();
            }
        }
    }

    public delegate void FreezeAction();
    public delegate void UnFreezeAction();
    public delegate void PickAction();
    public delegate void ThrowAction();
    public FreezeAction FreezeEvent;
    public UnFreezeAction UnFreezeEvent;
    public PickAction PickEvent;
    public ThrowAction ThrowEvent;

	/// <summary>
	/// progress grows by 1.76 per second, so the lift to local (0,1,0) takes about 0.57 seconds. It
	/// is clamped at 1 so it never overshoots.
	/// </summary>
	IEnumerator PickUpItem(GameObject item){
        frozen = true;

        if (FreezeEvent != null)
        {
            FreezeEvent();
        }

        Vector3 startPos = item.transform.localPosition;
		float progress = 0f;

		while(progress < 1){
			yield return new WaitForEndOfFrame();
			progress+= Time.deltaTime * 1.76f;
			if(progress > 1){
				progress = 1;
			}
			item.transform.localPosition = Vector3.Lerp(startPos,new Vector3(0,1.0f,0), progress);
		}
        if (UnFreezeEvent != null)
        {
            UnFreezeEvent();
        }

        frozen = false;
	}

	void Update () {
		if (!frozen) {


			if (obj) {
				Vector3 pos = obj.transform.localPosition;

				// The relic's target is 0.5 units from the player in the last movement direction.
				// It eases toward that by Time.deltaTime times 2 each frame.
				float angle = Mathf.Atan2 (movement.lastDirection.z, movement.lastDirection.x);
				float distance = 0.5f;
				pos.x = distance * Mathf.Cos (angle);
				pos.z = distance * Mathf.Sin (angle);
				pos = Vector3.Lerp (obj.transform.localPosition, pos, Time.deltaTime * 2);
				// The height is kept so the lift done by PickUpItem is not undone.
				pos.y = obj.transform.localPosition.y;
				obj.transform.localPosition = pos;
			}

			if (XBoxControllerHandler.AButtonDown (movement.controllerNr)) {

				if (!obj) {
					// BoxCastAll takes half extents, so the collider size is halved and scaled by
					// both grab area and player local scales. A cast distance of 0 checks only the
					// boxes overlapping the grab area.
					Vector3 size = grabArea.size * 0.5f;
					size.x *= grabArea.transform.localScale.x *transform.localScale.x;
					size.y *= grabArea.transform.localScale.y *transform.localScale.y;
					size.z *= grabArea.transform.localScale.z *transform.localScale.z;
					RaycastHit[] hits = Physics.BoxCastAll (grabArea.transform.position, size, transform.forward, grabArea.transform.rotation, 0);
					foreach (RaycastHit hit in hits) {
						Relic rel = hit.transform.GetComponent<Relic>();
						// Only the first carryable relic hit is taken.
						if(rel && rel.CanBeCarried()){
							obj = hit.transform.gameObject;
							rel.DisablePhysics();
							obj.transform.parent = transform;
							StartCoroutine (PickUpItem (obj));
                            if (PickEvent != null)
                            {
                                PickEvent();
                            }
                            break;
						}
					}
				} else {
					// Pressing A while holding drops the relic straight down with no added force.
					// B throws it instead.
					Relic rel = obj.GetComponent<Relic>();
					obj.transform.parent = null;
					obj = null;
					rel.EnablePhysics();
                    if (ThrowEvent != null)
                    {
                        ThrowEvent();
                    }
                }
			}
			if (XBoxControllerHandler.BButtonDown (movement.controllerNr) && obj) {
				Relic rel = obj.GetComponent<Relic>();
				obj.transform.parent = null;
				obj = null;
				rel.EnablePhysics();
				Rigidbody rig = rel.GetComponent<Rigidbody>();
				// The throw is an impulse of throwForce along the last movement direction.
				rig.AddForce(movement.lastDirection * throwForce, ForceMode.Impulse);
                if (ThrowEvent != null)
                {
                    ThrowEvent();
                }
            }
		}else if(obj && XBoxControllerHandler.AButtonDown(movement.controllerNr)){
			Relic rel = obj.GetComponent<Relic>();
			obj.transform.parent = null;
			obj = null;
			rel.EnablePhysics();
			StopAllCoroutines();
            if (ThrowEvent != null)
            {
                ThrowEvent();
            }
            if (UnFreezeEvent != null)
            {
                UnFreezeEvent();
            }
            frozen = false;
		}
	}

}
