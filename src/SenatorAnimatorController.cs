/*
 * Static helpers that drive the Animator found under the "Senator" scene object. They use the
 * integer parameter "Specific" for gestures, the bool "Talk", and a cycling integer "Blink". The
 * Animator is found and cached on first use, and every layer weight is then set to 1.
 */
using UnityEngine;

public class SenatorAnimatorController {
    /// <summary>
    /// Values written to the "Specific" Animator parameter.
    /// </summary>
    public static int NOTHING = 0;
    public static int SALUTE = 1;
    public static int POINTGROUND = 2;
    public static int FINGER_UP = 3;
    public static int POINTS_BACK = 4;
    public static int ARMS_WIDE = 5;

    private static Animator anim;

    private static Animator GetAnim() {
        // The lookup runs until an Animator is found; after that the cached one is reused.
        if(anim == null) {
            GameObject go = GameObject.Find("Senator");
            anim = go.GetComponentInChildren<Animator>();

            if (anim != null)
                for (int i = 0; i < anim.layerCount; i++)
                    anim.SetLayerWeight(i, 1);
        }
        return anim;
    }

    /// <summary>
    /// Each call advances Blink through 0..11 and wraps to 0 (11 becomes 0, 10 becomes 11). It also
    /// resets Specific to NOTHING, clearing any gesture that was set.
    /// </summary>
    public static void UpdateAnimationState(bool speaking) {
        int currentBlink = GetAnim().GetInteger("Blink");

        if (currentBlink > 10)
            currentBlink = 0;
        else
            currentBlink++;

        GetAnim().SetInteger("Blink", currentBlink);
        GetAnim().SetInteger("Specific", NOTHING);
    }

    public static void Talk(bool value) {
        GetAnim().SetBool("Talk", value);
    }

    public static bool isTalking() {
        return GetAnim().GetBool("Talk");
    }

    public static void Nothing() {
        GetAnim().SetInteger("Specific", NOTHING);
    }

    public static void Salute() {
        GetAnim().SetInteger("Specific", SALUTE);
    }

    public static void PointTheGround() {
        GetAnim().SetInteger("Specific", POINTGROUND);
    }

    public static void FingerUp() {
        GetAnim().SetInteger("Specific", FINGER_UP);
    }

    public static void PointBack() {
        GetAnim().SetInteger("Specific", POINTS_BACK);
    }

    public static void ArmsWide() {
        GetAnim().SetInteger("Specific", ARMS_WIDE);
    }

    public static void PointBack2() {
        // 6 is written directly; no named constant holds it.
        GetAnim().SetInteger("Specific", 6);
    }

    public static void ChangeState(int value) {
        GetAnim().SetInteger("Specific", value);
    }

}
