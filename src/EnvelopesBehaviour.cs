/*
 * randomParticleRotation adds a random turn of up to 360 degrees about each flagged axis whenever
 * its object is enabled. EnvelopesBehaviour stacks the numbered card holders under its object
 * along local z at Start. It shows or hides the whole object by scale, and ShowAnim rotates each
 * holder about z to open or close the fan.
 */
using UnityEngine;
using System.Collections.Generic;

public class randomParticleRotation : MonoBehaviour
{
		public bool x = false;
		public bool y = false;
		public bool z = false;

		void OnEnable ()
		{
				// Angles are added rather than set, so each enable turns the object further from
				// where it already was.
				if (x)
						transform.localEulerAngles += new Vector3 (Random.value * 360, 0, 0);
				if (y)
						transform.localEulerAngles += new Vector3 (0, Random.value * 360, 0);
				if (z)
						transform.localEulerAngles += new Vector3 (0, 0, Random.value * 360);
		}
}

public class EnvelopesBehaviour: MonoBehaviour
{
		//CONSTANTS
		private const float OFFSET_POS = 0.048f;
		private const float STAR_ANGLE = 88f;
		private const float OFFSET_ANGLE = 25f;
		public const float TIME_ANIM_CARD = 1f;
		public const float TIME_SHOW = 0.2f;

		/// <summary>
		/// Static, so it holds the child count of whichever EnvelopesBehaviour loaded last.
		/// </summary>
		private static int NUM_CARDS;

		//STATIC REFERENCE
		private static EnvelopesBehaviour instance;

		private Vector3 showScale;

		private List<GameObject> listCenters;

		//////////////
		/// MONO
		//////////////
		void Start ()
		{
				instance = this;

				//LOAD ALL CARDS
				LoadComponents ();

				//INIT --> HIDE
				Show (false, false);
		}

		//////////////
		public static EnvelopesBehaviour GetInstance ()
		{
				return instance;
		}

		//////////////
		private void LoadComponents ()
		{
				showScale = gameObject.transform.localScale;

				NUM_CARDS = gameObject.transform.childCount;

				listCenters = new List<GameObject> ();
				for (int i = 0; i<NUM_CARDS; i++) {
						// Children must be named "0" to childCount-1, directly under this object;
						// a missing name makes Find return null and the next line throw.
						GameObject center = GameObject.Find (gameObject.name + "/" + i);
						center.transform.localRotation = Quaternion.identity;

						Vector3 newPos = Vector3.zero;
						// For example, holder 3 sits at 3 × 0.048 = 0.144 along local z.
						newPos.z += i * OFFSET_POS;
						center.transform.localPosition = newPos;

						listCenters.Add (center);
				}
		}

		//////////////
		public void Show (bool show, bool withAnim)
		{
				Vector3 targetScale = Vector3.zero;
				if (show) {
						targetScale = showScale;
				}

				if (withAnim) {
						Go.killAllTweensWithTarget (gameObject.transform);
						Go.to (gameObject.transform, TIME_SHOW, new GoTweenConfig ()
								.scale (targetScale));
				} else {
						gameObject.transform.localScale = targetScale;
				}
		}

		//////////////
		public void ShowAnim (bool showHide, bool withAnim)
		{
				for (int i = 0; i < listCenters.Count; i++) {
						Quaternion targetRot = Quaternion.identity;
						if (showHide) {
								// Each holder opens 25 degrees less than the one before: holder 0
								// sits at 88, holder 1 at 63 and holder 4 at -12.
								targetRot = Quaternion.Euler (0, 0, STAR_ANGLE - (OFFSET_ANGLE * i));
						}
						Go.killAllTweensWithTarget (listCenters [i].transform);

						if (withAnim) {
								Go.to (listCenters [i].transform, TIME_ANIM_CARD, new GoTweenConfig ()
										.localRotation (targetRot));
						} else {
								listCenters [i].transform.localRotation = targetRot;
						}
				}
		}
}
