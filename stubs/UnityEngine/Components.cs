// Stand-in for the Unity engine's built-in components: renderers, particles, Animator, AudioSource,
// Camera (a plain pinhole camera), BoxCollider and Physics.Raycast. Nothing is drawn or heard; each
// keeps the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] mats = new Material[0];
		public bool enabled = true;
		public Material material {
			get => mats.FirstOrDefault();
			set => mats = new[] { value };
		}
		public Material[] materials { get => mats; set => mats = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		private bool emitting = true;
		public bool isPlaying { get; private set; } = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public EmissionModule emission => new EmissionModule(this);

		public struct EmissionModule
		{
			private ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get => system.emitting; set => system.emitting = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>Stand-in only: the length the current state reports, in seconds.</summary>
		public float stateLength = 1f;
		public float speed = 1f;
		public int layerCount = 1;
		private float[] layerWeights = new float[8];
		public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
		/// <summary>
		/// The layer is ignored and every layer reports the one stateLength, unlike Unity, which
		/// reports that layer's current state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { length = stateLength };

		internal override Component CloneComponent() {
			Animator a = (Animator)base.CloneComponent();
			a.parameters = new Dictionary<string, object>(parameters);
			a.layerWeights = (float[])layerWeights.Clone();
			return a;
		}
	}

	public class AudioSource : Behaviour
	{
		private bool playing;
		private float startedAt;
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		/// <summary>A clip stops by itself after its length unless it loops; a clip of unknown length plays until stopped.</summary>
		public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.time - startedAt < clip.length);
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main {
			get {
				// Does not check that the Camera is enabled, unlike Unity, which takes the first
				// enabled camera tagged MainCamera.
				GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null);
				return go?.GetComponent<Camera>();
			}
		}

		/// <summary>A pinhole camera looking down its forward axis over the whole screen.</summary>
		public Ray ScreenPointToRay(Vector3 p) {
			float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float x = (p.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height;
			float y = (p.y / Screen.height * 2 - 1) * h;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}

	public class Light : Behaviour { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		/// <summary>
		/// Only the collider is filled in; Unity's hit also gives the point, normal and distance.
		/// </summary>
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled BoxCollider on an active object that the ray crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = default;
			float best = float.MaxValue;
			foreach (GameObject go in EngineHost.objects.Where(g => g.activeInHierarchy))
				foreach (BoxCollider box in go.GetComponents<BoxCollider>().Where(b => b.enabled)) {
					Transform t = box.transform;
					Vector3 o = t.InverseTransformPoint(ray.origin);
					Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
					Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
					if (!Slab(o.x, d.x, min.x, max.x, out float n1, out float f1) ||
						!Slab(o.y, d.y, min.y, max.y, out float n2, out float f2) ||
						!Slab(o.z, d.z, min.z, max.z, out float n3, out float f3)) continue;
					float near = Math.Max(n1, Math.Max(n2, n3)), far = Math.Min(f1, Math.Min(f2, f3));
					if (near > far || far < 0) continue;
					float dist = Math.Max(near, 0);
					if (dist < best) {
						best = dist;
						hit = new RaycastHit { collider = box };
					}
				}
			return hit.collider != null;
		}

		private static bool Slab(float o, float d, float min, float max, out float near, out float far) {
			near = float.MinValue; far = float.MaxValue;
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			near = Math.Min(a, b); far = Math.Max(a, b);
			return true;
		}
	}
}

namespace UnityEngine
{
	// Android-only calls: nothing happens off a device.
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public T GetStatic<T>(string fieldName) => default;
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
