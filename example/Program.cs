// The host's part: the engine building each scene's objects when it loads, the camera finding the
// image target and the user's hands. It creates the Init scene, presses StartButton, presses the
// scene button its argument names (or types a bundle key into the debug field), runs until the next
// scene loads, then plays the steps given after it. It prints the engine's log, each scene change,
// each Text that changes and each clip that starts.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Host {

	// Scenes are not written: their objects, by the names the scripts look up, in the prefab format.
	public const string INIT_SCENE = @"
Canvas RectTransform Canvas
Canvas/GUIInit GUIInit
Canvas/StartButton RectTransform Image Button";

	/// <summary>The download overlay: name, message, percentage, bar and spinning circles.</summary>
	public const string LOADER = @"
Canvas/GUILoaderComponents RectTransform CanvasGroup GUILoaderComponents
Canvas/GUILoaderComponents/NameElement RectTransform Text
Canvas/GUILoaderComponents/InfoProcess RectTransform Text
Canvas/GUILoaderComponents/LoadingProcess RectTransform Text
Canvas/GUILoaderComponents/LoadingProcessBar RectTransform Image
Canvas/GUILoaderComponents/CenterCircles RectTransform Image";

	public const string START_SCENE = @"
Canvas RectTransform Canvas
Canvas/GUIBlackPanel RectTransform CanvasGroup Image GUIBlackPanel
Canvas/GUIStart RectTransform GUIStart
Canvas/GUIStart/LogoA RectTransform CanvasGroup Image
Canvas/GUIStart/ButtonsPanel RectTransform CanvasGroup
Canvas/GUIStart/ButtonsPanel/CenterButtons RectTransform Image
Canvas/GUIStart/ButtonsPanel/CenterButtons/0 RectTransform Image Button
Canvas/GUIStart/ButtonsPanel/CenterButtons/1 RectTransform Image Button
Canvas/GUIStart/ButtonsPanel/CenterButtons/2 RectTransform Image Button
Canvas/GUIStart/ButtonsPanel/CenterButtons/3 RectTransform Image Button
Canvas/GUIStart/ButtonsPanel/CenterButtons/4 RectTransform Image Button
Canvas/GUIStart/ButtonsPanel/InputField RectTransform InputField
Canvas/GUIStart/ButtonsPanel/StartButtonDebug RectTransform Image Button
" + LOADER + @"
ControllerStart ControllerStart";

	/// <summary>The AR view's buttons, the tracking border, the image target and the accelerometer, in every AR scene.</summary>
	private static readonly string AR_VIEW = @"
Canvas/GUIARView RectTransform GUIARView
Canvas/GUIARView/ExitButton RectTransform Image Button
Canvas/GUIARView/AutofocusButton RectTransform Image Button
Canvas/GUIARView/ViewPathButton RectTransform Image Button CanvasGroup
Canvas/GUIARView/ShareButton RectTransform Image Button CanvasGroup
Canvas/GUIARView/GUIAccessOtherPoints RectTransform
" + AccessButtons("Canvas/GUIARView") + @"
Canvas/ARTrackingBorder RectTransform Canvas Image ARTrackingBorder
ImageTarget ImageTargetAbstractBehaviour ARTracker
Accelerometer Accelerometer
";

	// The Santa Claus, Wise Men and greeting scenes: {0} the scene's controllers, {1} the route overlay.
	private static readonly string AR_SCENE = @"
Canvas RectTransform Canvas
Canvas/GUIBlackPanel RectTransform CanvasGroup Image GUIBlackPanel
" + LOADER + @"
AudioManager AudioManager
{0}" + AR_VIEW + @"{1}
ControllerARPresentation ControllerARPresentation";

	private static readonly string ROUTE_OVERLAY = "Canvas/GUIPathPoints RectTransform CanvasGroup GUIPathPoints\n" + Routes("Canvas/GUIPathPoints");

	private static readonly string[] CHANNELS = { "Ambient", "PapaNoel", "Sleigh", "Star", "Book", "Music", "Portal", "Speaker", "GUI" };

	private const int TOYS = 7;

	// One button a toy: its loading bar, and a second child that carries its model's place, turn and size.
	private static readonly string CATALOGUE = @"
