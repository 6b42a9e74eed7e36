/*
 * Turns per-controller stick input into Rigidbody velocity every frame and damps horizontal
 * velocity every physics step. Update reads the "Horizontal" and "Vertical" axes suffixed with
 * controllerNr. It reports through MovementEvent whether the stick is past a 0.5 dead zone, and it
 * adds acceleration only while the body's speed is under 5. FixedUpdate scales x and z by
 * actualFriction, so acceleration and damping together limit the top speed. CarryItems events
 * hooked in Start change speedFactor and the frozen flag, and collisions set the vertical push.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{

    public delegate void MovementAction(bool isMoving);
    public MovementAction MovementEvent;
    [SerializeField]
    public float speed = 20;
    public float desiredSpeed;
    [SerializeField]
    public int controllerNr ;
    private float rotationSpeed = 200f;

    private bool turnAndWalk = false;
    public float actualFriction = 0.92f;
    public float friction = 0.9f;
    /// <summary>
    /// Upward velocity per second that Update adds while the most recent collision was with a
    /// "Slope"-tagged collider.
    /// </summary>
    private float yVelOnHitSlope = 10;
    private float currentYVel;
    public bool movingToTheRight = false;
    private float speedFactor = 1f;
    private bool frozen=false;
    void Start()
    {
        actualFriction = friction;
        desiredSpeed = speed;
        CarryItems carryItems = GetComponent<CarryItems>();
        if (carryItems)
        {
            carryItems.PickEvent += OnPick;
            carryItems.ThrowEvent += OnThrow;
            carryItems.FreezeEvent += OnFreeze;
            carryItems.UnFreezeEvent += OnUnFreeze;
        }
    }

    void OnPick()
    {
        // While an item is carried, acceleration drops to three quarters; OnThrow restores the
        // full factor.
        speedFactor = 0.75f;
    }

    void OnThrow()
    {
        speedFactor = 1f;
    }

    void OnFreeze()
    {
        frozen = true;
    }

    void OnUnFreeze()
    {
        frozen = false;
    }

    public Vector3 lastDirection
    {
        get;
        private set;
    }

    void Update()
    {
		if (!frozen)
		{
			if (turnAndWalk) {
				// Tank-style control: the vertical axis pushes along the reversed forward vector,
				// and the horizontal axis yaws the body at rotationSpeed degrees per second.
				if (GetComponent<Rigidbody> ().velocity.magnitude < 5) {
					GetComponent<Rigidbody> ().velocity += transform.forward * speed * Input.GetAxis ("Vertical" + controllerNr) * Time.deltaTime * -1;
				}
				transform.Rotate (new Vector3 (0, Input.GetAxis ("Horizontal" + controllerNr) * rotationSpeed * Time.deltaTime, 0));
			} else {
			
				Vector3 direction = new Vector3 (Input.GetAxis ("Horizontal" + controllerNr), 0, Input.GetAxis ("Vertical" + controllerNr));

				if (MovementEvent != null)
				{
					if (direction.x > 0.5f || direction.x < -0.5f || direction.z > 0.5f || direction.z < -0.5f)
					{
						MovementEvent.Invoke(true);
					}
					else
					{
						MovementEvent.Invoke(false);
					}
				}
				if (GetComponent<Rigidbody>().velocity.magnitude < 5)
				{
					// Example: speed 20, speedFactor 0.75, full stick (z = 1) and a 0.02 s frame
					// add 0.3 to velocity.z. The x term is negated, so a positive horizontal axis
					// drives velocity toward negative x.
					float X = direction.x * Time.deltaTime * speed * -1f * speedFactor;
					float Y = currentYVel * Time.deltaTime;
					float Z = direction.z * Time.deltaTime * speed * speedFactor;
					// lastDirection keeps the last clear stick direction, negated on x like the
					// velocity, so it is still available after the stick is released.
					if (direction.x > 0.5f || direction.x < -0.5f || direction.z > 0.5f || direction.z < -0.5f)
					{
						lastDirection = new Vector3(-direction.x, 0, direction.z);
						lastDirection = lastDirection.normalized;
					}
					// While x velocity is within ±0.05 of zero, the previous value of
					// movingToTheRight is kept.
					if (GetComponent<Rigidbody>().velocity.x > 0.05f)
					{
						movingToTheRight = false;
					}
					else if (GetComponent<Rigidbody>().velocity.x < -0.05f)
					{
						movingToTheRight = true;
					}
					GetComponent<Rigidbody>().velocity += new Vector3(X, Y, Z);
				}
			}
		}

    }

    void OnCollisionEnter(Collision col)
    {
        // Each new contact replaces currentYVel, so touching any collider without the "Slope" tag
        // after a slope stops the upward push.
        if (col.collider.tag == "Slope")
        {
            currentYVel = yVelOnHitSlope;
        }
        else
        {
            currentYVel = 0;
        }
    }
		void FixedUpdate()
		{
			// Only x and z are damped; y is left to gravity and the slope push. With friction 0.9,
			// a body moving at 5 units/s drops to 4.5 after one step.
			Vector3 SpeedMovement = GetComponent<Rigidbody>().velocity * actualFriction;

			GetComponent<Rigidbody>().velocity = new Vector3(SpeedMovement.x, GetComponent<Rigidbody>().velocity.y, SpeedMovement.z);
		}
}
