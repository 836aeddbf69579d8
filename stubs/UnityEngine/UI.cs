// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and
// RectTransform, Canvas, CanvasGroup: the state the scripts set and read, nothing drawn. The host
// clicks a button by invoking its onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
		internal override void CopyFrom(Transform t) {
			base.CopyFrom(t);
			if (t is RectTransform r) sizeDelta = r.sizeDelta;
		}
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite, overrideSprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
		internal override Component CloneComponent() {
			Button b = (Button)base.CloneComponent();
			b.onClick = new ButtonClickedEvent();
			return b;
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		private static EventSystem none = new EventSystem();
		public static EventSystem current => Object.FindObjectOfType<EventSystem>() ?? none;
		/// <summary>No UI is drawn, so no UI object is ever under a point.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
	}

	public class PointerEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult { }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static Scene active;
		/// <summary>Raised when a load takes effect, after the old scene's objects are gone: the host builds the new ones then.</summary>
		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => active;
		/// <summary>Takes effect at the next frame.</summary>
		public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

		internal static void Loaded(string sceneName) {
			active = new Scene { name = sceneName };
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}

		internal static void Reset() {
			active = new Scene { name = "" };
			sceneLoaded = null;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
