/*
 * Plays a timed sequence of gesture ids on this object's Animator "Specific" parameter. The
 * sequence runs in a coroutine started by name, so StopExplanation can stop it by that name. The
 * talk flag is set through SenatorAnimatorController, which drives the Animator it finds under
 * "Senator".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SenatorHandler : MonoBehaviour {
    private const string PARAM_ANIM = "Specific";

    private Animator anim;
    private List<AnimInfo> animsList;

    void Start () {
        anim = GetComponent<Animator>();
    
        animsList = new List<AnimInfo>();
    }
    
    public void PlayAnim(int idAnim) {
        anim.SetInteger(PARAM_ANIM, idAnim);
    }
    
    public void SetAnimsList(List<AnimInfo> list) {
        animsList = list;
    }

    public void PlayAnimList() {
        StartCoroutine ("PlayAnimList_CO");
    }

    /// <summary>
    /// Talk is on for the whole list. Each entry waits its preTime before its id is set; postAnim
    /// is not read here. Talk is turned off after the last entry.
    /// </summary>
    private IEnumerator PlayAnimList_CO () {
        if(animsList != null && animsList.Count > 0) {
            SenatorAnimatorController.Talk(true);

            for(int i = 0; i < animsList.Count; i++) {
                yield return new WaitForSeconds(animsList[i].preTime);

                PlayAnim(animsList[i].idAnim);
            }

            SenatorAnimatorController.Talk(false);
        }    
    }

    public void StopExplanation() {
        // Stopping the coroutine skips its final Talk(false), so it is called here.
        StopCoroutine ("PlayAnimList_CO");
        SenatorAnimatorController.Talk(false);
    }
}
