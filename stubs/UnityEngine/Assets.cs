// Stand-in for the Unity engine's assets: Resources (the Resources/ folder beside the assembly),
// AssetBundle (a zip archive), the stand-in prefab format, TextAsset, Sprite, Texture2D, AudioClip,
// Material. Images are not decoded: a placeholder named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture2D : Object { }

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class Material : Object
	{
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private HashSet<string> keywords = new HashSet<string>();
		public Color color = Color.white;
		public int renderQueue = -1;

		public Material(Material source) {
			name = source.name; color = source.color; renderQueue = source.renderQueue;
			floats = new Dictionary<string, float>(source.floats); keywords = new HashSet<string>(source.keywords);
		}
		internal Material(string name) { this.name = name; }

		public void SetFloat(string property, float value) => floats[property] = value;
		public void SetInt(string property, int value) => floats[property] = value;
		public void EnableKeyword(string keyword) => keywords.Add(keyword);
		public void DisableKeyword(string keyword) => keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type) {
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f)) {
				Object o = LoadFile(file, type);
				if (o != null) return o;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => LoadFile(f, typeof(T)) as T).Where(o => o != null).ToArray();
		}

		/// <summary>
		/// Frees nothing and returns an operation that is already done. The Resources cache keeps
		/// every loaded asset until EngineHost.Reset clears it, where Unity would unload assets
		/// that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		private static Object LoadFile(string file, Type type) {
			string key = file + "|" + type;
			if (!cache.TryGetValue(key, out Object o)) {
				o = AssetLoader.Make(Path.GetFileName(file), () => File.ReadAllBytes(file), type);
				if (o != null) cache[key] = o;
			}
			return o;
		}
	}

	internal static class AssetLoader
	{
		// One asset from a file name and its bytes, or null where the file is not of the asked type.
		internal static Object Make(string fileName, Func<byte[]> read, Type type) {
			string ext = Path.GetExtension(fileName).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(fileName);
			Object o = null;
			switch (ext) {
				case ".txt": case ".json": case ".xml": case ".csv":
					o = new TextAsset { text = System.Text.Encoding.UTF8.GetString(read()) };
					break;
				case ".png": case ".jpg": case ".jpeg":
					o = type == typeof(Texture2D) ? new Texture2D() : new Sprite();
					break;
				case ".wav": case ".mp3": case ".ogg":
					o = new AudioClip { length = WavLength(read()) };
					break;
				case ".mat":
					o = new Material(name);
					break;
				case ".prefab":
					o = Prefab.Parse(System.Text.Encoding.UTF8.GetString(read()));
					break;
			}
			if (o == null || !type.IsInstanceOfType(o)) return null;
			o.name = name;
			return o;
		}

		/// <summary>
		/// Only a RIFF file with a data chunk gets a length: its data bytes over the header's byte
		/// rate, so 88200 data bytes at 44100 bytes a second give 2 seconds. Mp3, ogg and any other
		/// file report 0, where Unity reports the clip's real length.
		/// </summary>
		private static float WavLength(byte[] b) {
			if (b.Length < 44 || System.Text.Encoding.ASCII.GetString(b, 0, 4) != "RIFF") return 0f;
			int byteRate = BitConverter.ToInt32(b, 28);
			for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
				if (System.Text.Encoding.ASCII.GetString(b, i, 4) == "data")
					return byteRate > 0 ? (float)BitConverter.ToInt32(b, i + 4) / byteRate : 0f;
			return 0f;
		}
	}

	/// <summary>
	/// The stand-in prefab format: one object a line, the root first, "Path/From/Root [Component ...]",
	/// components by type name (UnityEngine, UI, project and plug-in types).
	/// </summary>
	public static class Prefab
	{
		private static Dictionary<string, Type> types;

		/// <summary>Builds the objects as an asset, outside the scene: Instantiate puts a copy in the scene.</summary>
		public static GameObject Parse(string text) => Build(text, true);

		/// <summary>Host: builds the objects in the current scene, where a line without '/' starts another root; returns the first root.</summary>
		public static GameObject Create(string text) {
			List<GameObject> roots = new List<GameObject>();
			EngineHost.building = true;
			try {
				Build(text, false, roots);
			} finally {
				EngineHost.building = false;
			}
			foreach (GameObject go in roots) EngineHost.Activate(go, false);
			return roots[0];
		}

		private static GameObject Build(string text, bool asset, List<GameObject> roots = null) {
			GameObject root = null;
			Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
			foreach (string raw in text.Split('\n')) {
				string[] words = raw.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				string path = words[0];
				int slash = path.LastIndexOf('/');
				GameObject go = new GameObject(path.Substring(slash + 1), asset);
				if (root == null) root = go;
				if (slash > 0) go.transform.SetParent(byPath[path.Substring(0, slash)].transform, false);
				else roots?.Add(go);
				byPath[path] = go;
				foreach (string comp in words.Skip(1)) go.AddComponent(FindType(comp));
			}
			return root;
		}

		private static Type FindType(string name) {
			if (types == null) {
				types = new Dictionary<string, Type>();
				// The scripts' assembly may not be loaded yet: load those beside this one.
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) {
					try { System.Reflection.Assembly.Load(System.Reflection.AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
				}
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (Type t in SafeTypes(a))
						if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !types.ContainsKey(t.Name)) types[t.Name] = t;
			}
			if (types.TryGetValue(name, out Type found)) return found;
			throw new ArgumentException("Prefab: unknown component type <" + name + ">");
		}

		private static Type[] SafeTypes(System.Reflection.Assembly a) {
			try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundle : Object
	{
		private Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
		private List<Object> loaded = new List<Object>();

		public static AssetBundle LoadFromFile(string path) {
			try {
				AssetBundle ab = new AssetBundle { name = Path.GetFileName(path) };
				using (ZipArchive zip = ZipFile.OpenRead(path))
					foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name != "")) {
						using (MemoryStream m = new MemoryStream()) { e.Open().CopyTo(m); ab.entries[e.FullName] = m.ToArray(); }
					}
				return ab;
			} catch (Exception e) when (e is InvalidDataException || e is IOException) {
				Debug.LogError("Failed to read data for the AssetBundle '" + path + "'.");
				return null;
			}
		}

		public string[] GetAllAssetNames() => entries.Keys.Select(k => k.ToLowerInvariant()).ToArray();

		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		public Object LoadAsset(string name, Type type) {
			// Only an entry's full path in the archive matches, ignoring case; Unity also finds an
			// asset by its short name.
			KeyValuePair<string, byte[]> e = entries.FirstOrDefault(k => string.Equals(k.Key, name, StringComparison.OrdinalIgnoreCase));
			if (e.Key == null) return null;
			Object o = AssetLoader.Make(Path.GetFileName(e.Key), () => e.Value, type);
			if (o != null) loaded.Add(o);
			return o;
		}
		/// <summary>
		/// Loads at once, so the request is already done, with its asset set, when it is returned;
		/// in Unity it completes in a later frame.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { asset = LoadAsset(name, type) };

		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) foreach (Object o in loaded) o.destroyed = true;
			entries.Clear();
			destroyed = true;
		}
	}

	public static class Caching
	{
		/// <summary>
		/// Clears nothing and always returns true, where Unity empties its cache of downloaded
		/// asset bundles.
		/// </summary>
		public static bool ClearCache() => true;
	}
}
