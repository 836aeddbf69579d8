/*
 * Static access to the guide's Animator, found under the "MaleCharacter" scene object, plus a
 * table from gesture names to state ids. Behaviours set the "State" integer, the "Talk" bool and
 * the "Blink" bool through these methods. The Animator is looked up on first use and cached. The
 * name table exists only after LoadComponentsAnimations has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VGuideController {
    public static string MALE_GUIDE_NAME = "MaleCharacter";
    private const char SEPARATOR = '#';

    private const string STATE_KEY = "State";
    private const string TALK_KEY = "Talk";
    private const string BLINK_KEY = "Blink";

    /// <summary>
    /// Values written to the "State" parameter. Id 5 is skipped, and LoadAnimsList keeps its
    /// numbering in step with that gap.
    /// </summary>
    public const int IDLE = 0;
    public const int POINT_UPPER_PART = 1;
    public const int POINT_MEDIUM_PART = 2;
    public const int POINT_LOWER_PART = 3;
    public const int COUNT_5 = 4;
    public const int OPEN_ARMS = 6;
    public const int EXPLAIN_BIG = 7;
    public const int EXPLAIN_SMALL = 8;
    public const int TOUCH_CHIN = 9;
    public const int POINT_FORWARD = 10;
    public const int POINT_UP_DOWN = 11;
    public const int POINT_DOWN_UP = 12;
    public const int CROSS_ARMS = 13;
    public const int CIRCLE_MOVE_2HANDS = 14;
    public const int PAUSE_GESTURE = 15;
    public const int EMPHASIS_2HANDS = 16;
    public const int GLOBALLY_GESTURE = 17;
    public const int WELCOME_GESTURE = 18;
    public const int THANKS_GESTURE = 19;
    public const int EMPHASIS_2FINGERS = 20;
    public const int HERE_GESTURE = 21;
    public const int HANDS_CUT_GESTURE = 22;
    public const int SHOW_GESTURE = 23;
    public const int SAY_HELLO = 24;
    public const int SHOW_GESTURE_2 = 25;
    public const int FINGER_UP = 26;
    public const int POINT_BACK = 27;
    public const int DESCRIPTIRVE_GESTURE = 28;
    public const int WALK = 29;
    public const int WALK_BACKWARD = 30;
    public const int WALK_2HANDS_BACK = 31;
    public const int GLOBALLY_GESTURE_2 = 32;
    public const int TURN_RIGHT = 33;
    public const int TURN_LEFT = 34;

    private string guideName;
    private static Animator anim;
    private static Dictionary<string, int> idsAnimsList;

    /// <summary>
    /// The lookup repeats on every call until the guide object is found.
    /// </summary>
    private static Animator GetAnim() {
        if(anim == null) {
            anim = LoadAnimatorGO();
        }
        
        return anim;
    }

    public static void LoadComponentsAnimations() {
        LoadAnimsList ();
    }

    /// <summary>
    /// LoadComponentsAnimations must have run first, because the table is null until then. Unknown
    /// names return -1.
    /// </summary>
    public static int GetIdFromAnim(string animString) {
        if(idsAnimsList.ContainsKey(animString)) {
            return idsAnimsList[animString];
        }

        Debug.LogWarning ("ERROR: GetIdFromAnim(): <" + animString + "> Not found name animation");
        return -1;
    }


    /// <summary>
    /// The cached static field is set here directly, and then returned.
    /// </summary>
    private static Animator LoadAnimatorGO() {
        GameObject go = GameObject.Find(MALE_GUIDE_NAME);

        if(go != null) {
            anim = go.GetComponentInChildren<Animator>();

            for (int i = 0; i < anim.layerCount; i++)
                anim.SetLayerWeight(i, i);
                
            return anim;
        }
        else {
            Debug.LogWarning ("ERROR: Could not load virtual guide: <" + MALE_GUIDE_NAME + "> invalid name");
            return null;
        }
    }

    /// <summary>
    /// The order of the names must match the constants, because ids come from list position.
    /// </summary>
    private static void LoadAnimsList() {
        ArrayList animsString = new ArrayList();
      
        animsString.Add("IDLE");
        animsString.Add("POINT_UPPER_PART");
        animsString.Add("POINT_MEDIUM_PART");  
        animsString.Add("POINT_LOWER_PART");
        animsString.Add("COUNT_5");
        animsString.Add("OPEN_ARMS"); 
        animsString.Add("EXPLAIN_BIG"); 
        animsString.Add("EXPLAIN_SMALL");
        animsString.Add("TOUCH_CHIN");
        animsString.Add("POINT_FORWARD");  
        animsString.Add("POINT_UP_DOWN");  
        animsString.Add("POINT_DOWN_UP");
        animsString.Add("CROSS_ARMS");
        animsString.Add("CIRCLE_MOVE_2HANDS");
        animsString.Add("PAUSE_GESTURE");
        animsString.Add("EMPHASIS_2HANDS");
        animsString.Add("GLOBALLY_GESTURE");
        animsString.Add("WELCOME_GESTURE");
        animsString.Add("THANKS_GESTURE");
        animsString.Add("EMPHASIS_2FINGERS");
        animsString.Add("HERE_GESTURE");
        animsString.Add("HANDS_CUT_GESTURE");
        animsString.Add("SHOW_GESTURE");
        animsString.Add("SAY_HELLO");
        animsString.Add("SHOW_GESTURE_2");
        animsString.Add("FINGER_UP");
        animsString.Add("POINT_BACK");
        animsString.Add("DESCRIPTIRVE_GESTURE");
        animsString.Add("WALK");
        animsString.Add("WALK_BACKWARD");
        animsString.Add("WALK_2HANDS_BACK");
        animsString.Add("GLOBALLY_GESTURE_2");
        animsString.Add("TURN_RIGHT");
        animsString.Add("TURN_LEFT");

        idsAnimsList = new Dictionary<string, int>();

        int idAnimFinal;
        for(int i = 0; i < animsString.Count; i++) {
            // Indices from 5 upward shift by one to skip id 5. For example, "COUNT_5" at index 4
            // maps to 4, "OPEN_ARMS" at index 5 maps to 6, and "TURN_LEFT" at index 33 maps to 34.
            if(i >= 5) 
                idAnimFinal = i+1;
            else
                idAnimFinal = i;

            idsAnimsList[animsString[i].ToString()] = idAnimFinal;
        }        
    }

    /*********************************************
     ****************** BEHAVIOURS ***************
     *********************************************/
    public static void Talk(bool value) {
        GetAnim().SetBool(TALK_KEY, value);
    }

    public static void Blink(bool value) {
        GetAnim().SetBool(BLINK_KEY, value);
    }

    public static bool isTalking() {
        return GetAnim().GetBool(TALK_KEY);
    }

    /// <summary>
    /// Speed is set on every call, so a call without newSpeed resets the Animator to normal speed.
    /// </summary>
    public static void ChangeState(int value, float newSpeed = 1.0f) {
        GetAnim().speed = newSpeed;
        GetAnim().SetInteger(STATE_KEY, value);
    }
}
