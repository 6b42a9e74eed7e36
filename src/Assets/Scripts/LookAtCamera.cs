/*
 * Turns an object toward the main camera, or toward `lookAt` if set, around the vertical axis
 * only. When the root's Movement changes direction, it spins the child sprites half a turn.
 * `moving` stops a new spin from starting while one is still running.
 */
using UnityEngine;
using System.Collections;

public class LookAtCamera : MonoBehaviour {
	[SerializeField] GameObject lookAt;
    [SerializeField] GameObject[] sprites;
    bool movingToTheRight;
	bool moving;
	float rotationSpeed = 500;

	void Update () {
		if (lookAt == null) {
			lookAt = Camera.main.gameObject;
		}
		Vector3 lookAtPos = lookAt.transform.position;
		// Matching the object's own height limits the rotation to yaw, so the object never tilts.
		lookAtPos.y = transform.position.y;
		transform.LookAt (lookAtPos);

		if(!moving &&	transform.root.GetComponent<Movement>() != null && movingToTheRight != transform.root.GetComponent<Movement>().movingToTheRight){
			TurnAround();
		}
	}

	public void TurnAround(float angle = 180){
		StartCoroutine (turnAround (angle));
	}

	private IEnumerator turnAround(float angle = 180) {
		moving = true;

		if (transform.root.GetComponent<Movement>() != null) {
				movingToTheRight = transform.root.GetComponent<Movement>().movingToTheRight;
		}
		// The step is fixed from the first frame's deltaTime. For example, at 0.02 s the step is
		// 10 degrees per frame, so a 180-degree turn takes 18 frames.
		float rot = rotationSpeed * Time.deltaTime;
		float turned = 0;

		while(turned < angle){
			for(int i = 0; i < sprites.Length; i++){
                sprites[i].transform.localEulerAngles += new Vector3(0, rot, 0);
			}
			turned += rot;
			yield return new WaitForEndOfFrame();
		}

		if (movingToTheRight) {
			for(int i = 0; i < sprites.Length; i++){
                // Snaps to exact angles to clear any overshoot. Sprite 0 ends at 180 and sprite 1
                // at 0 here, and the reverse in the other branch.
                sprites[i].transform.localEulerAngles = new Vector3(sprites[i].transform.localEulerAngles.x, 180- 180 * i, sprites[i].transform.localEulerAngles.z);
			}
		} else {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].transform.localEulerAngles = new Vector3(sprites[i].transform.localEulerAngles.x, 180 * i, sprites[i].transform.localEulerAngles.z);
            } 
        }

		moving = false;
	}
}
