/*
 * Sends the object back to where it started once it strays too far. It raises DieEvent, clears any
 * Powers item, and runs a countdown shown on timerText. It then restores the position, zeroes the
 * Rigidbody's motion and raises ResetEvent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AutoReset : MonoBehaviour {

	[SerializeField] float countdown = 5f;
	[SerializeField] float distance = 750f;

	[SerializeField] TextMesh timerText;

    public delegate void DieAction();
    public delegate void ResetAction();
    public DieAction DieEvent;
    public ResetAction ResetEvent;

    Vector3 startingPosition;
	bool canReset = true;

	void Start () {
		startingPosition = transform.position;
    }

    void Update () {
     
		// sqrMagnitude is squared, so the default 750 triggers at about 27.4 units; canReset stops
		// a second timer starting while one runs.
		if((transform.position - startingPosition).sqrMagnitude > distance && canReset){
            if (DieEvent != null)
            {
                DieEvent();
            }

            StartCoroutine(timer());

            if (GetComponent<Powers>() != null)
            {
                GetComponent<Powers>().currentItem = PickupItem.ItemType.None;
            }
		}
	}

   private IEnumerator timer(){
			canReset = false;
			float start = Time.time;
			while ((Time.time - start) < countdown) {
				// With countdown 5 and 0.3s elapsed, (int)4.7 gives 4, so the text shows 5.
				int timeRemaining = (int)(countdown - (Time.time - start));
				if (timerText != null && timeRemaining != countdown) {
					timerText.text = (timeRemaining + 1).ToString ();
				}
				yield return new WaitForEndOfFrame ();
			}
			transform.position = startingPosition;
			if (transform.GetComponent<Rigidbody> () != null) {
				transform.GetComponent<Rigidbody> ().velocity = Vector3.zero;
				transform.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
			}
			canReset = true;
			if (timerText != null) {
				timerText.text = string.Empty;
                // Each reset that has a timer text lengthens the next countdown by one second.
                countdown++;
			}
		
		if(ResetEvent != null)
        {
            ResetEvent();
        }
    }
}
