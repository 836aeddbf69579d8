/*
 * Drives a walking and talking figure. Start and StopAnim shrink it to a near-hidden scale.
 * ShowAnimInScene places it at the InitPosSanta marker, scales it up and walks it to FinalPosSanta
 * with footsteps audio. It then plays one timed talk routine chosen by Utils.ASSETBUNDLE_DOWNLOAD.
 * Each talk routine plays the clip named by the static nameAudioPapaNoel, which
 * SetNameAudioPapaNoel should set beforehand, and steps the Animator's indexAni integer through
 * talk states before ending on idle. StopAnim cancels the sequence and its tweens and stops the
 * PapaNoel audio.
 */
using UnityEngine;
using System.Collections;

public class SantaClausBehaviour : MonoBehaviour
{
		//KEYS ANIM
		private const string INIT_POS_SANTA = "InitPosSanta";
		/// <summary>
		/// Integer Animator parameter; the constants below are the values written to it.
		/// </summary>
		private const string KEY_ANIM = "indexAni";
		private const int WALK_ANIM = 5;
		private const int IDLE_ANIM = 19;
		private const int TALK1_ANIM = 0;
		private const int TALK2_ANIM = 3;
		private const int TALK3_ANIM = 2;

		private static Quaternion INIT_ROT = Quaternion.Euler (0f, 90f, 0f);

		private const float POS_Y = 0.066f;
		private const float HIDDEN = 0.0000001f;

		//CONSTANTS FOR SHOW HIDE SANTA
		private const float TIME_SCALE = 0.20f;
		private const float TIME_MOVE = 4f;

		private Animator anim;
		private Vector3 initPos;
		private Vector3 initScale;
		private Quaternion initRot;

		//KEY TO SELECT SPECIFIC SANTA_AUDIO FROM ALL AVAILABLE
		private static string nameAudioPapaNoel;

		////////////
		// MONO
		////////////
		void Start ()
		{
				//SETUP COMPONENTS
				anim = GetComponentInChildren<Animator> ();

				ResetComponents ();
		}

		//////////////
		private void ResetComponents ()
		{
				//HIDE COMPONENTS
				gameObject.transform.localScale = Utils.GetScale (HIDDEN);
		}

		//////////////
		public void StopAnim ()
		{
				// Ends ShowAnimInScene_CO together with any talk routine it is waiting on.
				StopAllCoroutines ();

				Go.killAllTweensWithTarget (gameObject.transform);

				// The walk's looping footsteps would be stopped only by the stopped sequence.
				AudioManager.GetInstance ().StopAudio ("PapaNoel");

				//RESET COMPONENTS
				ResetComponents ();
		}

		/// <summary>
		/// Shows the anim in scene.
		/// </summary>
		public void ShowAnimInScene ()
		{
				// Each call starts another sequence, so two calls without StopAnim run two
				// sequences on the same transform and Animator.
				StartCoroutine ("ShowAnimInScene_CO");
		}

		/// <summary>
		/// SANTA ANIMS IN SCENE
		/// </summary>
		/// <returns>The a nim in scene_ CO.</returns>
		IEnumerator ShowAnimInScene_CO ()
		{
				yield return new WaitForSeconds (.1f);
				Debug.LogWarning ("---> ShowAnimInScene_CO");

				//UPDATE INIT POS TO KEEP UP-TO-DATE
				GameObject initPos = GameObject.Find (INIT_POS_SANTA);
				// If no object is named InitPosSanta, Find returns null and this line throws,
				// ending the sequence; local values are copied from the marker.
				gameObject.transform.localPosition = initPos.transform.localPosition;
				gameObject.transform.localRotation = initPos.transform.localRotation;

				//TRANSFORM ADJUST
				float targetScale = AdjustTargetScale ();
				Debug.LogWarning (targetScale);

				//SCALE ANIMATION --> SHOWING UP
				Go.killAllTweensWithTarget (gameObject.transform);
				Go.to (gameObject.transform, TIME_SCALE, new GoTweenConfig ()
						.scale (targetScale, true));

				//START ANIMATION
				anim.SetInteger (KEY_ANIM, WALK_ANIM);

				// The 0.2 s scale time plus this 0.7 s pause are the same 0.9 s that GetLengthAnim
				// adds to the clip length.
				yield return new WaitForSeconds (TIME_SCALE);
				yield return new WaitForSeconds (.7f);

				AudioManager.GetInstance ().PlayAudioByKey ("PapaNoel", "FootstepsSnow", true, false, 1f, 1f);

				// Unlike the marker copy above, this targets FinalPosSanta's world position.
				Go.to (gameObject.transform, TIME_MOVE, new GoTweenConfig ()
						.position (GameObject.Find ("FinalPosSanta").transform.position));

				yield return new WaitForSeconds (TIME_MOVE);

				// Ends the footsteps after the 4 s walk, before the voice clip starts.
				AudioManager.GetInstance ().StopAudio ("PapaNoel");

				//CHOOSE ANIMATION DEPENDING ON CURRENT SCENE
				switch (Utils.ASSETBUNDLE_DOWNLOAD) {
				case "3_0":
						// Yielding the IEnumerator nests the routine, so this sequence finishes
						// only after the routine does.
						yield return Laponia_Anims_CO ();
						break;
				case "3_1":
						yield return Praga_Anims_CO ();
						break;
				case "3_2":
						yield return Bruselas_Anims_CO ();
						break;
				case "3_3":
						yield return Toulouse_Anims_CO ();
						break;
				case "3_4":
						yield return Pirineos_Anims_CO ();
						break;
				}
		}

