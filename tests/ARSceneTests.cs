/*
 * Checks the AR scenes against the simulated engine by advancing simulated time with
 * EngineHost.Run, Step or RunUntil and reporting target tracking and button presses through Host.
 * Most tests open a scene built from a bundle of named assets, then assert on scene objects, UI
 * state and audio channels. The assertions are tied to elapsed simulated seconds, so changing an
 * animation or fade duration in the scripts can move these tests' thresholds.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>The AR scenes: the bundle loads, the target is tracked, the AR view's buttons, the tilt and the route overlay.</summary>
public class ARSceneTests : ARTestHost {

	/// <summary>
	/// Scene "3_4" comes with a bundle that also packs the Prague prefab and a Tranvia clip, which
	/// the test below expects not to be loaded; Wav's argument is the clip length in seconds, as
	/// PapaNoelPirineos' Wav(40) reading back as 40 shows.
	/// </summary>
	private void OpenPirineos() {
		OpenARScene("3_4",
			("Assets/Bundles/PirineosAR.prefab", Bundles.PIRINEOS),
			("Assets/Bundles/PragaAR.prefab", "PragaAR MeshRenderer"),
			("Assets/Audios/Music.mp3", Wav(60)),
			("Assets/Audios/bip.mp3", Wav(0.2f)),
			("Assets/Audios/PapaNoelPirineos.wav", Wav(40)),
			("Assets/Audios/Star1.wav", Wav(2)),
			("Assets/Audios/FootstepsSnow.mp3", Wav(1)),
			("Assets/Audios/Tranvia.mp3", Wav(1)));
	}

	[Fact]
	public void OpeningTheSceneLoadsTheListedAssetsOfItsBundle() {
		OpenPirineos();

		GameObject model = GameObject.Find("PirineosAR");
		Assert.Equal("Santa Claus", TextOf("NameElement"));
		Assert.Equal("Model3D", model.tag);
		Assert.Null(GameObject.Find("PragaAR"));
		Assert.Null(GameObject.Find("PirineosAR(Clone)"));
		// The image target's scale is the inverse of 0.03, which is about 33.33, and the value is
		// compared to two decimals.
		Assert.Equal(1f / 0.03f, GameObject.Find("ImageTarget").transform.localScale.x, 2);
		Assert.Equal(40f, AudioManager.GetInstance().GetLenghtAudio("PapaNoelPirineos"));
		// Tranvia is packed with a one-second clip yet reads -1, just as PragaAR is packed and
		// still not found.
		Assert.Equal(-1f, AudioManager.GetInstance().GetLenghtAudio("Tranvia"));
		// ControllerSantaClaus_4.LoadScene has run: the gifts wait hidden and the model is shrunk.
		Assert.False(GameObject.Find("PirineosAR").transform.Find("AllGifts").gameObject.activeSelf);
		Assert.True(model.transform.localScale.x < 1e-3f);
		// No object is named FrostEffect, but the camera carries an enabled FrostEffect component.
		Assert.True(GameObject.Find("FrostEffect") == null && Camera.main.GetComponent<FrostEffect>().enabled);

		// The exit button and the scanning bar reach their final scale and opacity within 1.2
		// simulated seconds of opening.
		EngineHost.Run(1.2f);
		Assert.Equal(Vector3.one, GameObject.Find("ExitButton").transform.localScale);
		Assert.Equal(1f, Find<Image>("GUIScanningBar").color.a);
	}

	[Fact]
	public void AFileThatIsNotABundleShowsBadPackageAndStartComesBack() {
		System.IO.Directory.CreateDirectory(Utils.PATH_ASSETBUNDLES);
		// Plain text is written under the bundle's name, so the file exists but can't be read as a
		// bundle.
		System.IO.File.WriteAllText(Utils.PATH_ASSETBUNDLES + "3_4", "not a bundle");
		Utils.ASSETBUNDLE_DOWNLOAD = "3_4";
		Utils.LoadNextScene("SantaClausAR");
		EngineHost.Step();

		Assert.Equal("The downloaded package is not valid.", TextOf("InfoProcess"));
		// The wait is just past the error display time, so the return to Start must follow it
		// promptly.
		EngineHost.Run(Loader.TIME_SHOW_ERROR + 0.1f);
		Assert.Equal("Start", Scene);
	}

	[Fact]
	public void FoundTargetFillsTheBorderThenShowsTheModelsAndStartsThePresentationOnce() {
		OpenPirineos();
		EngineHost.Run(1.2f);

		Host.Track(true);
		Assert.Equal(0f, Find<Image>("GUIScanningBar").color.a);
		// The border is between 0.4 and 0.6 full after 0.75 s, so the fill lasts between about
		// 1.25 and 1.9 s; the further 1.4 s brings the total to 2.15 s, which is past the fill.
		EngineHost.Run(0.75f);
		Assert.InRange(Find<Image>("ARTrackingBorder").fillAmount, 0.4f, 0.6f);
		Assert.False(Channel("Ambient").isPlaying);
		EngineHost.Run(1.4f);
		Assert.Equal(1f, Find<CanvasGroup>("ShareButton").alpha);
		Assert.True(Find<MeshRenderer>("PirineosAR").enabled);
		Assert.Equal(Vector3.one, GameObject.Find("PirineosAR").transform.localScale);
		Assert.True(Channel("Ambient").isPlaying);

		// Losing the target takes effect at once, with no time run: the models hide, the snow
		// stops and the border empties and hides.
		Host.Track(false);
		Assert.False(Find<MeshRenderer>("PirineosAR").enabled);
		Assert.False(Find<ParticleSystem>("Snow").isPlaying);
		Assert.Equal(0f, Find<Image>("ARTrackingBorder").fillAmount);
		Assert.False(Find<Canvas>("ARTrackingBorder").enabled);

		// Found again: the models come back, the presentation goes on and is not started again.
		Host.Track(true);
		EngineHost.Run(1.6f);
		Assert.True(Find<MeshRenderer>("PirineosAR").enabled);
		Assert.True(Find<ParticleSystem>("Snow").isPlaying);
		Assert.True(Channel("Ambient").isPlaying);
	}

	[Fact]
	public void ALossDuringTheBorderFillMeansNoFound() {
		OpenPirineos();

		// The border fill seen in the test above takes at least about 1.25 s, so both tracking
		// spans, 0.5 s and 1 s, end before it completes; after 2 s more, nothing of the
		// presentation has appeared.
		Host.Track(true);
		EngineHost.Run(0.5f);
		Host.Track(false);
		Host.Track(true);
		EngineHost.Run(1f);
		Host.Track(false);
		EngineHost.Run(2f);
		Assert.Equal(0f, Find<CanvasGroup>("ShareButton").alpha);
		Assert.False(Channel("Ambient").isPlaying);
	}

	[Fact]
	public void ExitStopsThePresentationAndReturnsToStart() {
		OpenPirineos();
		Host.Track(true);
		EngineHost.Run(2f);

		Host.Press("ExitButton");
		EngineHost.Run(0.2f);
		// 0.2 s after Exit the character has shrunk almost to nothing, and the change to Start
		// must then follow within a second.
		Assert.True(GameObject.Find("Santa_Character").transform.localScale.x < 1e-3f);
		Assert.True(EngineHost.RunUntil(() => Scene == "Start", 1f));
		Assert.Null(GameObject.Find("PirineosAR"));
	}

	[Fact]
	public void AutofocusShareAndViewPathButtons() {
		OpenPirineos();

		Host.Press("AutofocusButton");
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, CameraDevice.Instance.LastFocusMode);
		Assert.Contains("Share <Santa Claus is in the Pyrenees!>", Output(() => Host.Press("ShareButton")));

		Host.Press("ViewPathButton");
		// One Step lets the scene load requested by the button take effect.
		EngineHost.Step();
		Assert.Equal(Utils.SANTACLAUS_NAME, Utils.TYPE_PATH);
		Assert.Equal("SelectionPointPath", Scene);
	}

	[Fact]
	public void AccessButtonsOpenOtherScenesButNotTheirOwn() {
		OpenPirineos();

		// The scene's own point, 3, has no access button, while point 4's button leads to
		// Instructions.
		Assert.Null(GameObject.Find("GUIAccessOtherPoints/3"));
		Host.Press("GUIAccessOtherPoints/4");
		Assert.True(EngineHost.RunUntil(() => Scene == "Instructions", 1f));
	}

	[Fact]
	public void EscapeStopsThePresentationButNotWhileALoadRuns() {
		OpenPirineos();
		Host.Track(true);
		EngineHost.Run(2f);

		// While a load is marked as running, Escape leaves the logo spinning; once the flag is
		// cleared, one step with Escape still held stops it.
		ControllerARPresentation.GetInstance().SetIsLoading(true);
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Assert.True(Find<MeshRenderer>("LogoMitevia") != null && IsSpinning("LogoMitevia"));

		ControllerARPresentation.GetInstance().SetIsLoading(false);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.False(IsSpinning("LogoMitevia"));
	}

	[Fact]
	public void TiltingThePhoneLaysTheTargetDownAndBack() {
		OpenPirineos();
		Transform target = GameObject.Find("ImageTarget").transform;

		// Upright (monitor) lays the content down; flat on the paper puts it back.
		Input.acceleration = new Vector3(0, 0, -0.1f);
		EngineHost.Step();
		Assert.Equal(Quaternion.identity, target.localRotation);
		Input.acceleration = new Vector3(0, 0, -0.9f);
		EngineHost.Step();
		Assert.Equal(Quaternion.identity, target.localRotation);
		Input.acceleration = new Vector3(0, 0, -0.2f);
		EngineHost.Step();
		Assert.Equal(Quaternion.Euler(-90, 0, 0), target.localRotation);
		Input.acceleration = new Vector3(0, 0, -0.95f);
		EngineHost.Step();
		Assert.Equal(Quaternion.identity, target.localRotation);
	}

	[Fact]
	public void RouteOverlayShowsThePointsUpToTheBundlesPoint() {
		OpenARScene("3_2", ("Assets/Bundles/BruselasAR.prefab", Bundles.BRUSELAS));

		// Bundle 3_2 lights the route up to point 2: later points stay clear and later paths
		// empty, and after 0.75 s point 2 pulses above scale 1.2 while path 2-3 is partway filled.
		Assert.Equal(1f, Find<CanvasGroup>("GUIPathPoints").alpha);
		Assert.Equal(1f, Find<Image>("SantaClaus/Points/2").color.a);
		Assert.Equal(0f, Find<Image>("SantaClaus/Points/3").color.a);
		Assert.Equal(1f, Find<Image>("SantaClaus/Paths/1-2").fillAmount);
		Assert.Equal(0f, Find<Image>("SantaClaus/Paths/3-4").fillAmount);
		EngineHost.Run(0.75f);
		Assert.True(GameObject.Find("SantaClaus/Points/2").transform.localScale.x > 1.2f);
		Assert.Equal(Vector3.one, GameObject.Find("SantaClaus/Points/1").transform.localScale);
		Assert.InRange(Find<Image>("SantaClaus/Paths/2-3").fillAmount, 0.3f, 0.7f);

		// In the Wise Men's scene the path that animates is the Wise Men's own.
		OpenARScene("1_1", ("Assets/Bundles/EstambulAR.prefab", WiseMenBundles.ESTAMBUL));
		EngineHost.Run(0.75f);
		Assert.InRange(Find<Image>("WiseMen/Paths/1-2").fillAmount, 0.3f, 0.7f);
		Assert.Equal(0f, Find<Image>("SantaClaus/Paths/1-2").fillAmount);
	}

	[Fact]
	public void GlobePointPulsesFromItsOwnScaleAfterAStop() {
		Prefab.Create("Earth EarthBehaviour\nEarth/Roma Image CanvasGroup");
		EngineHost.Step();
		EarthBehaviour earth = EarthBehaviour.GetInstance();
		earth.SetAttrs("Roma", 1f);
		Transform point = GameObject.Find("Earth/Roma").transform;

		earth.StartShowPoint(true);
		EngineHost.Run(0.3f);
		// Stopping mid-pulse puts the point back to scale 1, so the next pulse grows from 1 and
		// reaches 5 after 0.5 s, not from the scale at which it was stopped.
		earth.StartShowPoint(false);
		Assert.Equal(Vector3.one, point.localScale);
		earth.StartShowPoint(true);
		EngineHost.Run(0.5f);
		Assert.Equal(5f, point.localScale.x, 3);
	}

	[Fact]
	public void AClipStartedDuringAFadeOutPlaysOn() {
		OpenPirineos();

		// The fade is requested before the clip starts, yet 0.6 s later, past the 0.5 s fade, the
		// clip still plays at full volume.
		AudioManager.GetInstance().StopAudioWithFade("Book", 0.5f);
		AudioManager.GetInstance().PlayAudioByKey("Book", "bip", true);
		EngineHost.Run(0.6f);
		Assert.True(Channel("Book").isPlaying);
		Assert.Equal(1f, Channel("Book").volume);
	}

	/// <summary>
	/// Any change in the y Euler angle across one step counts as spinning.
	/// </summary>
	private static bool IsSpinning(string name) {
		float before = GameObject.Find(name).transform.localEulerAngles.y;
		EngineHost.Step();
		return GameObject.Find(name).transform.localEulerAngles.y != before;
	}
}
