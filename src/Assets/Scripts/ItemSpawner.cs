/*
 * Spawns relic prefabs at random points taken from this object's child transforms. A normal
 * spawner drops one at Start and then another every countdownTime seconds. A winning-screen
 * spawner instead waits for GameManager.OnWin and floods relics only when its own team wins. Every
 * spawned relic gets one of five random colours.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ItemSpawner : MonoBehaviour {

	Vector3[] positions;
	[SerializeField] GameObject rune;
	[SerializeField] bool isWinningScreen;
	[SerializeField] int  team;
	bool gameOver = false;
	float countdownStart;
	float countdownTime = 7f;

	void Start () {
        // GetComponentsInChildren also returns this object's own Transform, so the spawner's
        // position is one of the spawn points.
        Transform[] t = GetComponentsInChildren<Transform> ();
		positions = new Vector3[t.Length];

		for(int i = 0; i < t.Length; i++){
			positions[i] = t[i].position;
		}

		if (!isWinningScreen) {
			StartCoroutine(SpawnTimer());
		} else {
			// Only winning-screen spawners subscribe, so OnDestroy only unsubscribes those.
			GameManager.OnWin+= win;
		}
	}

	void OnDestroy(){
		if (isWinningScreen) {
			GameManager.OnWin-= win;
		}
	}

	void win(int team){
		if (team == this.team) {
			StartCoroutine(VictorySpawn());
		}
	}

	private IEnumerator SpawnTimer() {
		SpawnRune ();
		countdownStart = Time.time;
		while(!gameOver){
			// With countdownTime 7, a relic spawned at 10.0s is followed by the next on the first
			// frame after 17.0s.
			if(Time.time - countdownStart >countdownTime){
				SpawnRune ();
				countdownStart = Time.time;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	void SpawnRune(){
		GameObject go = Instantiate (rune, positions [(int)(Random.value * positions.Length)], Quaternion.identity);
		// Random.value times 5, truncated, picks case 0 to 4 for Blue, Green, Yellow, Red or
		// Purple.
		int pos = (int)(Random.value * 5);

		switch (pos)
		{
		case 0:
			go.GetComponentInChildren<Relic>().relicColor = RelicColor.Blue;
			break;
		case 1:
			go.GetComponentInChildren<Relic>().relicColor = RelicColor.Green;
			break;
		case 2:
			go.GetComponentInChildren<Relic>().relicColor = RelicColor.Yellow;
			break;
		case 3:
			go.GetComponentInChildren<Relic>().relicColor = RelicColor.Red;
			break;
		case 4:
			go.GetComponentInChildren<Relic>().relicColor = RelicColor.Purple;
			break;
		}
	}

	/// <summary>
	/// Spawns one relic per frame for as long as gameOver stays false.
	/// </summary>
	IEnumerator VictorySpawn(){
		while(!gameOver){
			yield return new WaitForEndOfFrame();

			SpawnRune();
		}
	}
}
