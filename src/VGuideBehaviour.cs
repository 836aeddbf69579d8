/*
 * Plays the virtual guide's gesture sequences and walks through the static VGuideController. A
 * sequence turns talking on, plays each AnimInfo with its waits, then turns talking off. Walk-type
 * ids keep their state for postAnim; any other gesture is held 0.1 s and then returned to IDLE.
 * SetAnimationsList must supply the list before PlayAnimations(true) starts the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;
using System;

public class VGuideBehaviour : MonoBehaviour {
    private List<AnimInfo> listAnims;

    private const float MIN_TIME_BLINK = 4.0f;
    private const float MAX_TIME_BLINK = 7.0f;

    void Start () {
    }

    public void PlayAnimations(bool startStop) {
        Debug.Log ("startStop? " + startStop);

        if(startStop) StartCoroutine("PlayAnimations_SC");
        else {
            StopCoroutine("PlayAnimations_SC");
            // The stopped coroutine would have ended the talk.
            VGuideController.Talk(false);
        }
    }

    /// <summary>
    /// Example: EXPLAIN_BIG with preTime 0 and postAnim 2 sets the state immediately, returns to
    /// IDLE after 0.1 s, then waits 2 s. WALK with postAnim 3 stays in WALK for 3 s before going to
    /// IDLE.
    /// </summary>
    private IEnumerator PlayAnimations_SC() {
        if (listAnims != null && listAnims.Count != 0) {
            VGuideController.Talk(true);

            for (int i = 0; i < listAnims.Count; i++) {
                AnimInfo anim = listAnims[i];


                /*** IDLE ***/
                if (anim.preTime != 0)
                    yield return new WaitForSeconds(anim.preTime);

                VGuideController.ChangeState(anim.idAnim);


                /*** ANIM ***/
                if(CheckMoveAnimation(anim.idAnim)) {
                    yield return new WaitForSeconds(anim.postAnim);

                    VGuideController.ChangeState(VGuideController.IDLE);
                }
                else {
                    yield return new WaitForSeconds(0.1f);

                    VGuideController.ChangeState(VGuideController.IDLE);

                    if(anim.postAnim != 0) yield return new WaitForSeconds(anim.postAnim);
                }
            }

            VGuideController.Talk(false);
        }
    }

    /// <summary>
    /// Walking ids are the only ones held for the full postAnim.
    /// </summary>
    private bool CheckMoveAnimation(int id) {
        if(id == VGuideController.WALK || id == VGuideController.WALK_BACKWARD || id == VGuideController.WALK_2HANDS_BACK)
            return true;
        return false;
    }

    public void StopAnimationSentence () {
        Debug.LogWarning ("Parando corrutinas...");
        // Every coroutine on this component stops, both the sequence and any running blink loop.
        // Position tweens are killed too, so a walk's completion callback will not run.
        StopAllCoroutines();

        Go.killAllTweensWithTarget(gameObject.transform);
        VGuideController.ChangeState(VGuideController.IDLE);
        VGuideController.Talk(false);
    }

    /// <summary>
    /// Toggles Blink for 0.1 s, then waits a random 4–7 s, and repeats until stopped.
    /// </summary>
    private IEnumerator BlinkAnimation () {
        float timeToWait = -1.0f;

        while(true) {
            timeToWait = UnityEngine.Random.Range (MIN_TIME_BLINK, MAX_TIME_BLINK);

            VGuideController.Blink(true);
            yield return new WaitForSeconds(0.1f);
            VGuideController.Blink(false);

            yield return new WaitForSeconds(timeToWait);
        }
    }

    public void SetAnimationsList(List<AnimInfo> animList) {
        listAnims = animList;
    }

    /// <summary>
    /// Tweens to finalPos as an absolute position. The state goes to IDLE and finishAction runs
    /// only if the tween completes.
    /// </summary>
    public void WalkDistance(Vector3 finalPos, float timeAnim, Action finishAction = null) {
        VGuideController.ChangeState(VGuideController.WALK);

        Go.to(gameObject.transform, timeAnim, new GoTweenConfig().position(finalPos, false).onComplete( (obj) => { 
           VGuideController.ChangeState(VGuideController.IDLE);

           if(finishAction != null) finishAction();
       }));
    }
}
