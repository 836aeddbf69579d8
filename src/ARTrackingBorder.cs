/*
 * Shows a radial-style fill on this object's Image when an AR target is found and runs a callback
 * once the fill completes. Start registers the static instance and zeroes the fill. TargetFound
 * enables the Canvas and tweens fill from 0 to 1. TargetLost hides the Canvas and cancels the
 * tween.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;
using System;

public class ARTrackingBorder : MonoBehaviour {
    private static ARTrackingBorder instance;

    private const float TIME_ANIM = 1.5f;

    private Canvas canvas;
    private Image imageTracking;

    void Start () {
        instance = this;

        canvas = GetComponent<Canvas>();
        imageTracking = GetComponent<Image>();

        imageTracking.fillAmount = 0;
    }

    /** GET INSTANCE FROM SINGLETON **/
    public static ARTrackingBorder GetInstance() {
        return instance;
    }

    /// <summary>
    /// Any running fill tween is killed and the fill restarts at 0, so repeated detections restart
    /// the 1.5 s sweep. finishAction runs only if the sweep finishes; a TargetLost call before then
    /// kills the tween, so the callback never fires.
    /// </summary>
    public void TargetFound(Action finishAction = null) {
        canvas.enabled = true;

        Go.killAllTweensWithTarget(imageTracking);
        imageTracking.fillAmount = 0;
        Go.to(imageTracking, TIME_ANIM, new GoTweenConfig().floatProp("fillAmount", 1.0f).onComplete( (obj) => { 
            // The fill goes back to 0 on completion, so the border is empty again before
            // finishAction runs.
            imageTracking.fillAmount = 0;

            if(finishAction != null) finishAction();
        }));
    }

    public void TargetLost() {
        canvas.enabled = false;

        // Killing the tween here is what stops a pending TargetFound callback.
        Go.killAllTweensWithTarget(imageTracking);
        imageTracking.fillAmount = 0;
    }
}
