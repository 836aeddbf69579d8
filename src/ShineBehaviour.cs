/*
 * Spins its object about local z at 20 degrees per second from Start onward. It offers two
 * effects: a 2 s move to the FinalPosShine object and a 3 s growth to FINAL_SCALE. Each effect
 * plays the Star audio and then stops it.
 */
using UnityEngine;
using System.Collections;

public class ShineBehaviour : MonoBehaviour
{
		private const float SPEED_ROTATING = 20f;

		private static Vector3 FINAL_SCALE = Utils.GetScale (200);

		private bool rotating;

		//////////////
		/// MONO
		//////////////
		void Start ()
		{
				rotating = false;

				rotating = true;
		}

		//////////////
		/// MONO
		//////////////
		void Update ()
		{
				if (rotating) {
						transform.Rotate (new Vector3 (0f, 0f, Time.deltaTime * SPEED_ROTATING));
				}
		}

		//////////////////
		/// ANIMATIONS
		//////////////////
		public void ShowFallDownAnim ()
		{
				StartCoroutine ("ShowFallDown_CO");
		}

		IEnumerator ShowFallDown_CO ()
		{
				Go.killAllTweensWithTarget (gameObject.transform);
				Go.to (gameObject.transform, 2f, new GoTweenConfig ().position (GameObject.Find ("FinalPosShine").transform.position));

				AudioManager.GetInstance ().PlayAudioByKey ("Star", "Star1", false, false, 1f, 1f);
				// The audio runs for 4 s, twice the 2 s move, before the Star channel is stopped.
				yield return new WaitForSeconds (4f);
				AudioManager.GetInstance ().StopAudio ("Star");
		}

		public void ShowBigAnim ()
		{
				StartCoroutine ("ShowBigAnim_CO");
		}

		IEnumerator ShowBigAnim_CO ()
		{
				// Unlike ShowFallDown_CO, this kills no earlier tweens on the transform first.
				Go.to (gameObject.transform, 3f, new GoTweenConfig ().scale (FINAL_SCALE));

				AudioManager.GetInstance ().PlayAudioByKey ("Star", "Star1", false, false, 1f, 1f);
				yield return new WaitForSeconds (3f);
				AudioManager.GetInstance ().StopAudio ("Star");
		}
}
