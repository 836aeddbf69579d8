using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>Opens the AR scenes with the bundle the test puts on the device.</summary>
public abstract class ARTestHost : TestHost {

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

	protected static AudioSource Channel(string name) => Find<AudioSource>("MainCamera/" + name);

	/// <summary>The back key, held for one frame.</summary>
	protected static void Escape() {
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
	}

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
