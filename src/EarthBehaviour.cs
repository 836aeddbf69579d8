/*
 * Shows or hides this object by scale and highlights one named child point on it, and keeps a
 * static instance that other code reaches through GetInstance. SetAttrs should come first:
 * Show(true, …) reads the stored target scale, and StartShowPoint looks the point up by the stored
 * name. At Start, every child Image's CanvasGroup is made transparent and the object is collapsed
 * at once. StartShowPoint fades the point's CanvasGroup in or out and, when starting, configures a
 * pulse between the point's recorded scale and five times that.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EarthBehaviour : MonoBehaviour
{
		/// <summary>
		/// Set in Start, so it stays null until a Start has run, and a later-started EarthBehaviour
		/// replaces it.
		/// </summary>
		private static EarthBehaviour instance;

		public const float TIME_ANIM = 0.20f;
		private const float OFFSET_SCALE_POINT = 5f;

		private string namePoint;
		/// <summary>
		/// Factor used by Show(true, …); it stays 0 unless SetAttrs has set it.
		/// </summary>
		private float targetScale;
		// Each point's scale before its first pulse
		private Dictionary<Transform, Vector3> scalesPoints = new Dictionary<Transform, Vector3> ();

		//////////////
		/// MONO
		//////////////
		void Start ()
		{
				instance = this;

				//INIT POINTS --> HIDDEN
				InitPoints ();

				Show (false, false);
		}

		//////////////
		private void InitPoints ()
		{
				//IMAGES HAVE ATTACHED CANVAS_GROUP
				foreach (Image image in GetComponentsInChildren<Image> ()) {
						// Every child Image needs a CanvasGroup; otherwise this line throws and
						// Start stops before the initial hide.
						image.gameObject.GetComponent<CanvasGroup> ().alpha = 0f;
				}
		}

		//////////////
		public static EarthBehaviour GetInstance ()
		{
				return instance;
		}

		//////////////
		public void SetAttrs (string namePoint, float targetScale)
		{
				this.namePoint = namePoint;
				this.targetScale = targetScale;
		}

		//////////////
		public void Show (bool show, bool withAnim, System.Action finishAction = null)
		{
				Vector3 targetScale = Utils.GetScale (0.0000001f);
				if (show) {
						targetScale = Utils.GetScale (this.targetScale);
				}

				if (withAnim) {
						AudioManager.GetInstance ().PlayAudioByKey ("Star", "bip", false, false, 1f, 1f);

						Go.killAllTweensWithTarget (gameObject.transform);
						Go.to (gameObject.transform, TIME_ANIM, new GoTweenConfig ()
								.scale (targetScale)
								.onComplete (delegate (AbstractGoTween obj) {
										// finishAction runs when the tween completes, or at once
										// in the branch without animation, so callers can chain on
										// either path.
										if (finishAction != null) {
												finishAction ();
										}
								}));
				} else {
						gameObject.transform.localScale = targetScale;

						if (finishAction != null) {
								finishAction ();
						}
				}
		}

		//////////////
		public void StartShowPoint (bool startStop)
		{
				// The point is found by hierarchy path, so it must be a direct child named exactly
				// namePoint: object "Earth" with point "P1" gives "Earth/P1".
				GameObject point = GameObject.Find (gameObject.name + "/" + namePoint);
				if (point != null) {
						CanvasGroup cgPoint = point.GetComponent<CanvasGroup> ();
						if (cgPoint != null) {
								//KILL PREVIOUS ANIMS
								Go.killAllTweensWithTarget (cgPoint);

								//SHOW --> ALPHA & SCALE
								float alpha = 0f;
								if (startStop) {
										alpha = 1f;
								}
								Go.killAllTweensWithTarget (cgPoint);
								Go.to (cgPoint, TIME_ANIM, new GoTweenConfig ()
										.floatProp ("alpha", alpha));

								//ANIM --> SCALE
								Go.killAllTweensWithTarget (cgPoint.gameObject.transform);
								// The point goes back to its own scale, so a stopped pulse leaves it
								// as it was and a new one does not grow from an enlarged scale.
								if (!scalesPoints.ContainsKey (cgPoint.gameObject.transform)) {
										scalesPoints[cgPoint.gameObject.transform] = cgPoint.gameObject.transform.localScale;
								}
								cgPoint.gameObject.transform.localScale = scalesPoints[cgPoint.gameObject.transform];
								if (startStop) {
										// An iteration count of -1 with PingPong configures an
										// endless pulse: a point at scale 1 swings toward 5 and
										// back in 0.5 s legs, until a later call resets it above.
										Go.to (cgPoint.gameObject.transform, 0.5f, new GoTweenConfig ()
												.scale (cgPoint.gameObject.transform.localScale * OFFSET_SCALE_POINT)
												.setIterations (-1, GoLoopType.PingPong));
								}
						} else {
								Debug.LogWarning ("ERROR: " + GetType () + ": StartShowPoint(): <CanvasGroup> is not attached");
						}
				} else {
						Debug.LogWarning ("ERROR: " + GetType () + ": StartShowPoint(): <GameObject> <" + gameObject.name + "/" + namePoint + "> is NULL");
				}
		}
}
