/*
 * Tracks facing from the Rigidbody's x velocity, ignoring speeds within 0.1 of zero, and starts
 * LookAtCamera's turn whenever that facing flips.
 */
using UnityEngine;

public class PowerRotation : MonoBehaviour {

	bool movingToTheRight;
	bool lastMovementDirection;

	void Update () {
		if (GetComponent<Rigidbody> ().velocity.x > 0.1f) {
			movingToTheRight = false;
		} else if (GetComponent<Rigidbody> ().velocity.x < -0.1f) {
			movingToTheRight = true;
		}
		if (movingToTheRight != lastMovementDirection) {
			GetComponent<LookAtCamera> ().TurnAround ();
			lastMovementDirection = movingToTheRight;
		}
	}
}
