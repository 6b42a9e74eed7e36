/*
 * Steps through a chain of full-screen images with the A button on controller 0. Each press hides
 * the visible image and shows `next`, and the last image in the chain loads scene 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClickToNext : MonoBehaviour {
	[SerializeField]
	GameObject next;
	/// <summary>
	/// This flag is static and shared by every instance. Once one image handles a press, the next
	/// image can't also advance in the same frame; `goOn` frees it 0.1 seconds later.
	/// </summary>
	static bool  canGoOn = true;
	
	void Update () {
		Debug.Log (XBoxControllerHandler.AButtonDown (0));
		if (GetComponent<Image>().enabled && XBoxControllerHandler.AButtonDown (0) && canGoOn) {
			canGoOn = false;
			if(next!=null){
				next.GetComponent<Image>().enabled = true;
			}
			GetComponent<Image>().enabled = false;
			if(next==null){
				canGoOn = true;
				Application.LoadLevel(0);
			}

			StartCoroutine(goOn());

		}
	}


	IEnumerator goOn(){
		yield return new WaitForSeconds(0.1f);
		canGoOn = true;
	}
}
