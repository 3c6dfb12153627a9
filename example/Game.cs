// The example host does here what the Unity engine and the two scenes do on a phone. It builds MenuScene and
// GameScene (fields set, objects wired), loads MenuScene, runs frames of 1/60 s and turns typed lines
// into a player's taps and clicks, printing after each what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
	public static bool quit;

	// Panels and images that the printout names while they are active.
	static List<GameObject> shown = new List<GameObject> ();

	static Game ()
	{
		// Invariant culture makes "wait 1.3" parse and ToString ("0.0") print with a dot, whatever
		// the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// The scene builders are registered before Main or a test calls Start, so LoadLevel can
		// build either scene.
		Engine.scenes ["MenuScene"] = BuildMenu;
		Engine.scenes ["GameScene"] = BuildGame;
		// Setting quit ends the input loop in Main and cuts a running "wait" short.
		Application.quitting += () => {
			quit = true;
			Console.WriteLine ("the game quits");
		};
	}

	public static void Main ()
	{
		Start ();
		Show ();
		string line;
		// A null line means input has ended.
		while (!quit && (line = Console.ReadLine ()) != null) {
			Run (line);
			if (!quit)
				Show ();
		}
	}

	/// <summary>
	/// As when the app is launched: no objects yet, then MenuScene.
	/// </summary>
	public static void Start ()
	{
		Engine.Reset ();
		// Cleared so a test can start again after the game has quit.
		quit = false;
		Application.LoadLevel ("MenuScene");
	}

	static void BuildMenu ()
	{
		// The previous scene's panels are gone, so the list starts empty for each scene.
		shown.Clear ();
		GameObject audio = Make ("AudioManager");
		audio.AddComponent<AudioSource> ();
		AudioManager audioManager = audio.AddComponent<AudioManager> ();
		// Each name must match a non-public AudioManager field exactly, or GetField returns null
		// and SetValue throws.
		foreach (string clip in new[] { "menuMusic", "gameMusic", "pressPlay", "pressButton", "hitRightShape", "hitWrongShape", "clearBlocks", "gameOver" })
			audioManager.GetType ().GetField (clip, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (audioManager, new AudioClip (clip));

		// Hidden until a sign-in fails.
		GameObject panelConnectionError = Panel ("PanelConnectionError", null, false);
		Press ("Play", () => Application.LoadLevel ("GameScene"));
		Press ("Leaderboard", () => _GoogleServicesManager.Instance.PostShowLeaderboard (panelConnectionError, _GoogleServicesManager.Instance.leaderboardID));
		Press ("Achievements", () => _GoogleServicesManager.Instance.ShowAchievement (panelConnectionError));

		Button sound = Press ("Sound", null);
		ToggleAudio toggle = sound.gameObject.AddComponent<ToggleAudio> ();
		sound.onClick.AddListener (toggle.Toggle);
		// Both images start active; ToggleAudio decides which stays visible.
		toggle.imageOn = Panel ("SoundOn", sound.gameObject, true);
		toggle.imageOff = Panel ("SoundOff", sound.gameObject, true);

		GameObject panelQuit = Panel ("PanelQuitGame", null, false);
		PanelQuitGame quitGame = panelQuit.AddComponent<PanelQuitGame> ();
		Press ("Exit", () => panelQuit.SetActive (true));
		// Yes and No sit under the quit panel, so they are hidden while it is.
		Press ("Yes", () => quitGame.QuitGame (true), panelQuit);
		Press ("No", () => quitGame.QuitGame (false), panelQuit);
	}

	static void BuildGame ()
	{
		shown.Clear ();
		GameObject camera = Make ("Main Camera");
		camera.AddComponent<Camera> ();
		FillScreenWidth fill = camera.AddComponent<FillScreenWidth> ();
		fill.screenWidth = 720;
		fill.screenHeight = 1280;
		fill.screenPosition = FillScreenWidth.ScreenPosition.Top;

		// The prefab is active itself but sits under an inactive holder, so it never plays.
		GameObject prefabs = Make ("Prefabs");
		prefabs.SetActive (false);
		GameObject prefab = Make ("Block", prefabs);
		prefab.AddComponent<SpriteRenderer> ();
		// Five sprites, one per shape button, so shape indexes run 0-4.
		prefab.AddComponent<Block> ().shapes = Enumerable.Range (0, 5).Select (i => new Sprite ("shape" + i)).ToArray ();

		GameObject managers = Make ("BlockManager");
		BlockManager manager = managers.AddComponent<BlockManager> ();
		manager.blockPooler = managers.AddComponent<ObjectPooler> ();
		manager.blockPooler.pooledObject = prefab;

		manager.UITextRightTouches = Label ("RightTouches", "0", null);
		manager.UITextLives = Label ("Lives", "3", null);
		manager.amtTextLives = Animate (manager.UITextLives.gameObject);
		manager.amtFrontBackground = Animate (Make ("FrontBackground"));

		GameObject buttons = Make ("Buttons", null, true);
		ClickHandler handler = buttons.AddComponent<ClickHandler> ();
		manager.UIButtons = new Button[5];
		for (int i = 0; i < 5; i++) {
			// The copy gives each listener its own index; capturing i would give every button 5.
			int index = i;
			manager.UIButtons [i] = Press ("Shape" + i, () => handler.OnClick (index), buttons);
			// Each button's countdown text is printed only as the "(locked N)" note.
			Label ("Countdown", "", manager.UIButtons [i].gameObject);
		}

		// The game-over chain: each clip's end plays the next links; the last link shows the ad and buttons.
		GameObject panel = Make ("PanelGameOver", null, true);
		manager.amtPanelGameOver = Animate (panel, "PlayNexts");
		manager.amtImageRightTouches = Animate (Make ("ImageRightTouches", panel, true), "AlignTextRightTouches", "PlayNexts");
		manager.amtImageWrongTouches = Animate (Make ("ImageWrongTouches", panel, true));
		manager.UITextWrongTouches = Label ("WrongTouches", "0", panel);
		manager.amtTextWrongTouches = Animate (manager.UITextWrongTouches.gameObject);
		manager.amtTextScore = Animate (Label ("TextScore", "Score", panel).gameObject);
		manager.UITextScoreValue = Label ("ScoreValue", "0", panel);
		manager.amtTextScoreValue = Animate (manager.UITextScoreValue.gameObject, "PlayNexts");
		manager.amtTextBestScore = Animate (Label ("TextBestScore", "Best score", panel).gameObject);
		manager.UITextBestScoreValue = Label ("BestScoreValue", "0", panel);
		manager.amtTextBestScoreValue = Animate (manager.UITextBestScoreValue.gameObject, "PlayNexts");
		Chain (panel, manager.amtImageRightTouches, manager.amtImageWrongTouches, manager.amtTextWrongTouches);
		Chain (manager.amtImageRightTouches.gameObject, manager.amtTextScore, manager.amtTextScoreValue);
		Chain (manager.amtTextScoreValue.gameObject, manager.amtTextBestScore, manager.amtTextBestScoreValue);
		Chain (manager.amtTextBestScoreValue.gameObject);

		// Starts hidden; Show prints the game-over texts only once these buttons are active.
		manager.gameoverButtons = Panel ("GameOverButtons", panel, false);
		Press ("Replay", manager.ReplayGame, manager.gameoverButtons);
		Press ("Menu", handler.ClickMenuButton, manager.gameoverButtons);
		Press ("Quit", handler.QuitGame, manager.gameoverButtons);
	}

	static GameObject Make (string name, GameObject parent = null, bool ui = false)
	{
		// UI objects get a RectTransform, which Text.rectTransform relies on.
		GameObject go = ui ? new GameObject (name, typeof (RectTransform)) : new GameObject (name);
		go.transform.parent = parent ? parent.transform : null;
		return go;
	}

	static GameObject Panel (string name, GameObject parent, bool active)
	{
		GameObject go = Make (name, parent, true);
		go.SetActive (active);
		// Only objects made by Panel are listed under "shown".
		shown.Add (go);
		return go;
	}

	static Text Label (string name, string text, GameObject parent)
	{
		Text label = Make (name, parent, true).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	static Button Press (string name, Action click, GameObject parent = null)
	{
		Button button = Make (name, parent, true).AddComponent<Button> ();
		button.onClick.AddListener (click);
		return button;
	}

	static Animation Animate (GameObject go, params string[] events)
	{
		Animation animation = go.AddComponent<Animation> ();
		animation.events = events;
		return animation;
	}

	static void Chain (GameObject go, params Animation[] next)
	{
		go.AddComponent<PlayNextAnimations> ().nextAnimations = next;
	}

	/// <summary>
	/// One typed command: wait S, tap N, hold N, release N or click NAME.
	/// </summary>
	public static void Run (string line)
	{
		// Repeated spaces add no words, and an empty line gives none, which falls through to the
		// help text.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Null in MenuScene, so taps there get the help text.
		ClickHandler handler = (ClickHandler)Object.FindObjectOfType (typeof (ClickHandler));
		if (words.Length == 2 && words [0] == "wait" && double.TryParse (words [1], out double seconds)) {
			// Seconds are rounded to whole frames: "wait 1.3" runs 78 frames and "wait 0.017" runs
			// one.
			for (long i = (long)Math.Round (seconds * 60); i > 0 && !quit; i--)
				Engine.Step (1 / 60f);
		} else if (words.Length == 2 && words [0] == "click") {
			Button button = Object.FindObjectsOfType<Button> ().FirstOrDefault (b => b.name == words [1]);
			// A locked button is reported as missing rather than clicked.
			if (button && button.interactable)
				button.onClick.Invoke ();
			else
				Console.WriteLine ("no button " + words [1] + " to click");
		} else if (words.Length == 2 && handler && int.TryParse (words [1], out int n) && n >= 0 && n < 5 && (words [0] == "tap" || words [0] == "hold" || words [0] == "release")) {
			// Unity's order for a tap: pointer down, pointer up, then the click if the button takes it.
			if (words [0] != "release")
				handler.OnDown (n);
			if (words [0] != "hold")
				handler.OnUp (n);
			// A locked shape button still gets pointer down and up but no click.
			if (words [0] == "tap" && BlockManager.Instance.UIButtons [n].interactable)
				BlockManager.Instance.UIButtons [n].onClick.Invoke ();
		} else {
			Console.WriteLine ("commands: wait SECONDS, tap N, hold N, release N (shape buttons 0-4), click NAME");
		}
	}

	/// <summary>
	/// What the player sees: the scene, texts, buttons, panels and images, animations, falling blocks.
	/// </summary>
	public static void Show ()
	{
		// A frame is drawn only after the new objects' Start, so a frame of no time runs first.
		Engine.Step (0);
		Console.WriteLine ("[" + Application.loadedLevelName + "]");
		BlockManager manager = BlockManager.Instance;
		// Null in MenuScene.
		bool over = manager && manager.gameoverButtons.activeSelf;
		// Keeps texts without a parent, drops the countdown labels under buttons, and hides the
		// game-over texts until its buttons show.
		Print ("texts", Object.FindObjectsOfType<Text> ()
			.Where (t => !t.transform.parent || !t.transform.parent.GetComponent<Button> () && (over || t.transform.parent.name != "PanelGameOver"))
			.Select (t => t.name + "=" + t.text + (t.color.Equals (Color.red) ? " (red)" : "")));
		// TrimEnd drops the space left by an empty countdown, giving "(locked)"; with "3" it gives
		// "(locked 3)".
		Print ("buttons", Object.FindObjectsOfType<Button> ().Select (b => b.name + (b.interactable ? "" : (" (locked " + b.GetComponentInChildren<Text> ().text).TrimEnd () + ")")));
		Print ("shown", shown.Where (g => g.activeInHierarchy).Select (g => g.name));
		Print ("animating", Object.FindObjectsOfType<Animation> ().Where (a => a.isPlaying)
			.Select (a => a.name + (a.Cast<AnimationState> ().First ().speed < 0 ? " backwards" : "")));
		// Lowest block first, positions to one decimal.
		Print ("blocks", Object.FindObjectsOfType<Block> ().OrderBy (b => b.transform.position.y).Select (b => "shape " + b.ShapeIndex + " at " + b.transform.position.y.ToString ("0.0")
			+ (b == manager.targetBlock ? " (target)" : b.isClearable ? "" : " (faded)")));
	}

	static void Print (string what, IEnumerable<string> items)
	{
		// An empty category prints no line at all.
		if (items.Any ())
			Console.WriteLine (what + ": " + string.Join (", ", items));
	}
}
