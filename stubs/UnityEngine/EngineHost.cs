// Stand-in for the Unity engine's player loop, in simulated time: EngineHost is the stand-in-only class
// the host (example/, tests) drives it with. Also coroutines, Time, Debug, Application, Input, Screen
// and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static int frame;
		internal static string pendingScene;
		internal static bool building;
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Length of one simulated frame in seconds.</summary>
		public static float frameTime = 1f / 30f;

		/// <summary>Forgets every object, scene, setting, input and clock: a fresh engine for the next test.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToList()) DestroyTree(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			frame = 0; pendingScene = null;
			Time.time = Time.deltaTime = 0;
			SceneManager.Reset();
			PlayerPrefs.DeleteAll();
			Input.Reset();
			Resources.cache.Clear();
			Random.rnd = new System.Random(0);
			Go.Reset();
		}

		/// <summary>One frame: a pending scene load, Start, Update, tweens, Invoke, coroutines, then destruction.</summary>
		public static void Step() {
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
				SceneManager.Loaded(scene);
			}
			frame++;
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			foreach (MonoBehaviour b in behaviours.ToList())
				if (!b.destroyed && !b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in behaviours.ToList())
				if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
			Go.Advance(Time.deltaTime);
			foreach (Invocation i in invokes.Where(i => Time.time >= i.at).ToList()) {
				invokes.Remove(i);
				if (!i.owner.destroyed) Guard(() => FindMethod(i.owner.GetType(), i.method).Invoke(i.owner, null));
			}
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				Advance(c);
			}
			foreach (Object o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			Input.EndFrame();
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Run(float seconds) {
			float end = Time.time + seconds - frameTime / 2;
			while (Time.time < end) Step();
		}

		/// <summary>Runs frames until the condition holds, at most the given simulated seconds; tells whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds) {
			float end = Time.time + maxSeconds;
			while (!condition()) {
				if (Time.time >= end) return false;
				Step();
			}
			return true;
		}

		internal static MethodInfo FindMethod(Type t, string name) {
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(t, name)] = m;
		}

		private static void Send(MonoBehaviour b, string message) {
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null) return;
			if (Guard(() => m.Invoke(b, null)) is IEnumerator e) StartCoroutine(b, e, null);
		}

		// As the engine does, an exception in a script is logged and the frame goes on.
		internal static object Guard(Func<object> call) {
			try {
				return call();
			} catch (Exception e) {
				if (e is TargetInvocationException t) e = t.InnerException;
				Debug.LogError("Exception: " + e);
				return null;
			}
		}

		internal static void Added(Component c) {
			if (c is MonoBehaviour b) {
				behaviours.Add(b);
				if (b.gameObject.activeInHierarchy && !building) Wake(b);
			}
		}

		internal static void Enabled(Behaviour c) {
			if (c is MonoBehaviour b && b.gameObject.activeInHierarchy && !b.gameObject.isAsset) {
				if (!b.awoken) Wake(b); else Send(b, "OnEnable");
			}
		}

		// Wakes the behaviours of an object that is now active; 'enable' when it has just been switched on.
		internal static void Activate(GameObject go, bool enable) {
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>().ToList())
				if (!b.awoken) Wake(b); else if (enable && b.enabled) Send(b, "OnEnable");
			foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject, enable);
		}

		private static void Wake(MonoBehaviour b) {
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled) Send(b, "OnEnable");
		}

		internal static void Destroy(Object o) {
			if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
		}

		internal static void DestroyNow(Object o) {
			if (o is GameObject go) {
				go.transform.parent?.children.Remove(go.transform);
				DestroyTree(go);
			} else if (o is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				Forget(c);
			} else if (o != null) {
				o.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) { c.destroyed = true; Forget(c); }
			foreach (Transform child in go.transform.children) DestroyTree(child.gameObject);
		}

		private static void Forget(Component c) {
			if (c is MonoBehaviour b) {
				behaviours.Remove(b);
				invokes.RemoveAll(i => i.owner == (object)b);
				foreach (Coroutine co in coroutines.Where(co => co.owner == (object)b).ToList()) { co.done = true; coroutines.Remove(co); }
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			Coroutine c = new Coroutine { owner = owner, method = method };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		private static void Advance(Coroutine c) {
			while (!c.done) {
				if (c.waitFor != null) {
					if (!c.waitFor()) return;
					c.waitFor = null;
				}
				IEnumerator top = c.stack.Peek();
				if (!(bool)(Guard(() => top.MoveNext()) ?? false)) {
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
					continue;
				}
				if (c.done) return;
				int f = frame;
				switch (top.Current) {
					case IEnumerator nested:
						c.stack.Push(nested);
						continue;
					case WaitForSeconds w:
						float at = Time.time + w.seconds;
						c.waitFor = () => frame > f && Time.time >= at - 1e-4f;
						break;
					case Coroutine other:
						c.waitFor = () => other.done;
						break;
					case AsyncOperation op:
						c.waitFor = () => frame > f && op.isDone;
						break;
					default:
						c.waitFor = () => frame > f;
						break;
				}
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> waitFor;
		internal bool done;
		internal bool Holds(IEnumerator e) => stack.Count > 0 && stack.Last() == e;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation is already done when it is made, unlike Unity, where isDone turns true
		/// in a later frame; a coroutine that yields one still waits one frame in Advance.
		/// </summary>
		public bool isDone { get; internal set; } = true;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public enum RuntimePlatform { LinuxEditor, Android, IPhonePlayer }

	public enum SystemLanguage { English, Spanish }

	public static class Application
	{
		private static string dataPath;
		/// <summary>
		/// Fixed answers whatever the host runs on: an editor on Linux, never mobile. Unity reports
		/// the platform that is actually running.
		/// </summary>
		public static bool isEditor => true;
		public static bool isMobilePlatform => false;
		public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
		/// <summary>The device's language; the host may set it.</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>The device folder; the host may set it, by default a folder under the temp directory.</summary>
		public static string persistentDataPath {
			get => dataPath ?? Path.Combine(Path.GetTempPath(), "unity-persistent");
			set => dataPath = value;
		}
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// Writable fields the host may set, with 1080 by 1920 as the default; Unity's are
		/// read-only and come from the device.
		/// </summary>
		public static int width = 1080, height = 1920;
		public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static bool mouseDown;
		private static Touch[] touchList = new Touch[0];

		/// <summary>
		/// The host can set this here; in Unity acceleration is read-only and comes from the
		/// device.
		/// </summary>
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => touchList;
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// Only button 0 can report a press here; every other button gives false, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		/// <summary>Host: holds or releases a key.</summary>
		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		/// <summary>Host: the touches of the next frame only.</summary>
		public static void SetTouches(params Touch[] list) => touchList = list;
		/// <summary>Host: a left click at a screen point, seen in the next frame only.</summary>
		public static void Click(Vector3 position) { mousePosition = position; mouseDown = true; }

		internal static void EndFrame() { mouseDown = false; touchList = new Touch[0]; }
		internal static void Reset() { keys.Clear(); EndFrame(); acceleration = Vector3.zero; mousePosition = Vector3.zero; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory only and lost when the process ends or EngineHost.Reset runs, unlike
		/// Unity, which saves them; only strings are kept.
		/// </summary>
		private static Dictionary<string, string> values = new Dictionary<string, string>();
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}
}
