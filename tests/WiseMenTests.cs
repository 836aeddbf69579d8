/*
 * Plays each Wise Men bundle, 1_0 to 1_5, through ARTestHost. Play builds a bundle from the shared
 * sounds, any extra assets and the prefab text, opens its AR scene, spreads the camels and their
 * first path points apart, reports the target as tracked and waits 1.6 s. Tests then advance the
 * engine clock and check audio channels, canvas alphas, scales, animator parameters and video
 * players at set times, so every wait depends on the bundle timings and on the 30 s narration. The
 * last tests build single characters with Prefab.Create and drive their gesture, blink and
 * animation lists directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Wise Men presentations (bundles 1_0 to 1_5) played to their end.</summary>
public class WiseMenTests : ARTestHost {

	/// <summary>
	/// Length in seconds of each narration clip. Waits near the end of a presentation are written
	/// as SPEECH minus an offset, so they move with it.
	/// </summary>
	private const float SPEECH = 30f;

	/// <summary>
	/// Every bundle gets the same music, portal, beep and camel sounds. The narration file takes
	/// the city from the prefab name, so OrienteAR yields WiseMen_Oriente.wav, whose clip name the
	/// tests assert.
	/// </summary>
	private static (string, object)[] Sounds(string city) => new (string, object)[] {
		("Assets/Audios/Music.mp3", Wav(90)), ("Assets/Audios/Portal.mp3", Wav(5)), ("Assets/Audios/bip.mp3", Wav(0.2f)),
		("Assets/Audios/CamelSound0.mp3", Wav(1)), ("Assets/Audios/CamelSound1.mp3", Wav(1)), ("Assets/Audios/CamelSound2.mp3", Wav(1)),
		("Assets/Audios/WiseMen_" + city + ".wav", Wav(SPEECH)) };

	/// <summary>Opens the stop, puts the camels and their paths apart and finds the target; returns when the presentation has started.</summary>
	private void Play(string key, string prefab, string objects, params (string, object)[] more) {
		// Extra assets go after the sounds, and the prefab entry goes last.
		OpenARScene(key, Sounds(prefab.Replace("AR", "")).Concat(more).Append(("Assets/Bundles/" + prefab + ".prefab", objects)).ToArray());
		// Up to three camels are moved, stopping at the first one the prefab lacks. Each stands at
		// x = i with its first path point 2 units ahead in z, so walking shows as z above 0.1 and
		// the return to (i, 0, 0) can be checked exactly.
		for (int i = 0; i < 3 && GameObject.Find("Camel_" + i) != null; i++) {
			GameObject.Find("Camel_" + i).transform.localPosition = new Vector3(i, 0, 0);
			GameObject.Find("Camel_" + i + "_PosList/P0").transform.localPosition = new Vector3(i, 0, 2);
		}
		// Reporting the target as tracked starts the presentation; the 1.6 s wait lets it get
		// going before the test's own waits begin.
		Host.Track(true);
		EngineHost.Run(1.6f);
	}

	/// <summary>Escape stops the presentation in the middle; starting it again begins at state 0, whose narration plays anew.</summary>
	private static void StopThenStartAgain(System.Action startPresentation, float speechAfter) {
		Escape();
		EngineHost.Run(1f);
		// The speaker is stopped by hand, so isPlaying afterwards proves the restarted
		// presentation played the narration again rather than carrying on the old one.
		Channel("Speaker").Stop();
		startPresentation();
		// speechAfter is when the narration starts after a restart: 0.55 s for most stops and 2.05
		// s for Roma, with 0.1 s added as margin.
		EngineHost.Run(speechAfter + 0.1f);
		Assert.True(Channel("Speaker").isPlaying);
	}

	private static Transform Camel(int i) => GameObject.Find("Camel_" + i).transform;
	private static int CamelAnim(int i) => Find<Animator>("Camel_" + i).GetInteger("Anim");

	/// <summary>At 'walking' the camel is out, walking its path; 'done' seconds later it is back where it started, idle.</summary>
	private static void AssertCamelWalks(int i, float walking, float done) {
		// Hidden means a scale under 0.001. Being out means scale 1 to three decimals and z past
		// 0.1, on the way to the path point Play set at z = 2.
		Assert.True(Camel(i).localScale.x < 1e-3f);
		EngineHost.Run(walking);
		Assert.Equal(1f, Camel(i).localScale.x, 3);
		Assert.Equal(CamelBehaviour.WALK, CamelAnim(i));
		Assert.True(Camel(i).localPosition.z > 0.1f);
		EngineHost.Run(done);
		Assert.Equal(CamelBehaviour.IDLE, CamelAnim(i));
		Assert.Equal(new Vector3(i, 0, 0), Camel(i).localPosition);
	}

	[Fact]
	public void Oriente() {
		Play("1_0", "OrienteAR", WiseMenBundles.ORIENTE);
		StopThenStartAgain(ControllerWiseMen_0.GetInstance().StartPresentation, 0.55f);
		Assert.Equal("WiseMen_Oriente", Channel("Speaker").clip.name);
		// The portal sound loops and its sparks play once the restarted presentation is under way.
		Assert.True(Channel("Portal").loop && Channel("Portal").isPlaying);
		Assert.True(Find<ParticleSystem>("Portal_04/Sparks").isPlaying);

		// The camels come out at 8 s, 8.6 s and 9 s of state 1 and walk their paths; the presentation stops 10.5 s in.
		EngineHost.Run(4f);
		Assert.Equal(1f, Find<CanvasGroup>("Earth/Oriente").alpha);
		Assert.True(Camel(2).localScale.x < 1e-3f);
		// The 4 s plus 5.4 s takes the test past the last camel's start, so camels 0 and 2 are
		// both walking; 2 s later both are idle at their starts.
		EngineHost.Run(5.4f);
		Assert.Equal(CamelBehaviour.WALK, CamelAnim(0));
		Assert.Equal(CamelBehaviour.WALK, CamelAnim(2));
		Assert.Equal(1f, Camel(2).localScale.x, 3);
		Assert.True(Camel(0).localPosition.z > 0.1f);
		EngineHost.Run(2f);
		Assert.Equal(CamelBehaviour.IDLE, CamelAnim(0));
		Assert.Equal(CamelBehaviour.IDLE, CamelAnim(2));
		Assert.Equal(new Vector3(2, 0, 0), Camel(2).localPosition);
	}

	[Fact]
	public void Estambul() {
		Play("1_1", "EstambulAR", WiseMenBundles.ESTAMBUL);
		// The first image is moved off centre so that any change in its world position shows the
		// circling.
		GameObject.Find("Images/0").transform.localPosition = new Vector3(1, 0, 0);
		StopThenStartAgain(ControllerWiseMen_1.GetInstance().StartPresentation, 0.55f);
		Assert.Equal("WiseMen_Estambul", Channel("Speaker").clip.name);

		// The images come in at 9 s and circle around the canvas.
		EngineHost.Run(9.5f);
		Assert.Equal(1f, Find<CanvasGroup>("ImageCanvas/Images").alpha);
		Vector3 image = GameObject.Find("Images/0").transform.position;
		EngineHost.Run(0.5f);
		Assert.NotEqual(image, GameObject.Find("Images/0").transform.position);
		// Camel 2 is still hidden here, out 2.4 s later, and idle at its start after 4 s more.
		AssertCamelWalks(2, 2.4f, 4f);

		// The globe's point goes when the narration ends.
		Assert.Equal(1f, Find<CanvasGroup>("Earth/Estambul").alpha);
		// This 12.1 s wait is derived from SPEECH so it follows the narration length; after it the
		// point is hidden and the globe has shrunk to near zero.
		EngineHost.Run(SPEECH - 17.9f);
		Assert.Equal(0f, Find<CanvasGroup>("Earth/Estambul").alpha);
		Assert.True(GameObject.Find("Earth").transform.localScale.x < 1e-3f);
	}

	[Fact]
	public void Atenas() {
		Play("1_2", "AtenasAR", WiseMenBundles.ATENAS);
		StopThenStartAgain(ControllerWiseMen_2.GetInstance().StartPresentation, 0.55f);
		Assert.Equal("WiseMen_Atenas", Channel("Speaker").clip.name);
		// In this stop the first child of the portal particles starts inactive.
		Assert.False(GameObject.Find("AtenasAR").transform.Find("Particles_Portal").GetChild(0).gameObject.activeSelf);

		// The video is made from Prefabs/VideoManager, loaded, grown and played.
		EngineHost.Run(1.3f);
		// The player is found under the prefab by the name VideoManager; it must have loaded
		// atenas.mp4, be looping and be scaled to 3.
		MediaPlayerCtrl video = Find<MediaPlayerCtrl>("AtenasAR/VideoManager");
		Assert.Equal("atenas.mp4", video.loadedFile);
		Assert.True(video.isPlaying && video.m_bLoop);
		Assert.Equal(3f, video.transform.localScale.x, 3);
		EngineHost.Run(4f);
		Assert.Equal(1f, Find<CanvasGroup>("ImageCanvas/Images").alpha);

		// Escape stops the video at once, while the image canvas takes up to 0.6 s to fade out.
		Escape();
		Assert.False(video.isPlaying);
		EngineHost.Run(0.6f);
		Assert.Equal(0f, Find<CanvasGroup>("ImageCanvas/Images").alpha);
	}

	[Fact]
	public void Roma() {
		Play("1_3", "RomaAR", WiseMenBundles.ROMA);
		// SenatorInfo is scaled to 2, so a senator scale of 2 after the restart shows the senator
		// took it from SenatorInfo.
		GameObject.Find("SenatorInfo").transform.localScale = Vector3.one * 2;
		// Record collects each value set on the senator's Specific parameter for the check at the
		// end.
		List<int> gestures = Record("Senator", "Specific");
		StopThenStartAgain(ControllerWiseMen_3.GetInstance().StartPresentation, 2.05f);
		Assert.Equal("WiseMen_Roma", Channel("Speaker").clip.name);
		Assert.Equal(2f, GameObject.Find("Senator").transform.localScale.x, 3);
		Assert.True(Find<Animator>("Senator").GetBool("Talk"));
		EngineHost.Run(0.5f);
		// Half a second later the portal sound has stopped in this stop.
		Assert.False(Channel("Portal").isPlaying);

		EngineHost.Run(10f);
		Assert.Equal(34.78f, GameObject.Find("Coliseum").transform.localScale.x, 2);
		EngineHost.Run(4.5f);
		Assert.True(Find<MediaPlayerCtrl>("RomaAR/VideoManager").isPlaying);
		Assert.Equal("roma.mp4", Find<MediaPlayerCtrl>("RomaAR/VideoManager").loadedFile);
		EngineHost.Run(8.5f);
		Assert.Equal(1f, GameObject.Find("CenterGifts").transform.localScale.x, 3);

		// The senator's gestures follow his list, then he stops talking.
		EngineHost.Run(6.5f);
		// Every gesture number is followed by a 0, so the list holds six gestures, each reset
		// before the next one.
		Assert.Equal(new[] { 2, 0, 3, 0, 5, 0, 3, 0, 2, 0, 3, 0 }, gestures);
		Assert.False(Find<Animator>("Senator").GetBool("Talk"));
	}

	[Fact]
	public void RomaStopEndsTheVideoAndAStartMakesOneAgain() {
		Play("1_3", "RomaAR", WiseMenBundles.ROMA);
		GameObject.Find("SenatorInfo").transform.localScale = Vector3.one * 2;
		// 26 s into the presentation the Roma video is playing.
		EngineHost.Run(26f);
		MediaPlayerCtrl video = Find<MediaPlayerCtrl>("RomaAR/VideoManager");
		Assert.True(video.isPlaying);
		Escape();
		Assert.False(video.isPlaying);
		// Escape removes the player object, not just pauses it.
		Assert.Null(GameObject.Find("RomaAR/VideoManager"));

		ControllerWiseMen_3.GetInstance().StartPresentation();
		EngineHost.Run(17f);
		// After a new start has run long enough to make its video, exactly one player exists.
		Assert.Single(Object.FindObjectsOfType<MediaPlayerCtrl>());
	}

	[Fact]
	public void ParisStopEndsTheHeartsPulseAndAStartRunsThePhotosAgain() {
		// Only sprites 0 and 1 are in the bundle, so the photo shown at 11 s has no sprite and
		// overrideSprite stays null.
		Play("1_4", "ParisAR", WiseMenBundles.PARIS, ("Assets/Sprites/0.png", "png"), ("Assets/Sprites/1.png", "png"));
		// At 11 s the heart pulses and the photo is the missing "3".
		EngineHost.Run(10.9f);
		Assert.Null(Find<Image>("ImagesBackground").overrideSprite);
		Escape();
		// The heart's scale is read right after Escape; an unchanged scale 0.3 s later means its
		// pulse stopped.
		Vector3 heart = GameObject.Find("Heart").transform.localScale;
		EngineHost.Run(0.3f);
		Assert.Equal(heart, GameObject.Find("Heart").transform.localScale);

		ControllerWiseMen_4.GetInstance().StartPresentation();
		EngineHost.Run(1.2f);
		// 1.2 s after a new start, the photo cycle has begun again from sprite 0.
		Assert.Equal("0", Find<Image>("ImagesBackground").overrideSprite?.name);
	}

	[Fact]
	public void Paris() {
		Play("1_4", "ParisAR", WiseMenBundles.PARIS, ("Assets/Sprites/0.png", "png"), ("Assets/Sprites/1.png", "png"));
		EngineHost.Run(0.6f);
		Assert.Equal("WiseMen_Paris", Channel("Speaker").clip.name);

		// The photos cycle from 1 s; the heart fills from 8.2 s; the tower grows at 16 s.
		EngineHost.Run(0.7f);
		Assert.Equal("0", Find<Image>("ImagesBackground").overrideSprite.name);
		Assert.Equal(1f, Find<CanvasGroup>("ImagesBackground").alpha);
		// Three seconds on, the photo has moved to sprite 1.
		EngineHost.Run(3f);
		Assert.Equal("1", Find<Image>("ImagesBackground").overrideSprite.name);
		EngineHost.Run(5.4f);
		Assert.Equal(1f, Find<Image>("Heart").fillAmount);
		// Camel 1 comes out 3.5 s after the heart is full and is idle at its start 4 s later.
		AssertCamelWalks(1, 3.5f, 4f);
		EngineHost.Run(1f);
		Assert.Equal(23.12f, GameObject.Find("EiffelTower").transform.localScale.x, 2);
		// Restarting after most of the run checks that the narration also plays again from state
		// 0.
		StopThenStartAgain(ControllerWiseMen_4.GetInstance().StartPresentation, 0.55f);
	}

	[Fact]
	public void Pirineos() {
		Play("1_5", "PirineosAR", WiseMenBundles.PIRINEOS);
		// The portal particles' first child starts inactive. After the restart the sparks play,
		// but no Fire object exists yet.
		Assert.False(GameObject.Find("PirineosAR").transform.Find("Particles_Portal").GetChild(0).gameObject.activeSelf);
		StopThenStartAgain(ControllerWiseMen_5.GetInstance().StartPresentation, 0.55f);
		Assert.Equal("WiseMen_Pirineos", Channel("Speaker").clip.name);
		// The portal opens at 0.5 s; the fire waits for its own time.
		Assert.True(Find<ParticleSystem>("Particles_Portal/Sparks").isPlaying);
		Assert.Null(GameObject.Find("Fire"));

		// Camel 0 comes out 9.5 s in and is back home 6 s later.
		AssertCamelWalks(0, 9.5f, 6f);
		// The fire is lit at 18 s; "Feliz Navidad" fills 7 s before the narration's end, then the presentation stops.
		EngineHost.Run(4.3f);
		Assert.Equal(1f, GameObject.Find("Wood").transform.localScale.x, 3);
		Assert.True(Find<ParticleSystem>("Fire").isPlaying);
		// The 10 s wait, taken from SPEECH, catches Feliz Navidad part-filled; 2 s later it is
		// full.
		EngineHost.Run(SPEECH - 20f);
		Assert.InRange(Find<Image>("FelizNavidad").fillAmount, 0.2f, 0.8f);
		EngineHost.Run(2f);
		Assert.Equal(1f, Find<Image>("FelizNavidad").fillAmount);
	}

	[Fact]
	public void GuideGestureNamesMapToStatesWithTheGapAtFive() {
		// The gesture names must be loaded before GetIdFromAnim can map them; a name it does not
		// know maps to -1.
		VGuideController.LoadComponentsAnimations();

		Assert.Equal(VGuideController.COUNT_5, VGuideController.GetIdFromAnim("COUNT_5"));
		Assert.Equal(VGuideController.OPEN_ARMS, VGuideController.GetIdFromAnim("OPEN_ARMS"));
		Assert.Equal(VGuideController.TURN_LEFT, VGuideController.GetIdFromAnim("TURN_LEFT"));
		Assert.Equal(-1, VGuideController.GetIdFromAnim("DANCE"));
	}

	[Fact]
	public void GuideStopsTalkingWhenItsGesturesAreStopped() {
		// The guide is built alone with an animator and given a single OPEN_ARMS entry.
		VGuideBehaviour guide = Prefab.Create("MaleCharacter VGuideBehaviour Animator").GetComponent<VGuideBehaviour>();
		Animator animator = Find<Animator>("MaleCharacter");
		guide.SetAnimationsList(new List<AnimInfo> { new AnimInfo(VGuideController.OPEN_ARMS, 0f, 5f) });

		guide.PlayAnimations(true);
		Assert.True(animator.GetBool("Talk"));
		guide.PlayAnimations(false);
		Assert.False(animator.GetBool("Talk"));
		guide.PlayAnimations(true);
		EngineHost.Run(1f);
		// PlayAnimations(true) sets Talk and PlayAnimations(false) clears it.
		// StopAnimationSentence must also clear it while a gesture list is running.
		guide.StopAnimationSentence();
		Assert.False(animator.GetBool("Talk"));
	}

	[Fact]
	public void SenatorBlinkCountsToElevenThenWraps() {
		Prefab.Create("Senator Animator");
		Animator senator = Find<Animator>("Senator");
		// ArmsWide is called first. The first update with true then sets Blink to 1 and Specific
		// to 0.
		SenatorAnimatorController.ArmsWide();

		SenatorAnimatorController.UpdateAnimationState(true);
		Assert.Equal(1, senator.GetInteger("Blink"));
		Assert.Equal(0, senator.GetInteger("Specific"));
		// Ten plain updates raise Blink by one each, to 11, and the next one wraps it to 0, so
		// Blink stays within 0 to 11.
		for (int i = 0; i < 10; i++) SenatorAnimatorController.UpdateAnimationState(false);
		Assert.Equal(11, senator.GetInteger("Blink"));
		SenatorAnimatorController.UpdateAnimationState(false);
		Assert.Equal(0, senator.GetInteger("Blink"));
	}

	[Fact]
	public void CamelPlaysItsListWaitingBeforeAndAfterEach() {
		CamelBehaviour camel = Prefab.Create("Camel CamelBehaviour Animator").GetComponent<CamelBehaviour>();
		List<int> anims = Record("Camel", "Anim");
		// One frame passes and Record starts empty before the list is set, so every value recorded
		// comes from the list.
		EngineHost.Step();

		// LIE_DOWN waits 1 s, plays, then waits 2 s, and STAND_UP waits 0.5 s before it plays. So
		// LIE_DOWN is set at 1 s and STAND_UP at 1 + 2 + 0.5 = 3.5 s, which is why each is absent
		// at 0.9 s and 3.4 s and present at 1.1 s and 3.7 s.
		camel.SetAnimsList(new List<AnimInfo> { new AnimInfo(CamelBehaviour.LIE_DOWN, 1f, 2f), new AnimInfo(CamelBehaviour.STAND_UP, 0.5f) });
		camel.PlayAnimList();
		EngineHost.Run(0.9f);
		Assert.Empty(anims);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { CamelBehaviour.LIE_DOWN }, anims);
		EngineHost.Run(2.3f);
		Assert.Equal(new[] { CamelBehaviour.LIE_DOWN }, anims);
		EngineHost.Run(0.3f);
		Assert.Equal(new[] { CamelBehaviour.LIE_DOWN, CamelBehaviour.STAND_UP }, anims);
	}
}
