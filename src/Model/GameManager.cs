/*
 * Watches groups of relic areas and declares a group the winner once all of its areas are
 * activated, raising the static OnWin event with that group's index. After that, the checks stop.
 * Pressing Start on controller 0 opens a three-second window, and pressing Start again within it
 * reloads the current scene.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
    public delegate void WinEvent(int team);
	public static event WinEvent OnWin;

	private int winner = -1;
	private bool startPressed = false;
	private bool startedCounting = false;

	[SerializeField] Arr[] relicAreas;

	void Update(){
		if (winner == -1) {
			for(int i = 0; i < relicAreas.Length; i++){
				int activated = 0;
				for(int j = 0; j < relicAreas[i].arr.Length; j++){
					if(relicAreas[i].arr[j].IsActivated()){
						activated++;
					}
				}
				// A group with no areas counts as complete, because 0 equals its length.
				if(activated == relicAreas[i].arr.Length){
					Debug.Log("WIN!!!");
					winner = i;
					if(OnWin != null){
						OnWin(winner);
					}
				}
			}
		}

		if (XBoxControllerHandler.StartButtonDown (0)){
			if(!startedCounting){
				StartCoroutine(startButtonPressed());
			}else{
				startPressed = false;
			}
		}
	}
	
	IEnumerator startButtonPressed(){
		startedCounting =startPressed = true;
		yield return new WaitForEndOfFrame();

		float start = Time.time;
		Debug.Log("1");
		// A second Start press in Update clears `startPressed`, and this loop then reloads the
		// current scene.
		while ((Time.time - start) < 3) {
			if(!startPressed){
				Application.LoadLevel(Application.loadedLevel);
			}
			yield return new WaitForEndOfFrame();
		}
		startedCounting = startPressed = false;
	}

	[System.Serializable]
	public class Arr {
		public RelicArea[] arr;
		public Transform baseCenter;
	}
}
