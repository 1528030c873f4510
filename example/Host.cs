// Plays the engine's part: loads the game's scene as the editor would have saved it, then reads the player's
// commands from standard input and runs one frame after each. Art is blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// A button of the scene: a tap calls its handler.
public class Click : MonoBehaviour {
	/// <summary>
	/// The click command calls this only when the object is active in the hierarchy and has no
	/// disabled BoxCollider; it runs before that command's frame.
	/// </summary>
	public Action handler;
}

/// <summary>
/// Load builds the scene, and Run applies one text command and then advances the player loop.
/// Objects are named by slash-separated paths from a root, which Path builds and Find matches.
/// </summary>
public static class Host {

	/// <summary>
	/// A command that throws prints its message and gets no frame, but the loop goes on;
	/// Application.Quit ends the loop through the quitting flag.
	/// </summary>
	public static void Main () {
		Load ();
		string line;
		while (!Application.quitting && (line = Console.ReadLine ()) != null) {
			try {
				Run (line);
			} catch (Exception e) {
				Console.WriteLine ("cannot run \"" + line + "\": " + e.Message);
			}
		}
	}

	/// <summary>
	/// Reset comes first, so each call (each test makes one) starts from an empty world, empty
	/// PlayerPrefs and time 0. The stub wakes nothing on AddComponent, so all references below are
	/// wired before any Awake, which comes with the Loop.Frame at the end.
	/// </summary>
	public static void Load () {
		Loop.Reset ();
		GameObject managers = Obj ("GameManager", null);
		GameManager gm = managers.AddComponent<GameManager> ();
		SoundManager sound = Obj ("SoundManager", null).AddComponent<SoundManager> ();
		sound.musicSource = sound.gameObject.AddComponent<AudioSource> ();
		sound.effectsSource = sound.gameObject.AddComponent<AudioSource> ();
		sound.mainMenuBGClip = new AudioClip { name = "menu" };
		sound.gameBGClip = new AudioClip { name = "game" };
		sound.levelFailBGClip = new AudioClip { name = "level fail" };
		sound.buttonClickedClip = new AudioClip { name = "click" };
		sound.completeClip = new AudioClip { name = "complete" };
		LevelSelection ls = Obj ("LevelSelection", null).AddComponent<LevelSelection> ();

		GameObject anims = Obj ("MainMenuAnimations", null);
		foreach (string name in new[] { "TankAnimation1", "TankAnimation2", "ChopperAnimation1", "ChopperAnimation2" }) {
			TweenPosition tween = Obj (name, anims).AddComponent<TweenPosition> ();
			tween.from = new Vector3 (-10, 0);
			tween.to = new Vector3 (10, 0);
			tween.duration = 8;
		}
		Obj ("NendAdBanner", null).AddComponent<NendUnityPlugin.AD.NendAdBanner> ();

		// Prefabs: under an inactive holder, so that nothing in them is found or runs until instantiated.
		GameObject prefabs = Obj ("Prefabs", null, false);
		ls.levels = new GameObject[24];
		ls.levelBombs = new int[24];
		// Integer division gives levels 1–8 one tank, 9–16 two and 17–24 three (n = 9: 1 + 8 / 8 =
		// 2); with the chopper and four extra bombs, level 9 has three enemies and six bombs.
		for (int n = 1; n <= 24; n++) {
			// Instantiate later makes a root copy named LevelN(Clone), which is the path that
			// commands use.
			GameObject level = ls.levels[n - 1] = Obj ("Level" + n, prefabs);
			int tanks = 1 + (n - 1) / 8;
			for (int t = 1; t <= tanks; t++) Obj ("tank" + t, level).tag = "Enemy";
			Obj ("chopper", level).tag = "Enemy";
			Obj ("ground", level);
			ls.levelBombs[n - 1] = tanks + 4;
		}
		ls.levels[0].AddComponent<HowToPlay> ();
		// Its copies are named bomb(Clone), the name that the hit command and ScoreManager look
		// for.
		GameObject bomb = Obj ("bomb", prefabs);
		bomb.AddComponent<Rigidbody> ();
		bomb.AddComponent<Bomb> ();

		GameObject main = gm.mainScreen = Obj ("MainScreen", null);
		Btn ("Play", main, gm.onPlayButtonClicked);
		Btn ("Instructions", main, gm.onInstructionsButtonClicked);
		Btn ("Facebook", main, gm.facebookLink);
		gm.soundButton = Obj ("Sound", main).AddComponent<tk2dUIToggleButton> ();
		gm.soundButton.IsOn = true;
		// The stub toggle does nothing on its own, so the tap flips IsOn before calling
		// OnSoundButtonClicked.
		gm.soundButton.gameObject.AddComponent<Click> ().handler = () => {
			gm.soundButton.IsOn = !gm.soundButton.IsOn;
			gm.OnSoundButtonClicked ();
		};
		gm.conformationPanel = Obj ("ConformationPanel", null, false);
		Btn ("OK", gm.conformationPanel, gm.OnOkButtonClicked);
		Btn ("Cancel", gm.conformationPanel, gm.hideConformationWindow);

		gm.levelSelectionScene = Obj ("LevelSelectionScene", null, false);
		gm.LSPartOne = Obj ("LSPartOne", gm.levelSelectionScene);
		gm.LSPartTwo = Obj ("LSPartTwo", gm.levelSelectionScene, false);
		for (int n = 1; n <= 24; n++) {
			// Each pass takes a fresh copy: with the shared for variable, every lambda would pass
			// 25. Levels 1–12 go on page one and 13–24 on the hidden page two.
			int level = n;
			Btn ("Level" + n, n <= 12 ? gm.LSPartOne : gm.LSPartTwo, () => ls.onLevelButtonClicked (level));
		}
		gm.LSNextButton = Btn ("LSNextButton", gm.levelSelectionScene, gm.onLevelSelectionNextButtonClicked);
		gm.LSPrevButton = Btn ("LSPrevButton", gm.levelSelectionScene, gm.onLevelSelectionPreviousButtonClicked, false);
		gm.LSBackButton = Btn ("LSBackButton", gm.levelSelectionScene, gm.onHomeButtonClicked);

		gm.instructionScene = Obj ("InstructionScene", null, false);
		gm.instructionPanel = Obj ("InstructionPanel", gm.instructionScene, false);
		Btn ("Home", gm.instructionPanel, gm.onHomeButtonClicked);

		gm.gamePlayData = Obj ("GamePlayData", null, false);
		Shooter shooter = Obj ("Shooter", gm.gamePlayData).AddComponent<Shooter> ();
		// Shooter's fields are private, so reflection sets them as the editor's saved values
		// would.
		Set (shooter, "projectile", bomb);
		Set (shooter, "power", 5f);
		Set (shooter, "staticBall", Obj ("dot", prefabs));
		gm.scoremanager = Obj ("ScoreManager", gm.gamePlayData).AddComponent<ScoreManager> ();
		gm.gamePlayPanel = Obj ("GamePlayPanel", null, false);
		// The BoxColliders let the click command refuse Back and Restart while the colliders are
		// disabled, as the tests expect while the how-to-play panel is open.
		gm.CommonGamePlayBackButton = Btn ("Back", gm.gamePlayPanel, gm.onBackButtonClicked).AddComponent<BoxCollider> ();
		gm.CommonGamePlayRestartButton = Btn ("Restart", gm.gamePlayPanel, gm.OnGamePlayRestartButtonClicked).AddComponent<BoxCollider> ();
		gm.HowToPlayPanel = Obj ("HowToPlay", gm.gamePlayPanel);
		HowToPlayPanel howTo = Obj ("Close", gm.HowToPlayPanel).AddComponent<HowToPlayPanel> ();
		howTo.gameObject.AddComponent<Click> ().handler = howTo.HowToPlayCloseButton;

		gm.completeScene = Obj ("CompleteScene", null, false);
		GameObject complete = gm.completePanel = Obj ("CompletePanel", gm.completeScene, false);
		tk2dUIItem home = Item ("Home", complete, gm.onClearHomeButtonClicked);
		gm.menuButton = Item ("Menu", complete, gm.OnLevelMenuButtonClicked);
		gm.replayButton = Item ("Replay", complete, gm.OnClearGamePlayRestartButtonClicked);
		gm.nextButton = Item ("Next", complete, gm.OnLevelNextButtonClicked);
		gm.Star1 = Obj ("Star1", complete).AddComponent<Image> ();
		gm.Star2 = Obj ("Star2", complete).AddComponent<Image> ();
		gm.Star3 = Obj ("Star3", complete).AddComponent<Image> ();
		gm.txtTotalScore = Obj ("TotalScore", complete).AddComponent<Text> ();
		gm.txtBombBonus = Obj ("BombBonus", complete).AddComponent<Text> ();
		gm.txtKilled = Obj ("Killed", complete).AddComponent<Text> ();
		GameObject share = Obj ("Share", complete);
		share.AddComponent<Image> ();
		ShareButton fan = share.AddComponent<ShareButton> ();
		share.AddComponent<Click> ().handler = fan.ShareCall;
		Set (fan, "shareSprite", new Sprite { name = "share" });
		Set (fan, "closeSprite", new Sprite { name = "close" });
		fan.twitterButton = ShareService ("share_twitter", complete, gm);
		fan.facebookButton = ShareService ("share_facebook", complete, gm);
		fan.LINEButton = ShareService ("share_line", complete, gm);
		fan.twitterTo = new Vector3 (-1, 1);
		fan.facebookTo = new Vector3 (0, 1.5f);
		fan.LINETo = new Vector3 (1, 1);
		// The tests expect the open share fan to disable these four colliders and dim the buttons'
		// sprites to alpha 0.2.
		fan.home = home.GetComponent<BoxCollider> ();
		fan.menu = gm.menuButton.GetComponent<BoxCollider> ();
		fan.replay = gm.replayButton.GetComponent<BoxCollider> ();
		fan.next = gm.nextButton.GetComponent<BoxCollider> ();

		gm.failScene = Obj ("FailScene", null, false);
		gm.failePanel = Obj ("FailPanel", gm.failScene, false);
		gm.txtFailKilled = Obj ("Killed", gm.failePanel).AddComponent<Text> ();
		Btn ("Home", gm.failePanel, gm.onHomeButtonClicked);
		Btn ("Menu", gm.failePanel, gm.OnLevelMenuButtonClicked);
		Btn ("Replay", gm.failePanel, gm.OnLevelRestartButtonClicked);
		// Wakes every behaviour under an active root (Awake, OnEnable) and runs Start and Update;
		// the inactive roots stay asleep until they are shown.
		Loop.Frame ();
	}

