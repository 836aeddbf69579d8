// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour. Objects live in the simulated scene that EngineHost runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) => EngineHost.Destroy(o);
		/// <summary>
		/// A child object here marks its whole root as kept, where Unity's DontDestroyOnLoad
		/// accepts only root objects and warns for any other.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		/// <summary>
		/// Only a GameObject can be copied: passing a component throws InvalidCastException here,
		/// unlike Unity, which copies the component's object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) => ((GameObject)original).Clone(null, true);

		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		internal static T[] FindObjectsOfTypeAll<T>() => EngineHost.objects.SelectMany(g => g.GetComponents<T>()).ToArray();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type t) {
			foreach (GameObject go in EngineHost.objects.ToList())
				if (go.activeInHierarchy) { Component c = go.GetComponent(t); if (c != null) return c; }
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, isAsset;
		private bool active = true;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset) {
			this.name = name;
			isAsset = asset;
			components.Add(new Transform { gameObject = this });
			if (!asset) EngineHost.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivation tells the host nothing, so no OnDisable runs, unlike Unity, which calls
		/// OnDisable on the object's enabled scripts when it is deactivated.
		/// </summary>
		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			if (value) EngineHost.Activate(this, true);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			if (t == typeof(Transform)) return transform;
			if (typeof(Transform).IsAssignableFrom(t)) {
				Transform old = transform, tr = (Transform)Activator.CreateInstance(t, true);
				tr.gameObject = this;
				tr.Replace(old);
				components[0] = tr;
				return tr;
			}
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			if (!isAsset) EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		private static void Collect<T>(GameObject go, bool all, List<T> list) {
			if (!all && !go.activeInHierarchy && !go.isAsset) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, all, list);
		}

		/// <summary>Calls the method on every script of the object, as animation events reach them.</summary>
		public void SendMessage(string methodName) {
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
				EngineHost.FindMethod(b.GetType(), methodName)?.Invoke(b, null);
		}

		public static GameObject Find(string path) {
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.objects)
				if (go.activeInHierarchy && go.name == parts[^1] && Matches(go.transform.parent, parts, parts.Length - 2, path.StartsWith("/")))
					return go;
			return null;
		}
		private static bool Matches(Transform t, string[] parts, int i, bool rooted) {
			if (i < 0) return !rooted || t == null;
			return t != null && t.name == parts[i] && Matches(t.parent, parts, i - 1, rooted);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

		// Deep copy, named "Name(Clone)" at the root; references inside the copied tree are pointed at the copies.
		internal GameObject Clone(Transform parent, bool root) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(parent, map);
			if (root) copy.name = name + "(Clone)";
			// Only fields that directly hold an Object are pointed at the copies, and lists and
			// arrays stay shared with the original through MemberwiseClone, whereas Unity's
			// Instantiate gives serialized collections new instances and remaps references inside
			// them.
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform))
					foreach (FieldInfo f in AllFields(c.GetType()))
						if (f.GetValue(c) is Object r && map.TryGetValue(r, out Object m)) f.SetValue(c, m);
			EngineHost.Activate(copy, false);
			return copy;
		}
		private GameObject CloneTree(Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			map[this] = copy;
			if (transform is RectTransform) copy.AddComponent(transform.GetType());
			copy.transform.CopyFrom(transform);
			map[transform] = copy.transform;
			if (parent != null) copy.transform.SetParent(parent, false);
			foreach (Component c in components.Skip(1)) {
				Component cc = c.CloneComponent();
				cc.gameObject = copy;
				copy.components.Add(cc);
				if (cc is MonoBehaviour b) EngineHost.behaviours.Add(b);
				map[c] = cc;
			}
			foreach (Transform child in transform.children.ToList()) child.gameObject.CloneTree(copy.transform, map);
			return copy;
		}

		internal static IEnumerable<FieldInfo> AllFields(Type t) {
			for (; t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		internal virtual Component CloneComponent() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		public bool enabled {
			get => isEnabled;
			// Only a change from disabled to enabled reaches the host, so disabling calls no
			// OnDisable, unlike Unity, which calls it whenever an active script is disabled.
			set { bool was = isEnabled; isEnabled = value; if (value && !was) EngineHost.Enabled(this); }
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
			return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.method == methodName);
		public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.Holds(routine));
		public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
		public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time });
		public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);

		internal override Component CloneComponent() {
			MonoBehaviour c = (MonoBehaviour)base.CloneComponent();
			c.awoken = c.started = false;
			return c;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal virtual void CopyFrom(Transform t) {
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
		}

		internal void Replace(Transform t) {
			CopyFrom(t);
			parentTransform = t.parentTransform;
			children = t.children;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(t)] = this;
			foreach (Transform c in children) c.parentTransform = this;
		}

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetAsFirstSibling() { if (parentTransform != null) { parentTransform.children.Remove(this); parentTransform.children.Insert(0, this); } }
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			if (p != null && !EngineHost.building) EngineHost.Activate(gameObject, false);
		}

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 target) { if ((target - position).magnitude > 1e-5f) rotation = Quaternion.LookRotation(target - position); }
	}
}