Sun Light
AudioManager AudioManager
Canvas RectTransform Canvas
Canvas/GUIBlackPanel RectTransform CanvasGroup Image GUIBlackPanel
Canvas/GUIARSurface RectTransform CanvasGroup GUIARSurface
" + Numbered(@"Canvas/GUIARSurface/{0} RectTransform Image Button GUICatalogueItem
Canvas/GUIARSurface/{0}/LoadingBar RectTransform Image
Canvas/GUIARSurface/{0}/Attrs RectTransform", TOYS) + AR_VIEW + @"
ControllerCatalogueAR ControllerCatalogueAR";

	private static readonly string INSTRUCTIONS = @"
Canvas RectTransform Canvas
Canvas/GUIBlackPanel RectTransform CanvasGroup Image GUIBlackPanel
" + LOADER + @"
Canvas/GUIInstructions RectTransform GUIInstructions ControllerInstructions SwipeGestureTouch
Canvas/GUIInstructions/InfoInstructions RectTransform CanvasGroup
Canvas/GUIInstructions/InfoInstructions/InfoImage RectTransform Image
Canvas/GUIInstructions/InfoInstructions/InfoText RectTransform Text
Canvas/GUIInstructions/InfoInstructions/InfoTitle RectTransform Text
Canvas/GUIInstructions/SlidesListButtons RectTransform
Canvas/GUIInstructions/ExitButton RectTransform Image Button
Canvas/GUIInstructions/GUIAccessOtherPoints RectTransform
" + AccessButtons("Canvas/GUIInstructions");

	private static readonly string ROUTE_MAP = @"
