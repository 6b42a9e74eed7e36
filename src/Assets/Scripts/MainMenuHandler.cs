/*
 * Runs a three-entry main menu. The vertical stick moves a highlight that wraps from 2 back to 0
 * and the other way. A on controller 0 loads scene 1 or scene 2 for the first two entries.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour {
	int selectedButton = 0;
	[SerializeField] Color selected;
	[SerializeField] Image[] buttons;
	[SerializeField] Image infoScreen;

	[SerializeField] GameObject intro;

	bool canGo = true;

	void Update () {
		// `canGo` allows one step per push of the stick. It resets only when the stick returns
		// within 0.5 of center, so holding the stick doesn't keep scrolling.
		if(Input.GetAxis("Vertical") > 0.5f){
			if(canGo){
				if(selectedButton < 2){
					selectedButton++;
				}else{
					selectedButton = 0;
				}
				canGo = false;
			}
		}else if (Input.GetAxis("Vertical") < -0.5f){
			
			if(canGo){
				if(selectedButton > 0){
					selectedButton--;
				}else{
					selectedButton = 2;
				}
				canGo = false;
			}
		}else{
			canGo = true;
		}

		for(int i = 0; i<buttons.Length; i++){
			buttons[i].color = Color.white;
		}
		// Every button is reset to white first, so only the selected entry shows the highlight
		// colour.
		buttons [selectedButton].color = selected;
		if (XBoxControllerHandler.AButtonDown (0)) {
			switch (selectedButton)
			{
			case 0:
				Application.LoadLevel(1);
				break;
			case 1:
				Application.LoadLevel(2);
				break;
			case 2:
				break;
			}
		}
	}

	IEnumerator GoRoutine() {
		canGo = false;
		yield return new WaitForEndOfFrame();
		canGo = true;
	}
}
