using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine and the scripts keep static state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the host as the example does: a fresh engine, a device folder and a bundle server of the test's own.</summary>
public abstract class TestHost : IDisposable {

	protected readonly string dataPath = Temp();
	protected readonly string serverFolder = Temp();
	protected readonly int port = FreePort();
	private BundleServer server;

	protected TestHost() {
		EngineHost.Reset();
		Utils.ASSETBUNDLE_DOWNLOAD = Utils.NAME_SCENE_COMPS = Utils.TYPE_PATH = string.Empty;
		Loader.existsAB = false;
		Loader.wwwRequest = null;
		Application.systemLanguage = SystemLanguage.English;
		Host.Configure("http://127.0.0.1:" + port + "/", dataPath);
		SceneManager.sceneLoaded += Host.BuildScene;
	}

	public void Dispose() {
		server?.Dispose();
	}

	protected void StartServer() {
		server = new BundleServer(serverFolder, port);
	}

	protected static string Scene => SceneManager.GetActiveScene().name;

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	protected static string TextOf(string name) => Find<Text>(name).text;

	/// <summary>What the engine and the host print while the action runs.</summary>
	protected static string Output(Action action) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}

	/// <summary>A bundle in the stand-in format: a zip whose entries are the asset paths.</summary>
	protected static void WriteBundle(string file, params (string path, object content)[] assets) {
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create)) {
			foreach ((string path, object content) in assets) {
				byte[] bytes = content as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)content);
				using (Stream s = zip.CreateEntry(path).Open()) s.Write(bytes, 0, bytes.Length);
			}
		}
	}

	/// <summary>A WAV header that tells a clip of the given seconds (8000 bytes a second).</summary>
	protected static byte[] Wav(float seconds) {
		byte[] b = new byte[44];
		System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(b, 0);
		System.Text.Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(b, 8);
		BitConverter.GetBytes(16).CopyTo(b, 16);
		BitConverter.GetBytes(8000).CopyTo(b, 28);
		System.Text.Encoding.ASCII.GetBytes("data").CopyTo(b, 36);
		BitConverter.GetBytes((int)(seconds * 8000)).CopyTo(b, 40);
		return b;
	}

	private static string Temp() {
		string dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	private static int FreePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}
}
