/*
 * Runs the program's Main entry point with a server address, a data folder and bundle key 3_4,
 * followed by a list of steps. The test checks the exit code, the printed "==" lines for text,
 * audio and the shown objects, and that the steps end in the Start scene.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The example plays the user's steps in an AR scene and prints the screen, the speaker and what it is shown.</summary>
public class ExampleTests : TestHost {

	[Fact]
	public void StepsRunInTheSceneTheKeyOpens() {
		WriteBundle(Path.Combine(serverFolder, "Android", "3_4"), ("Assets/Bundles/PirineosAR.prefab", Bundles.PIRINEOS),
			("Assets/Audios/Music.mp3", Wav(60)), ("Assets/Audios/PapaNoelPirineos.wav", Wav(40)));
		StartServer();
		// Clears the engine before Main starts the run.
		EngineHost.Reset();

		// Steps: find the target, wait 3 s, tilt, show ImageTarget, press escape, show
		// Santa_Character, press exit, wait 2 s.
		string log = Output(() => Assert.Equal(0, Host.Main(new[] { "--server", "http://127.0.0.1:" + port + "/", "--data", dataPath, "--key", "3_4",
			"track", "wait", "3", "tilt", "0", "0", "-0.2", "show", "ImageTarget", "escape", "show", "Santa_Character", "press", "ExitButton", "wait", "2" })));
		Assert.Contains("== Text InfoProcess: Downloading content...", log);
		Assert.Contains("== Audio Ambient: Music", log);
		Assert.Contains("== Show ImageTarget: active, position (0.0, 0.0, 0.0), rotation (270.0, 0.0, 0.0)", log);
		// After escape, Santa's scale prints as zero.
		Assert.Contains("== Show Santa_Character: active, position (0.0, 0.0, 0.0), rotation (0.0, 0.0, 0.0), scale (0.0, 0.0, 0.0)", log);
		Assert.Equal("Start", Scene);
	}
}
