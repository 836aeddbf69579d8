/*
 * Exercises the catalogue AR scene. A drone bundle is already on the device under
 * AssetBundles/0_0, and a truck bundle is served from the local server's Android/0_1. The
 * constructor writes both bundles, starts the server and loads CatalogueAR, so every test begins
 * in a live scene with no toy loaded. Button GUIARSurface/i stands for toy i. The tests press it,
 * advance the engine by frames or seconds, then check placement, icons, the loading bar, sounds
 * and the current scene by object path.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>Catalogue AR: toy buttons load, hide and show their models; a tap plays a toy's animation.</summary>
public class CatalogueTests : TestHost {

	public CatalogueTests() {
		// The drone is on the device; the truck is on the server.
		WriteBundle(Path.Combine(dataPath, "AssetBundles", "0_0"),
			("Assets/Bundles/Dron.prefab", "Dron MeshRenderer BoxCollider AnimatedToyBehaviour\nDron/Body Animator"));
		WriteBundle(Path.Combine(serverFolder, "Android", "0_1"), ("Assets/Bundles/Truck.prefab", "Truck MeshRenderer BoxCollider"));
		StartServer();
		Utils.LoadNextScene("CatalogueAR");
		EngineHost.Step();
	}

	/// <summary>The highest fill a loading bar showed, read each frame after the scene's scripts.</summary>
	public class BarWatcher : MonoBehaviour {
		/// <summary>
		/// Watched bar, set by the test after the watcher is created.
		/// </summary>
		public Image bar;
		public float highest;
		/// <summary>
		/// The maximum is kept because the bar is back at 0 once the download ends, so only the
		/// peak shows that it reached 1.
		/// </summary>
		private void Update() { highest = System.Math.Max(highest, bar.fillAmount); }
	}

	/// <summary>
	/// The icon a button currently shows. HideIcon means the toy is shown and a press hides it;
	/// RAicon means the reverse.
	/// </summary>
	private static Sprite Icon(string button) => Find<Image>(button).overrideSprite;

	[Fact]
	public void FirstPressLoadsTheToyFromTheDeviceOrTheServerAndPlacesIt() {
		Host.Press("GUIARSurface/0");
		EngineHost.Step();
		Transform dron = GameObject.Find("Dron").transform;
		Assert.Equal(new Vector3(0, 0, 5), dron.position);
		Assert.Equal(Quaternion.Euler(0, 180, 0), dron.localRotation);
		Assert.Equal(Vector3.one * 2, dron.localScale);
		// The drone came from the device, so one frame is enough to place it. It is 5 ahead,
		// turned 180° about y and scaled 2.
		Assert.Equal("HideIcon", Icon("GUIARSurface/0").name);

		Image bar = Find<Image>("1/LoadingBar");
		// Starting the bar at 0 makes a highest value of 1 mean the download filled it.
		bar.fillAmount = 0f;
		BarWatcher watcher = new GameObject("Watcher").AddComponent<BarWatcher>();
		watcher.bar = bar;
		Host.Press("GUIARSurface/1");
		EngineHost.Run(0.2f);
		Assert.Equal(1f, watcher.highest);
		// The bundle fetched from the server is stored in the device folder, next to 0_0.
		Assert.True(File.Exists(Path.Combine(dataPath, "AssetBundles", "0_1")));
		// The truck lands 3 to the right of the drone's spot, and its bar is reset to 0.
		Assert.Equal(new Vector3(3, 0, 5), GameObject.Find("Truck").transform.position);
		Assert.Equal(0f, Find<Image>("1/LoadingBar").fillAmount);
		Assert.Equal("HideIcon", Icon("GUIARSurface/1").name);
	}

	[Fact]
	public void SecondPressHidesTheToyAndAThirdShowsItWithoutLoading() {
		Host.Press("GUIARSurface/0");
		EngineHost.Step();

		Host.Press("GUIARSurface/0");
		EngineHost.Run(0.3f);
		// Hiding shrinks the model to near zero over the 0.3 s run rather than removing it.
		Assert.True(GameObject.Find("Dron").transform.localScale.x < 1e-3f);
		Assert.Equal("RAicon", Icon("GUIARSurface/0").name);

		Host.Press("GUIARSurface/0");
		EngineHost.Run(0.3f);
		Assert.Equal(Vector3.one * 2, GameObject.Find("Dron").transform.localScale);
		Assert.Equal("HideIcon", Icon("GUIARSurface/0").name);
		// Showing it again reuses the loaded model: there is still only one AnimatedToyBehaviour.
		Assert.Single(Object.FindObjectsOfType<AnimatedToyBehaviour>());
	}

	[Fact]
	public void TargetFoundShowsTheButtonBarAndTheModelsAndLostHidesThem() {
		Host.Press("GUIARSurface/0");
		EngineHost.Step();
		TrackableBehaviour target = Find<ImageTargetAbstractBehaviour>("ImageTarget");

		target.SetStatus(TrackableBehaviour.Status.DETECTED);
		// Found status shows the button bar and the renderers after the 1.8 s fade.
		EngineHost.Run(1.8f);
		Assert.Equal(1f, Find<CanvasGroup>("GUIARSurface").alpha);
		Assert.True(Find<MeshRenderer>("Dron").enabled);

		target.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		// Lost status hides both at once; no frame is run before the checks.
		Assert.Equal(0f, Find<CanvasGroup>("GUIARSurface").alpha);
		Assert.False(Find<MeshRenderer>("Dron").enabled);
	}

	[Fact]
	public void AClickOnAToyPlaysItsAnimation() {
		Host.Press("GUIARSurface/0");
		Host.Press("GUIARSurface/1");
		EngineHost.Run(0.2f);
		Animator anim = Find<Animator>("Dron/Body");

		// The screen centre hits the drone, which sits straight ahead at (0, 0, 5).
		Input.Click(new Vector3(Screen.width / 2, Screen.height / 2));
		EngineHost.Step();
		Assert.True(anim.GetBool("Change"));
		Assert.True(Find<AudioSource>("MainCamera/GUI").isPlaying);
		EngineHost.Run(1.2f);
		// During the animation the drone rises; once it ends, it is back at depth 5 with Change
		// cleared.
		Assert.True(GameObject.Find("Dron").transform.position.y > 0);
		EngineHost.Run(5f);
		Assert.False(anim.GetBool("Change"));
		Assert.Equal(5f, GameObject.Find("Dron").transform.position.z);

		// The truck has no animation: the click only logs.
		Vector3 truck = GameObject.Find("Truck").transform.position;
		// Aims at the truck's centre. 0.6 is its x over its depth (3 / 5), and π/6 is half of a
		// 60° vertical field of view, so the offset is (height / 2) · 0.6 / tan 30° pixels right
		// of centre.
		Input.Click(new Vector3(Screen.width / 2f + Screen.height / 2f * 0.6f / (float)System.Math.Tan(System.Math.PI / 6), Screen.height / 2f));
		EngineHost.Step();
		Assert.Equal(truck, GameObject.Find("Truck").transform.position);
	}

	[Fact]
	public void TiltLaysTheToysDownAndTurnsTheSunAndExitReturnsToStart() {
		Host.Press("GUIARSurface/0");
		EngineHost.Step();
		Quaternion sun = GameObject.Find("Sun").transform.localRotation;

		Input.acceleration = new Vector3(0, 0, -0.9f);
		EngineHost.Step();
		Input.acceleration = new Vector3(0, 0, -0.1f);
		EngineHost.Step();
		// Acceleration z going from -0.9 to -0.1 lays the drone down with a further -90° about x
		// and turns the sun 90° about x. Going back to -0.9 restores both rotations.
		Assert.Equal(Quaternion.Euler(0, 180, 0) * Quaternion.Euler(-90, 0, 0), GameObject.Find("Dron").transform.localRotation);
		Assert.Equal(sun * Quaternion.Euler(90, 0, 0), GameObject.Find("Sun").transform.localRotation);
		Input.acceleration = new Vector3(0, 0, -0.9f);
		EngineHost.Step();
		Assert.Equal(Quaternion.Euler(0, 180, 0), GameObject.Find("Dron").transform.localRotation);
		Assert.Equal(sun, GameObject.Find("Sun").transform.localRotation);

		Host.Press("ExitButton");
		Assert.True(EngineHost.RunUntil(() => Scene == "Start", 1f));
	}

	[Fact]
	public void AToyTheServerLacksSendsBackToStartOnce() {
		File.Delete(Path.Combine(serverFolder, "Android", "0_1"));
		int starts = 0;
		// Counts every load of Start, so a second return to Start would show up as 2.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Start") starts++; };

		Host.Press("GUIARSurface/1");
		// Long enough for two error displays and a second to spare; still only one return to Start
		// is expected.
		EngineHost.Run(Loader.TIME_SHOW_ERROR * 2 + 1);
		Assert.Equal("Start", Scene);
		Assert.Equal(1, starts);
	}
}