	/// <summary>
	/// The object is parented before SetActive, so activeInHierarchy already counts the parent; an
	/// inactive object hides its whole subtree from GameObject.Find and the player loop.
	/// </summary>
	static GameObject Obj (string name, GameObject parent, bool active = true) {
		GameObject g = new GameObject (name);
		if (parent) g.transform.parent = parent.transform;
		g.SetActive (active);
		return g;
	}

	static GameObject Btn (string name, GameObject parent, Action handler, bool active = true) {
		GameObject g = Obj (name, parent, active);
		g.AddComponent<Click> ().handler = handler;
		return g;
	}

	static tk2dUIItem Item (string name, GameObject parent, Action handler) {
		GameObject g = Btn (name, parent, handler);
		g.AddComponent<BoxCollider> ();
		g.AddComponent<SpriteRenderer> ();
		return g.AddComponent<tk2dUIItem> ();
	}

	static Transform ShareService (string name, GameObject parent, GameManager gm) {
		GameObject g = Obj (name, parent, false);
		g.AddComponent<Image> ();
		SherePlugins plugins = g.AddComponent<SherePlugins> ();
		plugins.scoremanager = gm;
		plugins.shareTexture = new Texture2D { name = "screenshot" };
		g.AddComponent<Click> ().handler = plugins.OnClick;
		return g.transform;
	}

