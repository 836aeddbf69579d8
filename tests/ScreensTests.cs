/*
 * Drives the Instructions scene and the route map scene. Open loads a scene and runs one frame
 * before any check. The Instructions tests check the four slides: their text, image and button
 * scale, changes by button and by swipe, and the exit, escape and access buttons. The route map
 * tests set the route type and current bundle key first, then check which points and paths light
 * up and which scene a press opens.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Instructions slideshow and the route map (SelectionPointPath).</summary>
public class ScreensTests : TestHost {

	private static void Open(string scene) {
		Utils.LoadNextScene(scene);
		EngineHost.Step();
	}

	private static string Title => TextOf("InfoTitle");

	/// <summary>
	/// The current slide's button is at scale 1.5 and the others at 1.
	/// </summary>
	private static float SlideButtonScale(int i) => GameObject.Find("SlidesListButtons/" + i).transform.localScale.x;

	[Fact]
	public void InstructionsShowFourSlidesWithTheirButtons() {
		Open("Instructions");

		Assert.Equal(4, GameObject.Find("SlidesListButtons").transform.childCount);
		Assert.Equal("Choose a scene", Title);
		Assert.Equal("Press one of the menu buttons to open its scene.", TextOf("InfoText"));
		Assert.Equal("0", Find<Image>("InfoImage").overrideSprite.name);
		Assert.Equal(1.5f, SlideButtonScale(0));

		Host.Press("SlidesListButtons/2");
		// At 0.2 s the old title still shows; by 0.7 s slide 2 has replaced it.
		EngineHost.Run(0.2f);
		Assert.Equal("Choose a scene", Title);
		EngineHost.Run(0.5f);
		Assert.Equal("Watch the show", Title);
		Assert.Equal("2", Find<Image>("InfoImage").overrideSprite.name);
		Assert.Equal(1f, Find<CanvasGroup>("InfoInstructions").alpha);
		Assert.Equal(1.5f, SlideButtonScale(2));
		Assert.Equal(1f, SlideButtonScale(0));
	}

	[Fact]
	public void SwipesGoToTheNextAndPreviousSlidesWrappingAtBothEnds() {
		Open("Instructions");
		EngineHost.Run(0.5f);

		// Left goes to the next slide and right to the previous one. From slide 0, right wraps to
		// the last of the four slides, and left from it returns to slide 0.
		Swipe("left");
		Assert.Equal("Point at the picture", Title);
		Swipe("right");
		Swipe("right");
		Assert.Equal("Follow the route", Title);
		Swipe("left");
		Assert.Equal("Choose a scene", Title);
		// An upward swipe leaves the slide as it is.
		Swipe("up");
		Assert.Equal("Choose a scene", Title);
	}

	private static void Swipe(string direction) {
		Host.Swipe(direction);
		// One second lets each slide change finish before the title is read.
		EngineHost.Run(1f);
	}

	[Fact]
	public void InstructionsExitEscapeAndAccessButtons() {
		Open("Instructions");

		// Only four access buttons exist, numbered 0 to 3, so 4 is absent.
		Assert.Null(GameObject.Find("GUIAccessOtherPoints/4"));
		Host.Press("ExitButton");
		EngineHost.Step();
		Assert.Equal("Start", Scene);

		Open("Instructions");
		// Escape is held for one frame and released for another before the scene is checked.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
		EngineHost.Step();
		Assert.Equal("Start", Scene);

		Open("Instructions");
		Host.Press("GUIAccessOtherPoints/0");
		Assert.True(EngineHost.RunUntil(() => Scene == "CatalogueAR", 1f));
	}

	[Fact]
	public void RouteMapLightsTheReachedPointsAndOpensThem() {
		// Santa route with key 3_2: points up to index 2 are lit, and point 3 is dark and cannot
		// be pressed.
		Utils.TYPE_PATH = Utils.SANTACLAUS_NAME;
		Utils.ASSETBUNDLE_DOWNLOAD = "3_2";
		Open("SelectionPointPath");

		Assert.Equal("SantaClaus_icon", Find<Image>("UpperIcon").overrideSprite.name);
		Assert.Equal(1f, Find<CanvasGroup>("SantaClaus").alpha);
		Assert.Equal(0f, Find<CanvasGroup>("WiseMen").alpha);
		Assert.Equal("Press a stop to see it.", TextOf("Explanation2_SantaClaus"));
		Assert.Equal(1f, Find<Image>("SantaClaus/Points/2").color.a);
		Assert.Equal(1f, Find<Image>("SantaClaus/Points/0").color.a);
		Assert.Equal(0f, Find<Image>("SantaClaus/Points/3").color.a);
		Assert.False(Find<Button>("SantaClaus/Points/3").interactable);

		EngineHost.Run(0.5f);
		// Point 1 pulses above 1.4, and path 0-1 is about half filled at 0.5 s.
		Assert.True(GameObject.Find("SantaClaus/Points/1").transform.localScale.x > 1.4f);
		Assert.InRange(Find<Image>("SantaClaus/Paths/0-1").fillAmount, 0.4f, 0.6f);
		Assert.Equal(0f, Find<Image>("SantaClaus/Paths/1-2").fillAmount);
		EngineHost.Run(1.6f);
		// By 2.1 s the paths to point 2 are full and the path beyond it is empty.
		Assert.Equal(1f, Find<Image>("SantaClaus/Paths/0-1").fillAmount);
		Assert.Equal(1f, Find<Image>("SantaClaus/Paths/1-2").fillAmount);
		Assert.Equal(0f, Find<Image>("SantaClaus/Paths/2-3").fillAmount);
		// Enabled again, a pulsing point starts over from its own scale.
		GUIEntirePathPoints.GetInstance().SetPointsListEnable(new System.Collections.Generic.List<int> { 2, 1, 0 });
		Assert.Equal(Vector3.one, GameObject.Find("SantaClaus/Points/1").transform.localScale);

		// A disabled point leaves the scene as it is.
		Host.Press("SantaClaus/Points/3");
		EngineHost.Step();
		Assert.Equal("SelectionPointPath", Scene);
		Host.Press("SantaClaus/Points/1");
		EngineHost.Step();
		Assert.Equal("SantaClausAR", Scene);
		// The opened bundle key is the route number and the point index: 3_1.
		Assert.Equal("3_1", Utils.ASSETBUNDLE_DOWNLOAD);
	}

	[Fact]
	public void RouteMapExitReturnsToTheRoutesARScene() {
		// Wise Men route with key 1_0: the Santa route is hidden, and exit leads to WiseMenAR.
		Utils.TYPE_PATH = Utils.WISEMEN_NAME;
		Utils.ASSETBUNDLE_DOWNLOAD = "1_0";
		Open("SelectionPointPath");

		Assert.Equal(0f, Find<CanvasGroup>("SantaClaus").alpha);
		Host.Press("ExitButton");
		EngineHost.Step();
		Assert.Equal("WiseMenAR", Scene);
	}
}
