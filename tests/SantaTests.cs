/*
 * Plays each Santa Claus stop and the Christmas greeting in the AR scene with silent clips of set
 * lengths. The tests then advance the engine and check Santa's placement, clips, images, materials
 * and the final scene. Play opens the bundle, moves Santa's markers to known spots and starts a
 * recorder on Santa's indexAni before tracking begins. AssertGestures can then compare the whole
 * sequence of gestures. StopThenStartAgain uses escape to stop a presentation and restarts it
 * through its controller, so most timings that follow count from the restart.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Santa Claus presentations (bundles 3_0 to 3_4) and the Christmas greeting (bundle 2) played to their end.</summary>
public class SantaTests : ARTestHost {

	/// <summary>
	/// Default length in seconds of the city narration clip; Bruselas passes 45 instead.
	/// </summary>
	private const float TALK = 30f;

	private static (string, object)[] SantaSounds(string city, params (string, object)[] more) => SantaSounds(city, TALK, more);

	/// <summary>
	/// The common clips are music (90 s), bip, star, snow footsteps and "PapaNoel" + city. Any
	/// extra assets are appended after them.
	/// </summary>
	private static (string, object)[] SantaSounds(string city, float talk, params (string, object)[] more) {
		(string, object)[] sounds = {
			("Assets/Audios/Music.mp3", Wav(90)), ("Assets/Audios/bip.mp3", Wav(0.2f)), ("Assets/Audios/Star1.wav", Wav(2)),
			("Assets/Audios/FootstepsSnow.mp3", Wav(1)), ("Assets/Audios/PapaNoel" + city + ".wav", Wav(talk)) };
		return sounds.Concat(more).ToArray();
	}

	private static readonly (string, object)[] BALLS = {
		("Assets/Materials/BallSpruce1.mat", "mat"), ("Assets/Materials/BallSpruce2.mat", "mat"), ("Assets/Materials/BallSpruce3.mat", "mat") };

	/// <summary>
	/// Sprite names 0 to 3 are what the tests read back as overrideSprite names.
	/// </summary>
	private static readonly (string, object)[] PHOTOS = {
		("Assets/Sprites/0.png", "png"), ("Assets/Sprites/1.png", "png"), ("Assets/Sprites/2.png", "png"), ("Assets/Sprites/3.png", "png") };

	private static Transform Santa => GameObject.Find("Santa_Character").transform;
	private static int Gesture => Find<Animator>("Santa_Character/Body").GetInteger("indexAni");

	/// <summary>
	/// The recorder adds a value only when it differs from the last one, counting from 0. An
	/// opening 0 is therefore never listed, and a repeated value appears once.
	/// </summary>
	private System.Collections.Generic.List<int> gestures;

	private void AssertGestures(params int[] expected) {
		Assert.Equal(expected, gestures);
	}

	/// <summary>Opens the stop, puts Santa's markers apart and finds the target; returns when the presentation has started.</summary>
	private void Play(string key, string prefab, string objects, (string, object)[] assets) {
		// The stop's prefab is appended after its sounds and materials.
		OpenARScene(key, assets.Append(("Assets/Bundles/" + prefab + ".prefab", objects)).ToArray());
		// Known markers make the checks exact: Santa walks to (1, 0, 0) and the star ends at (0,
		// 2, 0).
		GameObject.Find("InitPosSanta").transform.localPosition = new Vector3(-1, 0, 0);
		GameObject.Find("FinalPosSanta").transform.localPosition = new Vector3(1, 0, 0);
		GameObject.Find("FinalPosShine").transform.localPosition = new Vector3(0, 2, 0);
		// Recording starts before tracking, so the first gesture is caught.
		gestures = Record("Santa_Character/Body", "indexAni");
		Host.Track(true);
		EngineHost.Run(1.6f);
	}

	/// <summary>Escape stops the presentation in the middle; starting it again begins at state 0, whose music fades in anew.</summary>
	private static void StopThenStartAgain(Action startPresentation, float musicAfter) {
		Escape();
		// The stop shrinks Santa to zero in the same frame as the key.
		Assert.True(Santa.localScale.x < 1e-3f);
		EngineHost.Run(3.5f);
		startPresentation();
		EngineHost.Run(musicAfter + 0.1f);
		// Just after the music's start time, the ambient volume must still be near zero, which
		// shows it fades in from silence.
		Assert.True(Channel("Ambient").volume < 0.05f);
	}

	private static void AssertSantaTalking(string city) {
		Assert.Equal(new Vector3(1, 0, 0), Santa.position);
		// Scale 3, compared to three decimals.
		Assert.Equal(3f, Santa.localScale.x, 3);
		Assert.Equal("PapaNoel" + city, Channel("PapaNoel").clip.name);
		Assert.True(Channel("PapaNoel").isPlaying);
	}

	[Fact]
	public void Laponia() {
		Play("3_0", "LaponiaAR", Bundles.LAPONIA, SantaSounds("Laponia", BALLS));
		EngineHost.Run(0.6f);
		Assert.Equal(Vector3.one, GameObject.Find("LaponiaAR").transform.localScale);
		Assert.Equal("Music", Channel("Ambient").clip.name);
		// Sampled before and after a second to show that the ball material's colour is animated.
		Material ball = ControllerARPresentation.GetInstance().GetMaterial("BallSpruce1");
		Color before = ball.color;
		EngineHost.Run(1f);
		Assert.NotEqual(before, ball.color);

		StopThenStartAgain(ControllerSantaClaus_0.GetInstance().StartPresentation, 0);
		EngineHost.Run(6f);
		AssertSantaTalking("Laponia");
		Assert.Equal(0, Gesture);
		GameObject.Find("Santa_Character/Body").SendMessage("OnDropSack");
		// The message sent to the body raises the config's sack count from 0 to 1.
		Assert.Equal(1, Find<SantaClaus.SantaClausConfig>("SantaConfig").sacksDropped);
		// The globe shows the city's point from 14 s to 19 s.
		EngineHost.Run(8.5f);
		Assert.Equal(0.12f, GameObject.Find("Earth").transform.localScale.x, 3);
		Assert.Equal(1f, Find<CanvasGroup>("Earth/Laponia").alpha);
		EngineHost.Run(6f);
		Assert.Equal(0f, Find<CanvasGroup>("Earth/Laponia").alpha);
		Assert.True(GameObject.Find("Earth").transform.localScale.x < 1e-3f);

		Assert.True(EngineHost.RunUntil(() => Find<Image>("ChristmasIsComing").fillAmount == 1f, 30));
		AssertGestures(5, 0, 3, 2, 19);
		EngineHost.Run(2.5f);
		// The star ends at the FinalPosShine spot set in Play, then the scene goes to Start.
		Assert.Equal(new Vector3(0, 2, 0), GameObject.Find("Shine").transform.position);
		Assert.True(EngineHost.RunUntil(() => Scene == "Start", 10));
	}

	[Fact]
	public void Praga() {
		Play("3_1", "PragaAR", Bundles.PRAGA, SantaSounds("Praga", ("Assets/Audios/tranvia.mp3", Wav(2))));

		// State 1 runs the tram: it stops half way while Santa comes in.
		EngineHost.Run(1.5f);
		Assert.True(GameObject.Find("StreetCar").activeSelf);
		// The tram's sound plays on the Book channel.
		Assert.Equal("tranvia", Channel("Book").clip.name);
		EngineHost.Run(9f);
		AssertSantaTalking("Praga");
		// transform.Find reaches the tram while it is inactive, where GameObject.Find returns only
		// active objects.
		Assert.False(GameObject.Find("PragaAR").transform.Find("StreetCar").gameObject.activeSelf);
		EngineHost.Run(5f);
		Assert.Equal("0", Find<Image>("ImagesBackground").overrideSprite.name);
		Assert.Equal(1f, Find<CanvasGroup>("ImagesBackground").alpha);
		EngineHost.Run(5f);
		Assert.True(GameObject.Find("DizzyEffect") != null);

		// State 3 does nothing: Santa ends idle and the presentation waits for a stop.
		EngineHost.Run(25f);
		AssertGestures(5, 0, 3, 0, 3, 19);
		// This stop does not return to Start on its own.
		Assert.Equal("SantaClausAR", Scene);
		// Praga's state 0 starts its music 1 s in.
		StopThenStartAgain(ControllerSantaClaus_1.GetInstance().StartPresentation, 1f);
	}

	[Fact]
	public void Bruselas() {
		Play("3_2", "BruselasAR", Bundles.BRUSELAS, SantaSounds("Bruselas", 45, PHOTOS));
		Assert.True(Find<SkinnedMeshRenderer>("flag_med/Cloth").enabled);
		StopThenStartAgain(ControllerSantaClaus_2.GetInstance().StartPresentation, 0);

		EngineHost.Run(6f);
		AssertSantaTalking("Bruselas");
		EngineHost.Run(8.5f);
		Assert.Equal("0", Find<Image>("ImagesBackground").overrideSprite.name);
		Assert.Equal(1f, Find<CanvasGroup>("ImagesBackground").alpha);
		EngineHost.Run(3f);
		Assert.Equal("1", Find<Image>("ImagesBackground").overrideSprite.name);
		EngineHost.Run(2.5f);
		// Scales are compared to five and four decimals.
		Assert.Equal(0.00353f, GameObject.Find("Atomium").transform.localScale.x, 5);
		EngineHost.Run(4f);
		Assert.Equal(0.031f, GameObject.Find("MannekenPis").transform.localScale.x, 4);

		// The scene ends when the narration has played, timed from the new start: the stop ended the first wait.
		Assert.True(EngineHost.RunUntil(() => Scene == "Start", 25));
		// The restart makes the gesture sequence longer than Praga's.
		AssertGestures(5, 0, 3, 0, 2, 0, 19);
	}

	[Theory]
	[InlineData("3_2")]
	[InlineData("3_4")]
	public void AStopDuringTheWalkEndsTheFootstepsAndEveryTimer(string key) {
		if (key == "3_2") Play(key, "BruselasAR", Bundles.BRUSELAS, SantaSounds("Bruselas", 45, PHOTOS));
		else Play(key, "PirineosAR", Bundles.PIRINEOS, SantaSounds("Pirineos"));
		EngineHost.Run(3.4f);
		// 3.4 s in, Santa is walking with the footsteps clip on the narration channel.
		Assert.Equal("FootstepsSnow", Channel("PapaNoel").clip.name);
		Assert.True(Channel("PapaNoel").isPlaying);

		Escape();
		Assert.False(Channel("PapaNoel").isPlaying);
		// 50 s covers every timed step, yet no sound resumes and the scene stays.
		EngineHost.Run(50f);
		Assert.Equal("SantaClausAR", Scene);
		Assert.False(Channel("PapaNoel").isPlaying);
		Assert.True(Santa.localScale.x < 1e-3f);
		// GameObject.Find also returns null when the object exists but is inactive.
		Assert.Null(GameObject.Find("AllGifts"));
	}

	[Fact]
	public void PragaStartedAgainRunsTheTramAndThePhotosAndLoadsAgain() {
		Play("3_1", "PragaAR", Bundles.PRAGA, SantaSounds("Praga", ("Assets/Audios/tranvia.mp3", Wav(2))));
		EngineHost.Run(20.5f);
		Escape();

		// Started again, the tram crosses 6 to 7 s in.
		ControllerSantaClaus_1.GetInstance().StartPresentation();
		EngineHost.Run(7.5f);
		Assert.True(GameObject.Find("StreetCar").activeSelf);
		Escape();

		// The photos come again at 15 s, and a second load finds its objects though they are hidden.
		ControllerSantaClaus_1.GetInstance().StartPresentation();
		EngineHost.Run(16.5f);
		Assert.Equal(1f, Find<CanvasGroup>("ImagesBackground").alpha);
		// A second load with the stop's objects hidden passes only if it does not throw.
		ControllerSantaClaus_1.GetInstance().LoadScene();
	}

	[Fact]
	public void Toulouse() {
		Play("3_3", "ToulouseAR", Bundles.TOULOUSE, SantaSounds("Toulouse", PHOTOS.Append(("Assets/Audios/selection.mp3", Wav(1))).ToArray()));
		StopThenStartAgain(ControllerSantaClaus_3.GetInstance().StartPresentation, 0);

		EngineHost.Run(9f);
		AssertSantaTalking("Toulouse");
		EngineHost.Run(3.5f);
		Assert.Equal(0.18f, GameObject.Find("Earth").transform.localScale.x, 3);
		// The envelope's cards fan out at 35 s.
		EngineHost.Run(24.5f);
		// The card selection sound plays on the Star channel.
		Assert.Equal("selection", Channel("Star").clip.name);
		Assert.Equal(Quaternion.Euler(0, 0, 88), GameObject.Find("Envelope/0").transform.localRotation);
		Assert.Equal(Quaternion.Euler(0, 0, 38), GameObject.Find("Envelope/2").transform.localRotation);

		// State 3: the star falls and grows, then the presentation stops where it is.
		EngineHost.Run(9f);
		// Scale compared to one decimal.
		Assert.Equal(200f, GameObject.Find("Shine").transform.localScale.x, 1);
		AssertGestures(5, 0, 3, 0, 2, 19);
		// This stop ends with Santa hidden and the scene kept.
		Assert.True(Santa.localScale.x < 1e-3f);
		Assert.Equal("SantaClausAR", Scene);
	}

	[Fact]
	public void Pirineos() {
		Play("3_4", "PirineosAR", Bundles.PIRINEOS, SantaSounds("Pirineos"));
		StopThenStartAgain(ControllerSantaClaus_4.GetInstance().StartPresentation, 0);

		EngineHost.Run(6f);
		AssertSantaTalking("Pirineos");
		EngineHost.Run(8f);
		Assert.True(GameObject.Find("ImagesBackground").transform.localScale.x > 0.5f);
		EngineHost.Run(4.5f);
		Assert.True(GameObject.Find("AllGifts").activeSelf);
		Assert.True(EngineHost.RunUntil(() => Scene == "Start", 40));
		// The last recorded gesture is 0 rather than 19.
		AssertGestures(5, 0, 3, 0, 3, 0);
	}

	[Fact]
	public void ChristmasGreeting() {
		// The greeting's clips and the three ball materials, under key 2.
		Play("2", "SantaClausAR", Bundles.GREETING, new (string, object)[] {
			("Assets/Audios/Music.mp3", Wav(90)),
			("Assets/Audios/FootstepsSnow.mp3", Wav(1)), ("Assets/Audios/Skiing.wav", Wav(1)), ("Assets/Audios/Star1.wav", Wav(1)),
			("Assets/Audios/PapaNoelSalute.mp3", Wav(10)), ("Assets/Audios/PiecePaper.mp3", Wav(0.3f)) }.Concat(BALLS).ToArray());
		MegaBookBuilder book = Find<MegaBookBuilder>("BookDummy/Book");
		Assert.Equal("BookFrontPage", book.pageTextures[0].name);
		EngineHost.Run(4.1f);
		// One page turned by 4.1 s.
		Assert.Equal(1, book.currentPage);
		// The greeting's music starts 13.3 s into state 0.
		StopThenStartAgain(ControllerChristmasGreetingAR.GetInstance().StartPresentation, 13.3f);

		// State 0 turned eleven more pages, then the snow, the music, the balls and the sleigh's lap.
		Assert.Equal(12, book.currentPage);
		Assert.True(Find<ParticleSystem>("SnowPS").emission.enabled);
		EngineHost.Run(1.6f);
		Assert.Equal(new Vector3(-6.26f, 0.16f, 9.95f), GameObject.Find("Sleigh").transform.position);
		Assert.Equal(0.0018f, GameObject.Find("Sleigh").transform.localScale.x, 5);
		Material ball = ControllerARPresentation.GetInstance().GetMaterial("BallSpruce3");
		Color before = ball.color;
		EngineHost.Run(5f);
		Assert.NotEqual(before, ball.color);
		Assert.Equal(new Vector3(1, 0, 0), Santa.position);

		// State 3: the star falls, the models fade out, the pages turn back, then Start.
		Material model = new Material(ball);
		// A copy of the ball material on the root lets the fade's alpha and keyword be read
		// afterwards.
		Find<MeshRenderer>("SantaClausAR").material = model;
		Assert.True(EngineHost.RunUntil(() => !Find<ParticleSystem>("SnowPS").emission.enabled, 20));
		EngineHost.Run(4.1f);
		Assert.Equal(0f, model.color.a);
		// The fade switches the copy to alpha blending.
		Assert.True(model.IsKeywordEnabled("_ALPHABLEND_ON"));
		Assert.Equal(new Vector3(0, 2, 0), GameObject.Find("Shine").transform.position);
		Assert.True(EngineHost.RunUntil(() => Scene == "Start", 15));
		// The book is back at page 1, and only the first gesture was ever set.
		Assert.Equal(1, book.currentPage);
		AssertGestures(5);
	}
}
