using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

/// <summary>Plays the host of the AR scenes: builds a scene's objects when it loads, with the bundle the test puts on the device.</summary>
public abstract class ARTestHost : TestHost {

	private static readonly string[] CHANNELS = { "Ambient", "PapaNoel", "Sleigh", "Star", "Book", "Music", "Portal", "Speaker", "GUI" };

	/// <summary>The AR view's buttons, the tracking border, the image target and the accelerometer, in every AR scene.</summary>
	public const string AR_VIEW = @"
Canvas/GUIARView RectTransform GUIARView
Canvas/GUIARView/ExitButton RectTransform Image Button
Canvas/GUIARView/AutofocusButton RectTransform Image Button
Canvas/GUIARView/ViewPathButton RectTransform Image Button CanvasGroup
Canvas/GUIARView/ShareButton RectTransform Image Button CanvasGroup
Canvas/GUIARView/GUIAccessOtherPoints RectTransform
Canvas/GUIARView/GUIAccessOtherPoints/0 RectTransform Image Button
Canvas/GUIARView/GUIAccessOtherPoints/1 RectTransform Image Button
Canvas/GUIARView/GUIAccessOtherPoints/2 RectTransform Image Button
Canvas/GUIARView/GUIAccessOtherPoints/3 RectTransform Image Button
Canvas/GUIARView/GUIAccessOtherPoints/4 RectTransform Image Button
Canvas/ARTrackingBorder RectTransform Canvas Image ARTrackingBorder
ImageTarget ImageTargetAbstractBehaviour ARTracker
Accelerometer Accelerometer";

	// The objects the AR scenes' scripts look up; the controllers of the scene are added by name.
	private const string AR_SCENE = @"
Canvas RectTransform Canvas
Canvas/GUIBlackPanel RectTransform CanvasGroup Image GUIBlackPanel
" + Host.LOADER + @"
AudioManager AudioManager
{0}
" + AR_VIEW + @"
{1}
ControllerARPresentation ControllerARPresentation";

	// The route overlay of the Santa Claus and Wise Men scenes.
	private const string PATH_POINTS = @"
Canvas/GUIPathPoints RectTransform CanvasGroup GUIPathPoints
Canvas/GUIPathPoints/SantaClaus RectTransform CanvasGroup
Canvas/GUIPathPoints/SantaClaus/Points RectTransform
Canvas/GUIPathPoints/SantaClaus/Points/0 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Points/1 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Points/2 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Points/3 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Points/4 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Paths RectTransform
Canvas/GUIPathPoints/SantaClaus/Paths/0-1 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Paths/1-2 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Paths/2-3 RectTransform Image
Canvas/GUIPathPoints/SantaClaus/Paths/3-4 RectTransform Image
Canvas/GUIPathPoints/WiseMen RectTransform CanvasGroup
Canvas/GUIPathPoints/WiseMen/Points RectTransform
Canvas/GUIPathPoints/WiseMen/Points/0 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Points/1 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Points/2 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Points/3 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Points/4 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Points/5 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Paths RectTransform
Canvas/GUIPathPoints/WiseMen/Paths/0-1 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Paths/1-2 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Paths/2-3 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Paths/3-4 RectTransform Image
Canvas/GUIPathPoints/WiseMen/Paths/4-5 RectTransform Image";

	protected ARTestHost() {
		SceneManager.sceneLoaded += BuildARScene;
	}

	private static void BuildARScene(Scene scene, LoadSceneMode mode) {
		string controllers;
		switch (scene.name) {
			case "SantaClausAR": controllers = Controllers("ControllerSantaClaus_", 5); break;
			case "WiseMenAR": controllers = "ControllerCamels ControllerCamels\n" + Controllers("ControllerWiseMen_", 6); break;
			case "ChristmasGreetingAR": controllers = "ControllerChristmasGreetingAR ControllerChristmasGreetingAR"; break;
			default: return;
		}
		// The main camera goes first, tagged, as the scripts find it through Camera.main from Awake on.
		GameObject camera = new GameObject("MainCamera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<FrostEffect>();
		Prefab.Create(string.Format(AR_SCENE, controllers, scene.name == "ChristmasGreetingAR" ? "" : PATH_POINTS));
		Object.FindObjectOfType<AudioManager>().audioSourcesList = CHANNELS;
		Find<RectTransform>("Canvas").sizeDelta = new Vector2(1080, 1920);
	}

	private static string Controllers(string prefix, int count) {
		string lines = "";
		for (int i = 0; i < count; i++) lines += prefix + i + " " + prefix + i + "\n";
		return lines;
	}

	/// <summary>Puts the bundle on the device and opens its scene, as the Start screen does.</summary>
	protected void OpenARScene(string key, params (string path, object content)[] assets) {
		WriteBundle(Path.Combine(dataPath, "AssetBundles", key), assets);
		int id = int.Parse(key.Split('_')[0]);
		Utils.ASSETBUNDLE_DOWNLOAD = key;
		Utils.NAME_SCENE_COMPS = id + "_Scene";
		Loader.existsAB = true;
		Utils.LoadNextScene(Utils.GetSceneById(id));
		EngineHost.Step();
	}

	/// <summary>The camera finds or loses the image target.</summary>
	protected static void Track(bool found) {
		Find<ImageTargetAbstractBehaviour>("ImageTarget").SetStatus(found ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
	}

	protected static AudioSource Channel(string name) => Find<AudioSource>("MainCamera/" + name);

	/// <summary>Records an integer of an Animator as it changes, frame by frame.</summary>
	public class ParameterRecorder : MonoBehaviour {
		public Animator animator;
		public string parameter;
		public List<int> values = new List<int>();
		private void Update() {
			int value = animator.GetInteger(parameter);
			if (value != (values.Count == 0 ? 0 : values[^1])) values.Add(value);
		}
	}

	protected static List<int> Record(string animator, string parameter) {
		ParameterRecorder r = new GameObject("Recorder").AddComponent<ParameterRecorder>();
		r.animator = Find<Animator>(animator);
		r.parameter = parameter;
		return r.values;
	}
}
