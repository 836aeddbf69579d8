// The host's part: it creates the Init scene's objects, presses StartButton, builds the Start scene
// when it loads, presses the scene button its argument names (or types a bundle key into the debug
// field) and runs until the next scene loads, printing the engine's log and each scene change.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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

	/// <summary>Builds the objects of the scenes this host knows when they load.</summary>
	public static void BuildScene(Scene scene, LoadSceneMode mode) {
		if (scene.name == "Init") {
			Prefab.Create(INIT_SCENE);
		} else if (scene.name == "Start") {
			Prefab.Create(START_SCENE);
			// The buttons' places on the menu, and the debug button's wiring, as the scene sets them.
			for (int i = 0; i <= 4; i++) {
				GameObject.Find("CenterButtons/" + i).transform.localPosition = new Vector3(0, 300 - 150 * i, 0);
			}
			GameObject.Find("StartButtonDebug").GetComponent<Button>().onClick.AddListener(() => ControllerStart.GetInstance().LoadDebugScene());
		}
	}

	/// <summary>A click on the button: one that is not interactable takes none.</summary>
	public static void Press(string name) {
		Button b = GameObject.Find(name).GetComponent<Button>();
		if (b.interactable) {
			b.onClick.Invoke();
		}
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

	public static int Main(string[] args) {
		string server = "http://127.0.0.1:8080/", dataPath = null, key = null, sceneId = null;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
				case "--server": server = args[++i]; break;
				case "--data": dataPath = args[++i]; break;
				case "--key": key = args[++i]; break;
				default: sceneId = args[i]; break;
			}
		}
		if (key == null && sceneId == null) {
			Console.Error.WriteLine("usage: Example [--server URL, default http://127.0.0.1:8080/] [--data FOLDER] (SCENE_ID | --key BUNDLE_KEY)");
			return 2;
		}

		Configure(server, dataPath);
		int loads = 0;
		SceneManager.sceneLoaded += BuildScene;
		SceneManager.sceneLoaded += (scene, mode) => { loads++; Console.WriteLine("== Scene: " + scene.name); };
		OpenStartMenu();

		int before = loads;
		if (key != null) {
			GameObject.Find("InputField").GetComponent<InputField>().text = key;
			Press("StartButtonDebug");
		} else {
			Press(sceneId);
		}

		Text info = GameObject.Find("InfoProcess").GetComponent<Text>();
		string shown = info.text;
		EngineHost.RunUntil(() => {
			if (info != null && info.text != shown) {
				shown = info.text;
				Console.WriteLine("== Screen: " + shown);
			}
			return loads > before;
		}, 60);
		return 0;
	}
}
