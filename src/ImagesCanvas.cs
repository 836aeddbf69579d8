/*
 * Fades a canvas through the first CanvasGroup found under it. While StarRot(true) is in effect,
 * it also orbits every child Image around the parent's position about world up each frame. It
 * starts hidden and keeps a static instance read through GetInstance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagesCanvas : MonoBehaviour
{
		private static ImagesCanvas instance;

		public const float TIME_SHOW = 0.5f;
		private const float TIME_ROTATION = 7f;

		private CanvasGroup cgCanvas;
		private Image[] imagesList;
		private bool rotating;

		//////////////
		/// MONO
		//////////////
		void Start ()
		{
				instance = this;

				cgCanvas = GetComponentInChildren<CanvasGroup> ();
				imagesList = GetComponentsInChildren<Image> ();

				Show (false, false);
		}

		//////////////
		void Update ()
		{
				if (rotating) {
						for (int i = 0; i < imagesList.Length; i++) {
								// 20 degrees of orbit per second; the next line resets each
								// image's local rotation, so the image circles without turning.
								imagesList [i].transform.RotateAround (gameObject.transform.parent.position, Vector3.up, Time.deltaTime * 20f);
								imagesList [i].transform.localRotation = Quaternion.identity;
						}
				}
		}

		//////////////
		public static ImagesCanvas GetInstance ()
		{
				return instance;
		}

		//////////////
		public void Show (bool show, bool withAnim)
		{
				if (cgCanvas != null) {
						float alpha = 0f;
						if (show) {
								alpha = 1f;
						}
						if (withAnim) {
								Go.killAllTweensWithTarget (cgCanvas);
								Go.to (cgCanvas, TIME_SHOW, new GoTweenConfig ()
										.floatProp ("alpha", alpha));
						} else {
								cgCanvas.alpha = alpha;
						}
				} else {
						Debug.LogWarning ("ERROR: " + GetType () + ": Show(): CanvasGroup<cgCanvas> is NULL or not attached");
				}
		}

		//////////////
		/// BACKGROUND AND IMAGE
		//////////////
		public void StarRot (bool startStop)
		{
				rotating = startStop;
		}
}