	// As Unity's serializer sets a private [SerializeField] field.
	static void Set (object target, string field, object value) {
		// These flags see only non-public fields declared on the target's own type; a wrong name
		// gives null, and SetValue then throws.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}

	public static string Path (GameObject g) {
		Transform parent = g.transform.parent;
		return parent == null ? g.name : Path (parent.gameObject) + "/" + g.name;
	}

	/// <summary>
	/// Unlike GameObject.Find, the whole path must match from the root and inactive objects count;
	/// the first in creation order wins, and null means none matched.
	/// </summary>
	public static GameObject Find (string path) {
		return Loop.all.FirstOrDefault (g => Path (g) == path);
	}

	// One command of the player's, then one frame.
	public static void Run (string line) {
		string[] words = line.Trim ().Split (' ');
		GameObject target = words.Length > 1 ? Find (words[1]) : null;
		switch (words[0]) {
		case "click":
			// && binds tighter than ||, so only a collider that is present but disabled blocks the
			// click; an object with no BoxCollider is clickable.
			BoxCollider collider = target ? target.GetComponent<BoxCollider> () : null;
			if (!target || !target.activeInHierarchy || collider && !collider.enabled || !target.GetComponent<Click> ()) {
				Console.WriteLine ("cannot click " + words[1]);
			} else {
				target.GetComponent<Click> ().handler ();
			}
			break;
		case "key":
			// A name that KeyCode lacks makes Enum.Parse throw; Frame clears the key after this
			// command's frame.
			Input.keys.Add (Enum.Parse<KeyCode> (words[1]));
			break;
		case "fire":
			Input.mouse = true;
			break;
		case "axis":
			// Invariant culture parses 0.5 alike in every locale; the value holds until it is set
			// again or reset.
			Input.axes[words[1]] = float.Parse (words[2], CultureInfo.InvariantCulture);
			break;
		case "hit":
			// SendMessage delivers OnCollisionEnter to the first active bomb(Clone); Bomb
			// deactivates itself, so each hit needs a new fire.
			GameObject bomb = Loop.all.FirstOrDefault (g => g.name == "bomb(Clone)" && g.activeInHierarchy);
			if (!bomb || !target || !target.activeInHierarchy) {
				Console.WriteLine ("no bomb in flight, or nothing to hit at " + words[1]);
			} else {
				Console.WriteLine ("bomb hits " + words[1]);
				bomb.SendMessage ("OnCollisionEnter", new Collision { gameObject = target });
			}
			break;
		case "wait":
			// Time advances in steps of 0.05 s, so wait 0.4 runs eight frames, and the 0.001
			// margin keeps float rounding from adding a ninth; return skips the usual extra frame.
			for (float t = float.Parse (words[1], CultureInfo.InvariantCulture); t > 0.001f; t -= Time.deltaTime) Loop.Frame ();
			return;
		case "show":
			foreach (GameObject g in Loop.all.Where (g => g.activeInHierarchy)) {
				Text text = g.GetComponent<Text> ();
				Image image = g.GetComponent<Image> ();
				BoxCollider box = g.GetComponent<BoxCollider> ();
				Console.WriteLine (Path (g) + (text ? " \"" + text.text + "\"" : "") + (image && !image.enabled ? " (image off)" : "")
					+ (box && !box.enabled ? " (collider off)" : ""));
			}
			break;
		default:
			Console.WriteLine ("commands: click PATH, key Escape, fire, axis NAME VALUE, hit PATH, wait SECONDS, show");
			break;
		}
		// Every command but wait ends with one frame, so any input it set is seen by that frame's
		// Update and then cleared.
		Loop.Frame ();
	}
}