		//////////////
		IEnumerator Laponia_Anims_CO ()
		{
				// The returned float is used as the clip length for the last wait.
				float lenghtAudio = AudioManager.GetInstance ().PlayAudioByKey ("PapaNoel", nameAudioPapaNoel, false, false, 1f, 1f);
				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (6f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (14f);

				anim.SetInteger (KEY_ANIM, TALK3_ANIM);
				// This wait is lenghtAudio/2 - 5: a 30 s clip gives 30 - (6 + 15 - 1) = 10 s, so
				// the three waits total 30 s; clips of 10 s or less give no positive wait.
				yield return new WaitForSeconds (lenghtAudio - (6f + lenghtAudio / 2f - 1f));

				anim.SetInteger (KEY_ANIM, IDLE_ANIM);
		}

		//////////////
		IEnumerator Praga_Anims_CO ()
		{
				// The clip length is not used here; four fixed 7 s steps give 28 s before idle.
				float lenghtAudio = AudioManager.GetInstance ().PlayAudioByKey ("PapaNoel", nameAudioPapaNoel, false, false, 1f, 1f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, IDLE_ANIM);
		}

		//////////////
		IEnumerator Bruselas_Anims_CO ()
		{
				float lenghtAudio = AudioManager.GetInstance ().PlayAudioByKey ("PapaNoel", nameAudioPapaNoel, false, false, 1f, 1f);
				// Fixed steps total 7 + 8 + 8 + 7 + 8 = 38 s before idle.
				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (8f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (8f);

				anim.SetInteger (KEY_ANIM, TALK3_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (8f);

				anim.SetInteger (KEY_ANIM, IDLE_ANIM);
		}

		//////////////
		IEnumerator Toulouse_Anims_CO ()
		{
				float lenghtAudio = AudioManager.GetInstance ().PlayAudioByKey ("PapaNoel", nameAudioPapaNoel, false, false, 1f, 1f);
				// Fixed steps total 30 s before idle.
				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (8f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (8f);

				anim.SetInteger (KEY_ANIM, TALK3_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, IDLE_ANIM);
		}

		//////////////
		IEnumerator Pirineos_Anims_CO ()
		{
				float lenghtAudio = AudioManager.GetInstance ().PlayAudioByKey ("PapaNoel", nameAudioPapaNoel, false, false, 1f, 1f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (8f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (6f);

				anim.SetInteger (KEY_ANIM, TALK2_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (6f);

				// The value is unchanged from the step above, so TALK1 holds for 6 + 7 = 13 s; the
				// whole routine takes 41 s.
				anim.SetInteger (KEY_ANIM, TALK1_ANIM);
				yield return new WaitForSeconds (7f);

				anim.SetInteger (KEY_ANIM, IDLE_ANIM);
		}

		//////////////
		private float AdjustTargetScale ()
		{
				// The five values that have talk routines give a factor of 3; any other value
				// gives 1.
				switch (Utils.ASSETBUNDLE_DOWNLOAD) {
				case "3_0":
				case "3_1":
				case "3_2":
				case "3_3":
				case "3_4":
						return 3f;
				}
				return 1f;
		}

		//////////////
		//////////////
		/// STATIC INSTANCE SETUPS
		//////////////
		public static void SetNameAudioPapaNoel (string value)
		{
				nameAudioPapaNoel = value;
		}

		//////////////
		public static float GetLengthAnim ()
		{
				// For a 30 s clip this returns 30 + 0.2 + 0.7 = 30.9 s.
				return AudioManager.GetInstance ().GetLenghtAudio (nameAudioPapaNoel) + TIME_SCALE + .7f;
		}
}
