using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The Instructions slideshow and the route map (SelectionPointPath).</summary>
public class ScreensTests : TestHost {

	private const string INSTRUCTIONS = @"
Canvas RectTransform Canvas
Canvas/GUIBlackPanel RectTransform CanvasGroup Image GUIBlackPanel
Canvas/GUIInstructions RectTransform GUIInstructions ControllerInstructions SwipeGestureTouch
Canvas/GUIInstructions/InfoInstructions RectTransform CanvasGroup
Canvas/GUIInstructions/InfoInstructions/InfoImage RectTransform Image
Canvas/GUIInstructions/InfoInstructions/InfoText RectTransform Text
Canvas/GUIInstructions/InfoInstructions/InfoTitle RectTransform Text
Canvas/GUIInstructions/SlidesListButtons RectTransform
Canvas/GUIInstructions/ExitButton RectTransform Image Button
Canvas/GUIInstructions/GUIAccessOtherPoints RectTransform
Canvas/GUIInstructions/GUIAccessOtherPoints/0 RectTransform Image Button
Canvas/GUIInstructions/GUIAccessOtherPoints/4 RectTransform Image Button";

	private const string ROUTE_MAP = @"
Canvas RectTransform Canvas
Canvas/GUIEntirePathPoints RectTransform GUIEntirePathPoints
Canvas/GUIEntirePathPoints/UpperIcon RectTransform Image
Canvas/GUIEntirePathPoints/ExitButton RectTransform Image Button
Canvas/GUIEntirePathPoints/Explanation1 RectTransform Text
Canvas/GUIEntirePathPoints/Explanation2 RectTransform Text
Canvas/GUIEntirePathPoints/SantaClaus RectTransform CanvasGroup
Canvas/GUIEntirePathPoints/SantaClaus/Points RectTransform
Canvas/GUIEntirePathPoints/SantaClaus/Points/0 RectTransform Image
Canvas/GUIEntirePathPoints/SantaClaus/Points/1 RectTransform Image
Canvas/GUIEntirePathPoints/SantaClaus/Points/2 RectTransform Image
Canvas/GUIEntirePathPoints/SantaClaus/Points/3 RectTransform Image
Canvas/GUIEntirePathPoints/SantaClaus/Paths RectTransform
Canvas/GUIEntirePathPoints/SantaClaus/Paths/0-1 RectTransform Image
Canvas/GUIEntirePathPoints/SantaClaus/Paths/1-2 RectTransform Image
Canvas/GUIEntirePathPoints/SantaClaus/Paths/2-3 RectTransform Image
Canvas/GUIEntirePathPoints/WiseMen RectTransform CanvasGroup
Canvas/GUIEntirePathPoints/WiseMen/Points RectTransform
Canvas/GUIEntirePathPoints/WiseMen/Points/0 RectTransform Image
ControllerEntirePathPoints ControllerEntirePathPoints";

	public ScreensTests() {
		SceneManager.sceneLoaded += (scene, mode) => {
			if (scene.name == "Instructions") Prefab.Create(INSTRUCTIONS);
			if (scene.name == "SelectionPointPath") {
				// The route's paths are drawn empty in the scene.
				foreach (Image path in Prefab.Create(ROUTE_MAP).GetComponentsInChildren<Image>())
					if (path.name.Contains("-")) path.fillAmount = 0f;
			}
		};
	}

	private static void Open(string scene) {
		Utils.LoadNextScene(scene);
		EngineHost.Step();
	}

	private static string Title => TextOf("InfoTitle");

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

		Swipe(-300);
		Assert.Equal("Point at the picture", Title);
		Swipe(300);
		Swipe(300);
		Assert.Equal("Follow the route", Title);
		Swipe(-300);
		Assert.Equal("Choose a scene", Title);
		Swipe(0, 300);
		Assert.Equal("Choose a scene", Title);
	}

	private static void Swipe(float dx, float dy = 0) {
		Input.SetTouches(new Touch { position = new Vector2(500, 500), phase = TouchPhase.Began });
		EngineHost.Step();
		Input.SetTouches(new Touch { position = new Vector2(500 + dx, 500 + dy), phase = TouchPhase.Ended });
		EngineHost.Run(1f);
	}

	[Fact]
	public void InstructionsExitEscapeAndAccessButtons() {
		Open("Instructions");

		Assert.Null(GameObject.Find("GUIAccessOtherPoints/4"));
		Host.Press("ExitButton");
		EngineHost.Step();
		Assert.Equal("Start", Scene);

		Open("Instructions");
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
		Assert.True(GameObject.Find("SantaClaus/Points/1").transform.localScale.x > 1.4f);
		Assert.InRange(Find<Image>("SantaClaus/Paths/0-1").fillAmount, 0.4f, 0.6f);
		Assert.Equal(0f, Find<Image>("SantaClaus/Paths/1-2").fillAmount);
		EngineHost.Run(1.6f);
		Assert.Equal(1f, Find<Image>("SantaClaus/Paths/0-1").fillAmount);
		Assert.Equal(1f, Find<Image>("SantaClaus/Paths/1-2").fillAmount);
		Assert.Equal(0f, Find<Image>("SantaClaus/Paths/2-3").fillAmount);

		Host.Press("SantaClaus/Points/3");
		EngineHost.Step();
		Assert.Equal("SelectionPointPath", Scene);
		Host.Press("SantaClaus/Points/1");
		EngineHost.Step();
		Assert.Equal("SantaClausAR", Scene);
		Assert.Equal("3_1", Utils.ASSETBUNDLE_DOWNLOAD);
	}

	[Fact]
	public void RouteMapExitReturnsToTheRoutesARScene() {
		Utils.TYPE_PATH = Utils.WISEMEN_NAME;
		Utils.ASSETBUNDLE_DOWNLOAD = "1_0";
		Open("SelectionPointPath");

		Assert.Equal(0f, Find<CanvasGroup>("SantaClaus").alpha);
		Host.Press("ExitButton");
		EngineHost.Step();
		Assert.Equal("WiseMenAR", Scene);
	}
}