Canvas RectTransform Canvas
Canvas/GUIEntirePathPoints RectTransform GUIEntirePathPoints
Canvas/GUIEntirePathPoints/UpperIcon RectTransform Image
Canvas/GUIEntirePathPoints/ExitButton RectTransform Image Button
Canvas/GUIEntirePathPoints/Explanation1 RectTransform Text
Canvas/GUIEntirePathPoints/Explanation2 RectTransform Text
" + Routes("Canvas/GUIEntirePathPoints") + @"
ControllerEntirePathPoints ControllerEntirePathPoints";

	/// <summary>A line a number from 0 to count - 1: {0} is the number, {1} the next one.</summary>
	private static string Numbered(string format, int count) {
		string lines = "";
		for (int i = 0; i < count; i++) lines += string.Format(format, i, i + 1) + "\n";
		return lines;
	}

	// The buttons to the other scenes, named by scene id.
	private static string AccessButtons(string parent) => Numbered(parent + "/GUIAccessOtherPoints/{0} RectTransform Image Button", 5);

	// The Santa Claus route (5 stops) and the Wise Men's (6): their points and the paths between them.
	private static string Routes(string parent) {
		string lines = "";
		foreach ((string route, int points) in new[] { (Utils.SANTACLAUS_NAME, 5), (Utils.WISEMEN_NAME, 6) }) {
			string root = parent + "/" + route;
			lines += root + " RectTransform CanvasGroup\n" + root + "/Points RectTransform\n" + Numbered(root + "/Points/{0} RectTransform Image", points)
				+ root + "/Paths RectTransform\n" + Numbered(root + "/Paths/{0}-{1} RectTransform Image", points - 1);
		}
		return lines;
	}

	private static string Controllers(string prefix, int count) => Numbered(prefix + "{0} " + prefix + "{0}", count);

	/// <summary>Builds the objects of each scene when it loads.</summary>
	public static void BuildScene(Scene scene, LoadSceneMode mode) {
		switch (scene.name) {
			case "Init":
				Prefab.Create(INIT_SCENE);
				break;
			case "Start":
				Prefab.Create(START_SCENE);
				// The buttons' places on the menu, and the debug button's wiring, as the scene sets them.
				for (int i = 0; i <= 4; i++) {
					GameObject.Find("CenterButtons/" + i).transform.localPosition = new Vector3(0, 300 - 150 * i, 0);
				}
				GameObject.Find("StartButtonDebug").GetComponent<Button>().onClick.AddListener(() => ControllerStart.GetInstance().LoadDebugScene());
				break;
			case "Instructions":
				Prefab.Create(INSTRUCTIONS);
				break;
			case "SelectionPointPath":
				// The route's paths are drawn empty in the scene.
				foreach (Image path in Prefab.Create(ROUTE_MAP).GetComponentsInChildren<Image>())
					if (path.name.Contains("-")) path.fillAmount = 0f;
				break;
			case "CatalogueAR":
				BuildARScene(CATALOGUE, new[] { AudioManager.AS_GUI });
				// The toys stand in a row 5 units before the camera, turned to face it, at twice their size.
				for (int i = 0; i < TOYS; i++) {
					Transform attrs = GameObject.Find(i + "/Attrs").transform;
					attrs.localPosition = new Vector3(3 * i, 0, 5);
					attrs.localRotation = Quaternion.Euler(0, 180, 0);
					attrs.localScale = Vector3.one * 2;
				}
				break;
			case "SantaClausAR":
				BuildARScene(string.Format(AR_SCENE, Controllers("ControllerSantaClaus_", 5), ROUTE_OVERLAY), CHANNELS);
				break;
			case "WiseMenAR":
				BuildARScene(string.Format(AR_SCENE, "ControllerCamels ControllerCamels\n" + Controllers("ControllerWiseMen_", 6), ROUTE_OVERLAY), CHANNELS);
				break;
			case "ChristmasGreetingAR":
				BuildARScene(string.Format(AR_SCENE, "ControllerChristmasGreetingAR ControllerChristmasGreetingAR", ""), CHANNELS);
				break;
		}
	}

	// The main camera goes first, tagged, as the scripts find it through Camera.main from Awake on.
	private static void BuildARScene(string layout, string[] channels) {
		GameObject camera = new GameObject("MainCamera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<FrostEffect>();
		Prefab.Create(layout);
		UnityEngine.Object.FindObjectOfType<AudioManager>().audioSourcesList = channels;
		GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
	}

	/// <summary>A click on the button: one that is not interactable takes none; a handler's exception is logged as the event system does.</summary>
	public static void Press(string name) {
		Button b = GameObject.Find(name)?.GetComponent<Button>();
		if (b == null) {
			Console.Error.WriteLine("No button " + name);
		} else if (b.interactable) {
			try {
				b.onClick.Invoke();
			} catch (Exception e) {
				Debug.LogError("Exception: " + e);
			}
		}
	}

	/// <summary>The camera finds or loses the image target.</summary>
	public static void Track(bool found) {
		UnityEngine.Object.FindObjectOfType<ImageTargetAbstractBehaviour>()?.SetStatus(found ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
	}

	/// <summary>A finger that touches the middle of the screen and, a frame later, leaves it 300 points away that way.</summary>
	public static void Swipe(string direction) {
		Vector2 from = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector2 by = direction switch { "left" => new Vector2(-300, 0), "right" => new Vector2(300, 0), "up" => new Vector2(0, 300), _ => new Vector2(0, -300) };
		Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
		EngineHost.Step();
		Input.SetTouches(new Touch { position = from + by, phase = TouchPhase.Ended });
	}

	/// <summary>Points the bundle server address and the device folder where the user wants them.</summary>
	public static void Configure(string server, string dataPath) {
		PlayerPrefs.SetString("BASE_URL", server);
		PlayerPrefs.SetString("SAMPLE_WEB", server);
		if (dataPath != null) {
			Application.persistentDataPath = dataPath;
		}
	}

	/// <summary>Opens Init, presses StartButton and runs until the Start menu's buttons are in place.</summary>
	public static void OpenStartMenu() {
		SceneManager.LoadScene("Init");
		EngineHost.Step();
		Press("StartButton");
		EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Start", 5);
		EngineHost.Run(2);
	}

	// What the screen and the speaker last showed.
	private static Dictionary<Text, string> texts = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
	private static Dictionary<AudioSource, AudioClip> clips = new Dictionary<AudioSource, AudioClip>(ReferenceEqualityComparer.Instance);

	/// <summary>Prints each Text whose content changed and each channel that started a clip since the last look.</summary>
	private static void Watch() {
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) {
			texts.TryGetValue(t, out string last);
			if (t.text != (last ?? "")) Console.WriteLine("== Text " + t.name + ": " + t.text);
			texts[t] = t.text;
		}
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
			AudioClip now = a.isPlaying ? a.clip : null;
			clips.TryGetValue(a, out AudioClip last);
			if (now != null && !ReferenceEquals(now, last)) Console.WriteLine("== Audio " + a.name + ": " + now.name);
			clips[a] = now;
		}
	}

	/// <summary>Looks at the screen and the speaker once a frame, from the first scene on.</summary>
	private class Watcher : MonoBehaviour {
		private void Update() {
			Watch();
		}
	}

	/// <summary>Prints the object, and those under it by their path from it, as a user sees them.</summary>
	private static void Show(Transform t, string path) {
		string line = "== Show " + path + ": " + (t.gameObject.activeInHierarchy ? "active" : "inactive")
			+ ", position " + t.localPosition + ", rotation " + t.localRotation + ", scale " + t.localScale;
		if (t.GetComponent<Text>() is Text text) line += ", text \"" + text.text + "\"";
		if (t.GetComponent<Image>() is Image image) {
			line += ", image " + ((image.overrideSprite ?? image.sprite)?.name ?? "none") + " fill " + Number(image.fillAmount) + " alpha " + Number(image.color.a);
		}
		if (t.GetComponent<CanvasGroup>() is CanvasGroup group) line += ", group alpha " + Number(group.alpha);
		if (t.GetComponent<Renderer>() is Renderer renderer) line += renderer.enabled ? ", drawn" : ", hidden";
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
	}

	private static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

	private static float Number(string value) => float.Parse(value, CultureInfo.InvariantCulture);

	/// <summary>Plays the steps in order, each input followed by one frame; tells 2 for a step it does not know.</summary>
	private static int Play(List<string> steps) {
		for (int i = 0; i < steps.Count; i++) {
			switch (steps[i]) {
				case "track": Track(true); break;
				case "lose": Track(false); break;
				case "press": Press(steps[++i]); break;
				case "escape":
					Input.SetKey(KeyCode.Escape, true);
					EngineHost.Step();
					Input.SetKey(KeyCode.Escape, false);
					break;
				case "tilt": Input.acceleration = new Vector3(Number(steps[++i]), Number(steps[++i]), Number(steps[++i])); break;
				case "tap": Input.Click(new Vector3(Number(steps[++i]), Number(steps[++i]))); break;
				case "swipe": Swipe(steps[++i]); break;
				case "wait": EngineHost.Run(Number(steps[++i])); continue;
				case "show":
					Watch();
					GameObject go = GameObject.Find(steps[++i]);
					if (go == null) Console.WriteLine("== Show " + steps[i] + ": not found");
					else Show(go.transform, steps[i]);
					continue;
				default:
					Console.Error.WriteLine("Unknown step: " + steps[i]);
					return 2;
			}
			EngineHost.Step();
		}
		return 0;
	}

	public static int Main(string[] args) {
		string server = "http://127.0.0.1:8080/", dataPath = null, key = null, sceneId = null;
		List<string> steps = new List<string>();
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
				case "--server": server = args[++i]; break;
				case "--data": dataPath = args[++i]; break;
				case "--key": key = args[++i]; break;
				default:
					if (key == null && sceneId == null) sceneId = args[i];
					else steps.Add(args[i]);
					break;
			}
		}
		if (key == null && sceneId == null) {
			Console.Error.WriteLine("usage: Example [--server URL, default http://127.0.0.1:8080/] [--data FOLDER] (SCENE_ID | --key BUNDLE_KEY) [STEP ...]");
			return 2;
		}

		Configure(server, dataPath);
		int loads = 0;
		SceneManager.sceneLoaded += BuildScene;
		SceneManager.sceneLoaded += (scene, mode) => { loads++; Console.WriteLine("== Scene: " + scene.name); };
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("Watcher").AddComponent<Watcher>());
		// The phone is held flat over the printed target.
		Input.acceleration = new Vector3(0, 0, -1);
		OpenStartMenu();

		int before = loads;
		if (key != null) {
			GameObject.Find("InputField").GetComponent<InputField>().text = key;
			Press("StartButtonDebug");
		} else {
			Press(sceneId);
		}
		EngineHost.RunUntil(() => loads > before, 60);
		int result = Play(steps);
		Watch();
		return result;
	}
}
