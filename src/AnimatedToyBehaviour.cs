using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a per-toy tap animation, chosen by a substring of the GameObject name, and blocks new taps
/// until it ends.
/// </summary>
public class AnimatedToyBehaviour : MonoBehaviour
{
		//KEYS TO IDENTIFY EACH TOY WITH ITS NAME
		private const string DRON_NAME = "dron";
		/// <summary>
		/// Names are matched lower-cased with Contains, and the first match in PlayAnim's order
		/// wins.
		/// </summary>
		private const string NANCY_NAME = "nancy";
		private const string SONAJEROS_NAME = "sonajeros";
		private const string DOLPHIN_NAME = "dolphin";

		//PARAMETER FOR ANIMATOR
		private const string PARAM_ANIM = "Change";

		private Animator anim;
		/// <summary>
		/// True while a coroutine runs, so repeated taps are ignored until it clears the flag.
		/// </summary>
		private bool playAnim;

		//////////////MONO
		void Start ()
		{
				//CACHE ANIMATOR COMPONENT
				anim = GetComponentInChildren<Animator> ();

				//INIT PARAMS
				playAnim = false;
		}

		//////////////
		public void PlayAnim ()
		{
				if (anim != null) {
						// The bip sound plays only when a new animation actually starts.
						if (!playAnim) {
								//SOUND BIP
								AudioManager.GetInstance ().PlayAudioByKey ("GUI", "bip", false, false, 1f, 1f);

								//NAME FILTER
								if (gameObject.name.ToLower ().Contains (DRON_NAME)) {
										//Dron
										StartCoroutine ("PlayAnimDron_CO");
								} else if (gameObject.name.ToLower ().Contains (NANCY_NAME)) {
										//Nancy
										StartCoroutine ("PlayAnimNancy_CO");
								} else if (gameObject.name.ToLower ().Contains (SONAJEROS_NAME)) {
										//Sonajeros
										StartCoroutine ("PlayAnimSonajeros_CO");
								} else if (gameObject.name.ToLower ().Contains (DOLPHIN_NAME)) {
										//Dolphin
										StartCoroutine ("PlayAnimDolphin_CO");
								} else {
										//GENERIC ANIMATION
										StartCoroutine ("PlayAnim_Simple_CO");
								}
						}
				} else {
						// Without an Animator in the children, a tap only logs and nothing plays.
						Debug.LogWarning ("ERROR: " + GetType () + ": PlayAnim(): Not attached <Animator> component");
				}
		}

		/// <summary>
		/// ANIM --> DRON
		/// </summary>
		/// <returns>The a nim_ CO.</returns>
		IEnumerator PlayAnimDron_CO ()
		{
				//CONSTANTS FOR ANIM
				float OFFSET_DRON = 0.5f;
				float TIME_UPDONW = 2f;
				float TIME_STAYFLYING = 1f;

				//BLOCK
				playAnim = true;

				//LIFT-OFF ANIM
				anim.SetBool (PARAM_ANIM, true);
				// One second for the lift-off clip before the drone starts rising.
				yield return new WaitForSeconds (1f);

				//LIFT-OFF TO FLY
				Vector3 targetPos = gameObject.transform.position;
				targetPos.y += OFFSET_DRON;
				Go.to (gameObject.transform, TIME_UPDONW, new GoTweenConfig ()
						.position (targetPos));

				// Waits through the rise plus the hover, so the descent starts after 2 + 1 = 3
				// seconds.
				yield return new WaitForSeconds (TIME_UPDONW + TIME_STAYFLYING);

				//DRON GO DOWN
				targetPos.y -= OFFSET_DRON;
				// targetPos was raised by the offset, so subtracting it returns the drone to its
				// start height.
				Go.to (gameObject.transform, TIME_UPDONW, new GoTweenConfig ()
						.position (targetPos));

				yield return new WaitForSeconds (TIME_UPDONW);
		
				//ANIM STOP
				anim.SetBool (PARAM_ANIM, false);

				//UNBLOCK
				playAnim = false;
		}

