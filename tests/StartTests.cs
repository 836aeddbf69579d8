/*
 * Drives the Init and Start scenes through the shared TestHost. Each test presses named buttons or
 * types a bundle key into the debug field, advances the engine clock with Step, Run or RunUntil,
 * and then reads the active scene, UI text, canvas alphas and the static fields of Utils and
 * Loader. Some tests first start a local bundle server or write a bundle into the device folder,
 * and that choice decides whether a key is found on the device, downloaded or failed. Every check
 * is tied to the engine clock, so each Run must last long enough for the fade or error display it
 * waits on.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>Init, the Start menu, the debug field and ControllerStart.LoadNextScene, as the example plays them.</summary>
public class StartTests : TestHost {

	/// <summary>
	/// Content for the prefab entry in the bundles written below; no test reads it back.
	/// </summary>
	private const string PREFAB = "BruselasAR\n";

	[Fact]
	public void StartButtonOpensStart() {
		UnityEngine.SceneManagement.SceneManager.LoadScene("Init");
		// One frame lets the loaded scene come up before its button is pressed, and the next frame
		// lets the press take effect.
		EngineHost.Step();
		Host.Press("StartButton");
		EngineHost.Step();

		Assert.Equal("Start", Scene);
	}

	[Fact]
	public void MenuFliesOutThenASceneButtonOpensItsScene() {
		Host.OpenStartMenu();

		Assert.Equal(1f, Find<CanvasGroup>("LogoA").alpha);
		Transform button = GameObject.Find("CenterButtons/1").transform;
		// Button 1 is expected at its final place and full scale once OpenStartMenu returns.
		Assert.Equal(new Vector3(0, 150, 0), button.localPosition);
		Assert.Equal(Vector3.one, button.localScale);

		CanvasGroup black = Find<CanvasGroup>("GUIBlackPanel");
		Host.Press("4");
		EngineHost.Run(0.8f);
		// After 0.8 s the button group has shrunk to almost nothing. Within one more second the
		// scene changes, with the black panel fully opaque.
		Assert.True(GameObject.Find("CenterButtons").transform.localScale.x < 1e-3f);
		Assert.True(EngineHost.RunUntil(() => Scene == "Instructions", 1f));
		Assert.Equal(1f, black.alpha);
	}

	[Fact]
	public void SceneButtonOutsideEveryDateRangeEndsBackAtStartWithTheError() {
		StartServer();
		// Spanish is set so that the error is expected in its Spanish text.
		Application.systemLanguage = SystemLanguage.Spanish;
		Host.OpenStartMenu();

		Host.Press("3");
		EngineHost.Run(2f);
		// The download key for scene 3 is expected to end in -1 when no date range matches.
		Assert.Equal("3_-1", Utils.ASSETBUNDLE_DOWNLOAD);
		Assert.Equal("Error en la descarga. Inténtalo de nuevo más tarde.", TextOf("InfoProcess"));
		Assert.Equal("Start", Scene);
		// Five more seconds on, the error text has cleared and the app is still in Start.
		EngineHost.Run(5f);
		Assert.Equal("Start", Scene);
		Assert.Equal("", TextOf("InfoProcess"));
	}

	[Fact]
	public void DebugKeyOnTheDeviceOpensItsSceneAtOnce() {
		// The bundle goes straight into the device folder, so Loader finds it there and no server
		// is needed.
		WriteBundle(Path.Combine(dataPath, "AssetBundles", "3_2"), ("Assets/Bundles/BruselasAR.prefab", PREFAB));
		Host.OpenStartMenu();

		TypeDebugKey("3_2");
		// existsAB shows the bundle was found locally, and the loading panel is up while the scene
		// opens.
		Assert.True(Loader.existsAB);
		Assert.True(GameObject.Find("GUILoading").activeSelf);
		EngineHost.Run(0.5f);
		Assert.Equal("SantaClausAR", Scene);
	}

	[Fact]
	public void DebugKeyNotOnTheDeviceIsDownloadedThenOpened() {
		// Here the bundle is only on the server, under its Android folder, so the key must be
		// downloaded first.
		WriteBundle(Path.Combine(serverFolder, "Android", "3_2"), ("Assets/Bundles/BruselasAR.prefab", PREFAB));
		StartServer();
		Host.OpenStartMenu();

		TypeDebugKey("3_2");
		Assert.False(Loader.existsAB);
		Assert.Equal(1f, Find<CanvasGroup>("GUILoaderComponents").alpha);
		Assert.Equal("Santa Claus", TextOf("NameElement"));
		Assert.Equal("Downloading content...", TextOf("InfoProcess"));
		// One frame is enough for this small bundle to download fully and be written to the device
		// folder.
		EngineHost.Step();
		Assert.Equal("100 %", TextOf("LoadingProcess"));
		Assert.Equal(1f, Find<Image>("LoadingProcessBar").fillAmount);
		Assert.True(File.Exists(Path.Combine(dataPath, "AssetBundles", "3_2")));
		EngineHost.Run(0.5f);
		Assert.Equal("SantaClausAR", Scene);
	}

	[Fact]
	public void DebugKeyWithTheServerDownShowsNoConnectionAndStartComesBack() {
		Host.OpenStartMenu();

		// No server is started, so the request fails and the no-connection message stays up until
		// TIME_SHOW_ERROR has passed.
		TypeDebugKey("3_2");
		Assert.Equal("There is no internet connection.", TextOf("InfoProcess"));
		EngineHost.Run(Loader.TIME_SHOW_ERROR + 0.1f);
		Assert.Equal("Start", Scene);
		Assert.Equal("", TextOf("InfoProcess"));
	}

	[Fact]
	public void DebugKeyTheServerLacksShowsTheErrorAndNoSceneOpens() {
		StartServer();
		Host.OpenStartMenu();

		// The server runs but holds no 1_4 file, so the download fails, nothing is saved and the
		// progress text stays empty.
		TypeDebugKey("1_4");
		EngineHost.Step();
		Assert.Equal("The download failed. Please try again later.", TextOf("InfoProcess"));
		Assert.Equal("", TextOf("LoadingProcess"));
		EngineHost.Run(Loader.TIME_SHOW_ERROR + 2f);
		Assert.Equal("Start", Scene);
		Assert.False(File.Exists(Path.Combine(dataPath, "AssetBundles", "1_4")));

		// The failed download does not finish as if it had succeeded.
		bool finished = false;
		Utils.ExecuteCoroutine(Loader.DownloadAssetbundleFromURLPath(() => finished = true));
		EngineHost.Run(Loader.TIME_SHOW_ERROR + 0.1f);
		Assert.False(finished);
	}

	[Fact]
	public void TheBundleDownloadHandlerReplacesAnOlderLongerFile() {
		File.WriteAllText(Path.Combine(serverFolder, "3_2"), "new");
		StartServer();
		string file = Path.Combine(dataPath, "3_2");
		// The device file is longer than the new content. The assert checks that afterwards the
		// file holds exactly the new bytes, with no tail of the old file left.
		File.WriteAllText(file, "an older, longer bundle");

		UnityWebRequest request = new UnityWebRequest("http://127.0.0.1:" + port + "/3_2");
		// The handler type is looked up by name in Loader's assembly and built through reflection,
		// with the target file path passed to its constructor.
		request.downloadHandler = (DownloadHandler)Activator.CreateInstance(typeof(Loader).Assembly.GetType("CustomAssetBundleDownloadHandler"), file);
		request.Send();
		Assert.Equal("new", File.ReadAllText(file));
	}

	[Fact]
	public void AnEmptyDebugKeyIsLoggedAndStartStays() {
		Host.OpenStartMenu();

		// An empty key makes the debug path throw an IndexOutOfRangeException, which is printed to
		// the console; Output captures that text.
		Assert.Contains("Error: Exception: System.IndexOutOfRangeException", Output(() => TypeDebugKey("")));
		EngineHost.Run(1f);
		Assert.Equal("Start", Scene);
	}

	[Fact]
	public void LoadNextSceneOpensTheScenOfTheId() {
		Host.OpenStartMenu();

		// Called directly on the singleton rather than through a button, and one frame is enough
		// for the scene to change.
		ControllerStart.GetInstance().LoadNextScene(0);
		EngineHost.Step();
		Assert.Equal("CatalogueAR", Scene);
		Assert.Equal("0_Scene", Utils.NAME_SCENE_COMPS);
	}

	/// <summary>
	/// Sets the debug input field, presses its button and runs one frame; callers assert on the
	/// state right after that frame.
	/// </summary>
	private static void TypeDebugKey(string key) {
		Find<InputField>("InputField").text = key;
		Host.Press("StartButtonDebug");
		EngineHost.Step();
	}
}
