/*
 * Starts the chosen level: it checks that the level is unlocked and switches GameManager's screens
 * and music, then loadLevel clones the level's prefab and resets ScoreManager's score, bombs (from
 * levelBombs) and enemy count. Awake publishes the instance that other scripts reach statically.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {

	public static LevelSelection instance;
	public int selectedLevel;

	public GameObject[] levels;
	public int[] levelBombs;
	GameObject loadedLevel;

	void Awake () {
		instance = this;
	}

	public void onLevelButtonClicked (int level) {
		// Level 1 is always open; level n needs LEVEL_PLAYED of at least n, and a missing key
		// reads 0.
		if (level > 1 && level > PlayerPrefs.GetInt ("LEVEL_PLAYED")) {
			return;
		}
		SoundManager.instance.playButtonClickedSound ();
		selectedLevel = level;
		GameManager.instance.levelSelectionScene.SetActive (false);
		GameManager.instance.gamePlayData.SetActive (true);
		GameManager.instance.gamePlayPanel.SetActive (true);
		GameManager.instance.reEnableBackgroundTanks ();
		SoundManager.instance.playGameBGSound ();
		loadLevel (level);
	}

	public void loadLevel (int level) {
		loadedLevel = Instantiate (levels [level - 1], Vector3.zero, Quaternion.identity) as GameObject;
		ScoreManager.instance.score = 0;
		ScoreManager.instance.totalBombs = levelBombs [level - 1];
		ScoreManager.instance.enemies = 0;
		foreach (Transform child in loadedLevel.transform) {
			if (child.gameObject.tag == "Enemy") {
				ScoreManager.instance.enemies++;
			}
		}
	}

	public void destroyLevel (int level) {
		Destroy (loadedLevel);
	}
}
