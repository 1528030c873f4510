/*
 * Each frame ends the level once no enemies are left (complete) or no bombs remain and none is
 * active (fail).
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {

	public static ScoreManager instance;
	public int score;
	public int totalBombs;
	public int enemies;

	void Awake () {
		instance = this;
	}

	void Update () {
		if (enemies == 0) {
			GameManager.instance.displayLevelComplete ();
		} else if (totalBombs == 0 && !GameObject.Find ("bomb(Clone)")) {
			GameManager.instance.displayLevelFail ();
		}
	}
}