		/// <summary>
		/// ANIM --> NANCY
		/// </summary>
		/// <returns>The a nim_ CO.</returns>
		IEnumerator PlayAnimNancy_CO ()
		{
				//BLOCK
				playAnim = true;

				//CONSTANTS FOR ANIM
				float OFFSET_NANCY = 0.5f;
				// Each walk leg takes 1.5 seconds, and the animator waits for the tween to finish
				// before changing state.
				float TIME_MOVE = 1.5f;
				float TIME_SAYHELLO = 2f;

				//STARTING WALKING
				Vector3 targetPos = gameObject.transform.position;
				targetPos.z -= OFFSET_NANCY;
				// This Animator parameter is an integer: 0 idle, 1 walk, 2 hello.
				anim.SetInteger (PARAM_ANIM, 1);
				Go.to (gameObject.transform, TIME_MOVE, new GoTweenConfig ()
						.position (targetPos));

				yield return new WaitForSeconds (TIME_MOVE);

				//SAY HELLO
				anim.SetInteger (PARAM_ANIM, 2);
				yield return new WaitForSeconds (TIME_SAYHELLO);

				//WALKING BACK
				anim.SetInteger (PARAM_ANIM, 1);

				//TURN BACK
				Go.to (gameObject.transform, 0.5f, new GoTweenConfig ()
						.localRotation (new Vector3 (0f, 0f, 0f)));
				// The turn tween lasts 0.5 seconds, so the walk back starts only after the turn
				// ends.
				yield return new WaitForSeconds (0.5f);

				//WALKING BACK
				targetPos.z += OFFSET_NANCY;
				Go.to (gameObject.transform, TIME_MOVE, new GoTweenConfig ()
						.position (targetPos));

				yield return new WaitForSeconds (TIME_MOVE);

				//TURN BACK
				Go.to (gameObject.transform, 0.5f, new GoTweenConfig ()
						.localRotation (new Vector3 (0f, 180, 0f)));
				yield return new WaitForSeconds (0.5f);

				//IDLE
				anim.SetInteger (PARAM_ANIM, 0);

				//UNBLOCK
				playAnim = false;
		}

		/// <summary>
		/// ANIM --> SIMPLE ANIMATION - GENERIC
		/// </summary>
		/// <returns>The a nim_ Simple_ CO.</returns>
		IEnumerator PlayAnim_Simple_CO ()
		{
				//BLOCK
				playAnim = true;
				anim.SetBool (PARAM_ANIM, true);

				// Waits one second so the Animator has entered the new state before its length is
				// read.
				yield return new WaitForSeconds (1f);

				Debug.LogWarning (anim.GetCurrentAnimatorStateInfo (0).length);
				// The second already waited is subtracted, so the total wait matches the clip
				// length.
				yield return new WaitForSeconds (anim.GetCurrentAnimatorStateInfo (0).length - 1f);

				//END ANIM
				anim.SetBool (PARAM_ANIM, false);

				//UNBLOCK
				playAnim = false;
		}

		/// <summary>
		/// ANIM --> SONAJEROS
		/// </summary>
		/// <returns>The a nim_ Sonajeros_ CO.</returns>
		IEnumerator PlayAnimSonajeros_CO ()
		{
				//BLOCK
				playAnim = true;
				// Starts at -1 so any real clip length replaces it.
				float maxTime = -1f;

				//PLAY IN ALL CHILDRENS
				Animator[] animsList = gameObject.GetComponentsInChildren<Animator> ();
				for (int i = 0; i < animsList.Length; i++) {
						animsList [i].SetBool (PARAM_ANIM, true);
				}
		
				yield return new WaitForSeconds (1f);

				for (int i = 0; i < animsList.Length; i++) {
						// Waits for the longest child clip so no child is cut short.
						if (animsList [i].GetCurrentAnimatorStateInfo (0).length > maxTime) {
								maxTime = animsList [i].GetCurrentAnimatorStateInfo (0).length;
						}
				}

				// With no child Animators, maxTime stays -1 and this wait becomes negative, so it
				// ends at once.
				yield return new WaitForSeconds (maxTime - 1f);

				for (int i = 0; i < animsList.Length; i++) {
						animsList [i].SetBool (PARAM_ANIM, false);
				}
		
				//UNBLOCK
				playAnim = false;
		}

		/// <summary>
		/// ANIM --> DOLPHIN
		/// </summary>
		/// <returns>The a nim_ Dolphin_ CO.</returns>
		IEnumerator PlayAnimDolphin_CO ()
		{
				//NUM OF REPEATING ANIMATION
				int NUM_LOOPS = 4;

				//BLOCK
				playAnim = true;

				//START
				anim.SetBool (PARAM_ANIM, true);

				//TIME FOR PLAYING ANIM
				yield return new WaitForSeconds (1f);

				// Lasts four clip lengths in total; for example, a 2 second clip gives 1 + (8 - 1)
				// = 8 seconds.
				yield return new WaitForSeconds (anim.GetCurrentAnimatorStateInfo (0).length * NUM_LOOPS - 1f);

				//END ANIM
				anim.SetBool (PARAM_ANIM, false);

				//UNBLOCK
				playAnim = false;
		}
}
