/*
 * Drives one camel: it shows or hides it by tweening its scale, sets an integer Animator parameter
 * to switch clips, and plays timed clip sequences. It also walks it along a closed spline built
 * from the children of a scene object named after the camel. Start caches the Animator and the
 * scale authored in the scene, adds two AudioSources, and hides the camel without animation. Show
 * and WalkDistance both kill every tween on the transform, so each one cancels a scale or walk
 * tween that is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

public class CamelBehaviour : MonoBehaviour {
    /// <summary>
    /// Values written to the Animator integer parameter "Anim" by PlayAnim.
    /// </summary>
    public static int WALK = 1;
    public static int LIE_DOWN = 2;
    public static int STAND_UP = 3;
    public static int START_EATING = 4;
    public static int END_EATING = 5;
    public static int IDLE = 0;

    public const string AS_SOUNDS = "Sound";
    public const string AS_STPES = "Steps";
    private const string SUFFIX_POSLIST = "_PosList";

    private const string PARAM_ANIM = "Anim";

    public const float TIME_SHOW = 0.2f;

    private Animator animCamel;
    private List<AnimInfo> listAnims;

    private Dictionary<string, AudioSource> asList;

    private Vector3 showScale;

    void Start () {
        animCamel = GetComponent<Animator>();

        // The authored scale is kept as the target for Show(true, ...), because Start shrinks the
        // camel right away.
        showScale = gameObject.transform.localScale;

        LoadAudioConfig();

        Show(false, false);
    }

    /** Show camel or not and with ANIM/WITHOUT animation **/
    public void Show(bool show, bool withAnim) {
        // Hiding uses a near-zero scale from Utils.GetScale instead of disabling the object.
        Vector3 finalScale = Utils.GetScale(0.0000001f);
             if(show) finalScale = showScale;

        Go.killAllTweensWithTarget(gameObject.transform);

        if(withAnim) Go.to(gameObject.transform, TIME_SHOW, new GoTweenConfig().scale(finalScale));
        else         gameObject.transform.localScale = finalScale;
    }

    /** Load all possible sounds **/
    private void LoadAudioConfig() {
        asList = new Dictionary<string, AudioSource> ();
        asList[AS_SOUNDS]   = gameObject.AddComponent<AudioSource> ();
        asList[AS_STPES]   = gameObject.AddComponent<AudioSource> ();
    }

    /** Change anim camel to idAnim **/
    public void PlayAnim(int idAnim) {
        animCamel.SetInteger(PARAM_ANIM, idAnim);
    }

    /** Set list of anims to be reproduced **/
    public void SetAnimsList(List<AnimInfo> list) {
        listAnims = list;
    }

    /** Play animation list **/
    public void PlayAnimList() {
        // The coroutine is started by name, so it can also be stopped by that name.
        StartCoroutine ("PlayAnimList_CO");
    }

    /** CORUTINE: Play animatino list **/
    private IEnumerator PlayAnimList_CO () {
        if(listAnims != null && listAnims.Count > 0) {
            for(int i = 0; i < listAnims.Count; i++) {
                yield return new WaitForSeconds(listAnims[i].preTime);

                PlayAnim(listAnims[i].idAnim);

                yield return new WaitForSeconds(listAnims[i].postAnim);
            }
        }
    }

    /// <summary>
    /// Example: a camel named "Camel_0" follows the children of "Camel_0_PosList".
    /// </summary>
    public void WalkDistance(float time) {
        Go.killAllTweensWithTarget(gameObject.transform);
        // WALK is set before the path lookup, so the walk clip stays on even when no path object
        // exists.
        PlayAnim(WALK);

        GameObject goPosList = GameObject.Find(gameObject.name + SUFFIX_POSLIST);
        if(goPosList != null) {
            Vector3[] posList = new Vector3[goPosList.transform.childCount+1];

            // The path starts at the current position, then takes the children in hierarchy order.
            posList[0] = gameObject.transform.position;
            for(int i = 0; i < goPosList.transform.childCount; i++) {
                posList[i+1] = goPosList.transform.GetChild(i).transform.position;
            }

            GoSpline spline = new GoSpline (posList);
            // closePath joins the last point back to the first, so the camel ends where it
            // started. IDLE is restored when the tween completes.
            spline.closePath ();
            Go.to(gameObject.transform, time, new GoTweenConfig().positionPath(spline,false, GoLookAtType.NextPathPosition).onComplete((obj) => { PlayAnim(IDLE); }));
        }
        else {
            Debug.LogWarning ("ERROR: " + GetType() + ": WalkDistance(): GameObject<" + gameObject.name + "_PosList> is NULL");
        }        
    }
}
