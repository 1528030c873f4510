/*
 * Runs the game's screen flow by switching GameObjects on and off for the main menu, level
 * selection, instructions, gameplay, complete and fail screens. It plays the matching sounds
 * through SoundManager and asks Shooter and LevelSelection to restart, destroy or load the level
 * at LevelSelection.instance.selectedLevel. Progress is saved in PlayerPrefs: "LEVEL_PLAYED" holds
 * the highest unlocked level, and "Level" plus a level number holds that level's best star count.
 * Start must run before other scripts use the static instance and before displayLevelComplete,
 * which restores the menu button layout that Start records. Ads load at start and are shown on
 * several screen changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set in Start; HowToPlay and other scripts reach this object through it.
	/// </summary>
	public static GameManager instance;
	public GameObject LSPrevButton;
	public GameObject LSNextButton;
	public GameObject LSBackButton;
	public GameObject LSPartOne;
	public GameObject LSPartTwo;

	public tk2dUIToggleButton soundButton;

	public Text txtTotalScore;
	public Text txtBombBonus;
	public Text txtKilled;
	public Text txtFailKilled;

	public GameObject mainScreen;
	public GameObject levelSelectionScene;
	public GameObject completeScene;
	public GameObject completePanel;
	public GameObject failScene;
	public GameObject failePanel;
	public GameObject gamePlayData;
	public GameObject gamePlayPanel;
	public GameObject instructionScene;
	public GameObject instructionPanel;
	public GameObject conformationPanel;

	GameObject tank1Background,tank2Background;
	GameObject heli1,heli2;

	public tk2dUIItem nextButton;
	public tk2dUIItem menuButton;
	public tk2dUIItem replayButton;
	/// <summary>
	/// Menu button layout saved in Start so displayLevelComplete can restore it after moving and
	/// shrinking the button for level 24.
	/// </summary>
	Vector3 menuButtonPosition,menuButtonScale;

	public ScoreManager scoremanager;
	public Image Star1;
	public Image Star2;
	public Image Star3;

	public GameObject HowToPlayPanel;
	/// <summary>
	/// HowToPlay sets this when the panel opens and HowToPlayPanel clears it on close; Start resets
	/// it to false.
	/// </summary>
	public static bool HowToPlayPanelFlg;

	public BoxCollider CommonGamePlayBackButton;
	public BoxCollider CommonGamePlayRestartButton;

	void Start () 
	{
		LoadAd ();
		instance = this;

		mainScreen.SetActive (true);
		SoundManager.instance.playmainMenuBGSound ();

		// Found by hierarchy path, and GameObject.Find only returns active objects, so these
		// animations must be active when Start runs.
		tank1Background = GameObject.Find ("MainMenuAnimations/TankAnimation1");
		tank2Background = GameObject.Find ("MainMenuAnimations/TankAnimation2");

		heli1 = GameObject.Find ("MainMenuAnimations/ChopperAnimation1");
		heli2 = GameObject.Find ("MainMenuAnimations/ChopperAnimation2");

		tank1Background.SetActive (true);
		// Resetting before PlayForward replays the tween from its first frame instead of resuming
		// where it stopped.
		tank1Background.GetComponent<TweenPosition> ().ResetToBeginning();
		tank1Background.GetComponent<TweenPosition> ().PlayForward ();

		tank2Background.SetActive (true);
		tank2Background.GetComponent<TweenPosition> ().ResetToBeginning();
		tank2Background.GetComponent<TweenPosition> ().PlayForward ();

		Star1.enabled = false;
		Star2.enabled = false;
		Star3.enabled = false;

		HowToPlayPanelFlg = false;
		HowToPlayPanel.SetActive (false);
		menuButtonPosition = menuButton.transform.localPosition;
		menuButtonScale = menuButton.transform.localScale;
	}

	void LoadAd(){
		string apiKey = "YOUR_NEND_API_KEY";
		string spotID = "YOUR_NEND_SPOT_ID";

		// Shows a large Android activity spinner while the interstitial loads.
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		NendUnityPlugin.AD.NendAdInterstitial.Instance.Load (apiKey, spotID);
	}
	void showAD()
	{
		NendBannerManager.GetManager ().ShowAd ();
	}
	public void facebookLink()
	{
		Application.OpenURL ("https://www.facebook.com/examplestudiogames?fref=ts");
	}

	public void reEnableBackgroundTanks()
	{
		tank1Background.SetActive (false);
		tank2Background.SetActive (false);
	}
	void Update()
	{
		// Checked every frame: while the how-to-play panel is open, the gameplay back and restart
		// colliders are disabled, so those buttons cannot be hit through it.
		if (HowToPlayPanel.activeSelf) {
			CommonGamePlayBackButton.enabled = false;
			CommonGamePlayRestartButton.enabled = false;

		} else {
			CommonGamePlayBackButton.enabled = true;
			CommonGamePlayRestartButton.enabled = true;
		}
		// Escape acts on the first active screen in this order: main menu asks to quit, level
		// selection or instructions go home, gameplay returns to level selection, and complete or
		// fail go to the level menu.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(mainScreen.activeSelf)
			{
				showConformationwindow();
			}
			else if(levelSelectionScene.activeSelf || instructionScene.activeSelf)
			{
				onHomeButtonClicked();
			}
			else if(gamePlayData.activeSelf)
			{
				onBackButtonClicked();
			}
			else if(completeScene.activeSelf || failScene.activeSelf)
			{
				OnLevelMenuButtonClicked();
			}
		}


	}

	public void showConformationwindow()
	{
		conformationPanel.SetActive (true);
	}
	public void hideConformationWindow()
	{
		conformationPanel.SetActive (false);
	}
	public void OnOkButtonClicked()
	{

		Application.Quit();
	}

	public void onPlayButtonClicked () 
	{

		SoundManager.instance.playButtonClickedSound ();
		mainScreen.SetActive (false);
		levelSelectionScene.SetActive (true);
		// Invoke calls showAD by its name string half a second later, so renaming that method
		// breaks these calls without a compile error.
		Invoke ("showAD", 0.5f);
	}

	public void onInstructionsButtonClicked () 
	{
		SoundManager.instance.playButtonClickedSound ();

		mainScreen.SetActive (false);
		instructionScene.SetActive (true);
		instructionPanel.SetActive (true);
	}
	public void onHomeButtonClicked () 
	{
		SoundManager.instance.playButtonClickedSound ();

		mainScreen.SetActive (true);

		levelSelectionScene.SetActive (false);
		instructionScene.SetActive (false);
		instructionPanel.SetActive (false);

		completeScene.SetActive (false);
		completePanel.SetActive (false);

		failScene.SetActive (false);
		failePanel.SetActive (false);

		Invoke ("showAD", 0f);
	}

	public void onClearHomeButtonClicked () 
	{
		SoundManager.instance.playButtonClickedSound ();

		mainScreen.SetActive (true);

		levelSelectionScene.SetActive (false);
		instructionScene.SetActive (false);
		instructionPanel.SetActive (false);

		completeScene.SetActive (false);
		completePanel.SetActive (false);

		failScene.SetActive (false);
		failePanel.SetActive (false);

		// Unlike onHomeButtonClicked, this advances the selected level and records it as unlocked,
		// for leaving after a cleared level.
		LevelSelection.instance.selectedLevel++;
		setLevelUnlocked ();
		Invoke ("showAD", 0f);
	}

	public void onBackButtonClicked () 
	{
		tank1Background.SetActive (true);
		tank1Background.GetComponent<TweenPosition> ().ResetToBeginning();
		tank1Background.GetComponent<TweenPosition> ().PlayForward ();

		tank2Background.SetActive (true);
		tank2Background.GetComponent<TweenPosition> ().ResetToBeginning();
		tank2Background.GetComponent<TweenPosition> ().PlayForward ();

		SoundManager.instance.playButtonClickedSound ();
		SoundManager.instance.playmainMenuBGSound ();
		gamePlayData.SetActive (false);
		gamePlayPanel.SetActive (false);

		// The level is reset in Shooter and its objects are destroyed before level selection
		// appears; selectedLevel itself is left unchanged.
		Shooter.instance.RestartLevel ();
		LevelSelection.instance.destroyLevel (LevelSelection.instance.selectedLevel);

		levelSelectionScene.SetActive (true);
	}

	public void OnGamePlayRestartButtonClicked () 
	{
		SoundManager.instance.playButtonClickedSound ();
		SoundManager.instance.playGameBGSound ();
		gamePlayData.SetActive (false);
		gamePlayPanel.SetActive (false);

		// Switching the gameplay objects off and on again makes their components run OnDisable and
		// then OnEnable.
		gamePlayData.SetActive (true);
		gamePlayPanel.SetActive (true);

		completeScene.SetActive (false);
		completePanel.SetActive (false);

		if (failScene != null) {
			failScene.SetActive (false);
			failePanel.SetActive (false);
		}

		// Removes a leftover spawned bomb by its clone name before the level is rebuilt.
		if (GameObject.Find ("bomb(Clone)")) {
			
			Destroy (GameObject.Find("bomb(Clone)"));

		}

		// The level is destroyed before loadLevel builds it again at the same index.
		Shooter.instance.RestartLevel ();
		LevelSelection.instance.destroyLevel (LevelSelection.instance.selectedLevel);
		LevelSelection.instance.loadLevel (LevelSelection.instance.selectedLevel);
	}

	public void OnClearGamePlayRestartButtonClicked () 
	{
		SoundManager.instance.playButtonClickedSound ();
		SoundManager.instance.playGameBGSound ();
		gamePlayData.SetActive (false);
		gamePlayPanel.SetActive (false);

		gamePlayData.SetActive (true);
		gamePlayPanel.SetActive (true);

		completeScene.SetActive (false);
		completePanel.SetActive (false);

		if (failScene != null) {
			failScene.SetActive (false);
			failePanel.SetActive (false);
		}

		if (GameObject.Find ("bomb(Clone)")) {

			Destroy (GameObject.Find("bomb(Clone)"));

		}

		Shooter.instance.RestartLevel ();
		LevelSelection.instance.destroyLevel (LevelSelection.instance.selectedLevel);
		LevelSelection.instance.loadLevel (LevelSelection.instance.selectedLevel);

		// Stepping selectedLevel up lets setLevelUnlocked record the next level. Stepping it back
		// keeps the replay on the current level. For example, replaying level 5 stores 6 when
		// "LEVEL_PLAYED" was at most 6.
		LevelSelection.instance.selectedLevel++;
		setLevelUnlocked();
		LevelSelection.instance.selectedLevel--;

	}

	public void displayLevelComplete()
	{
		// Each remaining bomb adds 1000 to the score. For example, a score of 1500 with 1 bomb
		// gives 2500, which falls in the two-star band.
		int totalScore = ScoreManager.instance.score+(ScoreManager.instance.totalBombs*1000);
		// One star image is enabled for the band. The saved value never drops below a better
		// result: under 2000 stores 1 only if 0 or 1 is saved, 2000 to 2999 stores 2 unless 3 is
		// saved, and 3000 or more always stores 3.
		if (totalScore < 2000) {
			Star1.enabled = true;
			Star2.enabled = false;
			Star3.enabled = false;
			if (PlayerPrefs.GetInt ("Level" + LevelSelection.instance.selectedLevel) < 2) {
				PlayerPrefs.SetInt ("Level" + LevelSelection.instance.selectedLevel, 1);
			}

		} else if (totalScore >= 2000 && totalScore < 3000) {
			Star1.enabled = false;
			Star2.enabled = true;
			Star3.enabled = false;
			if (PlayerPrefs.GetInt ("Level" + LevelSelection.instance.selectedLevel) < 3) {
				PlayerPrefs.SetInt ("Level" + LevelSelection.instance.selectedLevel, 2);
			}

		} else if (totalScore >= 3000) {

			Star1.enabled = false;
			Star2.enabled = false;
			Star3.enabled = true;
			PlayerPrefs.SetInt ("Level" + LevelSelection.instance.selectedLevel, 3);
		}

		SoundManager.instance.playCompleteSound ();
		txtBombBonus.text = ": " + ScoreManager.instance.totalBombs + " X 1000";
		txtTotalScore.text = ": " + totalScore;
		// Integer division, so a score of 1250 shows 12.
		txtKilled.text = ": " + ScoreManager.instance.score / 100;

		// selectedLevel still names the level just cleared while it is destroyed and the complete
		// screen is shown.
		LevelSelection.instance.destroyLevel (LevelSelection.instance.selectedLevel);
		gamePlayData.SetActive (false);
		gamePlayPanel.SetActive (false);

		completeScene.SetActive (true);
		completePanel.SetActive (true);

		// Level 24 is the last: next and replay are hidden and the menu button is moved and halved
		// in size. Other levels restore the layout saved in Start.
		if (LevelSelection.instance.selectedLevel == 24) {
			
			nextButton.gameObject.SetActive (false);
			replayButton.gameObject.SetActive (false);
			menuButton.transform.localPosition = new Vector3 (3.5f, -0.8f, 0f);
			menuButton.transform.localScale = new Vector3 (0.5f, 0.5f, 0f);
		} else {
			nextButton.gameObject.SetActive (true);
			replayButton.gameObject.SetActive (true);
			menuButton.transform.localPosition = menuButtonPosition;
			menuButton.transform.localScale = menuButtonScale;
		}
		Invoke ("showAD", 0f);
		// Both the banner and the interstitial loaded in LoadAd are shown here.
		NendUnityPlugin.AD.NendAdInterstitial.Instance.Show ();
	}

	public void displayLevelFail()
	{
		// Same integer division as the complete screen, e.g. 870 shows 8.
		txtFailKilled.text = ": " + ScoreManager.instance.score / 100;
		SoundManager.instance.playLevelFailBGSound ();
		LevelSelection.instance.destroyLevel (LevelSelection.instance.selectedLevel);
		gamePlayData.SetActive (false);
		gamePlayPanel.SetActive (false);
		failScene.SetActive (true);
		failePanel.SetActive (true);
		NendUnityPlugin.AD.NendAdInterstitial.Instance.Show ();
	}

	public void onLevelSelectionNextButtonClicked()
	{
		SoundManager.instance.playButtonClickedSound ();
		// The level grid spans two pages. These two handlers swap the pages and show only the
		// navigation buttons that fit each page.
		LSNextButton.SetActive (false);
		LSBackButton.SetActive (false);

		LSPrevButton.SetActive (true);

		LSPartOne.SetActive (false);
		LSPartTwo.SetActive (true);
	}

	public void onLevelSelectionPreviousButtonClicked()
	{
		SoundManager.instance.playButtonClickedSound ();
		LSNextButton.SetActive (true);
		LSBackButton.SetActive (true);

		LSPrevButton.SetActive (false);

		LSPartOne.SetActive (true);
		LSPartTwo.SetActive (false);
	}

	public void OnLevelNextButtonClicked () 
	{
		SoundManager.instance.playButtonClickedSound ();
		// There is no next level after 24, so only the click sound plays.
		if (LevelSelection.instance.selectedLevel == 24) {
			return;
		}
		SoundManager.instance.playGameBGSound ();
		// Advances first, so that setLevelUnlocked and loadLevel both act on the new level.
		LevelSelection.instance.selectedLevel++;
		completeScene.SetActive (false);
		completePanel.SetActive (false);

		failScene.SetActive (false);
		failePanel.SetActive (false);

		gamePlayData.SetActive (true);
		gamePlayPanel.SetActive (true);
		setLevelUnlocked();
		LevelSelection.instance.loadLevel (LevelSelection.instance.selectedLevel);
	}

	public void OnLevelMenuButtonClicked () 
	{
		// isRestart is set on SoundManager before these sounds are played.
		SoundManager.instance.isRestart = true;
		SoundManager.instance.playButtonClickedSound ();
		SoundManager.instance.playmainMenuBGSound ();
		// Leaving from the complete screen unlocks the next level and leaves it selected; leaving
		// from the fail screen changes nothing.
		if (completeScene.activeSelf) {
			LevelSelection.instance.selectedLevel++;

			setLevelUnlocked();
		}

		completeScene.SetActive (false);
		completePanel.SetActive (false);

		failScene.SetActive (false);
		failePanel.SetActive (false);

		levelSelectionScene.SetActive (true);
	}

	public void OnLevelRestartButtonClicked () 
	{
		SoundManager.instance.isRestart = true;
		SoundManager.instance.playButtonClickedSound ();
		SoundManager.instance.playGameBGSound ();
		completeScene.SetActive (false);
		completePanel.SetActive (false);

		failScene.SetActive (false);
		failePanel.SetActive (false);

		gamePlayData.SetActive (true);
		gamePlayPanel.SetActive (true);

		// Nothing is destroyed here because the complete and fail paths already destroyed the
		// level before showing their screens.
		LevelSelection.instance.loadLevel (LevelSelection.instance.selectedLevel);
	}

	private void setLevelUnlocked() {

		// "LEVEL_PLAYED" is raised to selectedLevel only when that is not below the stored value
		// and is at most 24, so saved progress never goes down. GetInt gives 0 for a missing key.
		if((PlayerPrefs.GetInt("LEVEL_PLAYED") <= LevelSelection.instance.selectedLevel) && (LevelSelection.instance.selectedLevel <=24)) {

			PlayerPrefs.SetInt("LEVEL_PLAYED",LevelSelection.instance.selectedLevel);

		}

	}

	public void OnSoundButtonClicked()
	{
		// Passes the toggle's current on or off state to SoundManager.
		SoundManager.instance.SetSound(soundButton.IsOn);
	}

}
