/*
 * Runs one timed AR presentation as a small state machine. LoadScene records and shrinks the
 * tagged models and caches scene objects. StartPresentation moves the state from -1 to 0, and
 * Update dispatches each state change on the next frame. State 0 launches several timed coroutines
 * at once (a background slideshow, the Eiffel tower, the Earth point and the heart), restores the
 * models, and then moves to state 1. State 1 staggers three camels and moves to state 2.
 * StopPresentation halts everything and returns the state to -1, so a later StartPresentation
 * begins again at state 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ControllerWiseMen_4 : MonoBehaviour
{
    private const float TIME_SHOW_EARTH = 8f;
    private const float TIME_ANIM_HEART = 0.2f;
    private const float TIME_SHOW_HEART = 8f;
    private const float TIME_SHOWING_HEART = 4f;

    private const string NAME_POINT = "Paris";

    private const string PORTAL = "Portal_04";
    private const string HEART = "Heart";
    private const string EIFFEL_TOWER = "EiffelTower";
    private const string IMAGES_BACKGROUND = "ImagesBackground";

    /// <summary>
    /// Set in both Start and LoadAuxVariables; GetInstance returns null before either has run.
    /// </summary>
    private static ControllerWiseMen_4 instance;

    /// <summary>
    /// -1 means idle. Each increment selects the next StartState_N in Update, and any value above 2
    /// is ignored.
    /// </summary>
    private int state;
    /// <summary>
    /// Raised by whatever advances state and cleared by Update before it dispatches, so each state
    /// starts only once.
    /// </summary>
    private bool changingState;

    private GameObject heartGO;
    private GameObject eiffelGO;

    private ParticleSystem[] listPS;
    /// <summary>
    /// Original local scales keyed by GameObject name, so models that share a name keep only the
    /// last one's scale.
    /// </summary>
    private Dictionary<string, Vector3> scalesRenders;

    private CanvasGroup cgImagesBack;
    private Image imageBackground;
    /// <summary>
    /// Keeps the slideshow loop running; StopPresentation clears it.
    /// </summary>
    private bool showImagesBackground;
    private List<Sprite> listImgs;


    private void Start()
    {
        instance = this;
    }

    public void LoadScene()
    {
        // Scales are recorded before the models are shrunk, so StartState_0_CO can tween them back
        // later.
        LoadInitScales();
        LoadAuxVariables();
        LoadComponents();
        ControllerCamels.GetInstance().LoadComponents();
        // The method is invoked by name one second later, so renaming SetAttrsEarthBehaviour
        // breaks this call; CancelInvoke in StopPresentation drops it if it is still pending.
        Invoke("SetAttrsEarthBehaviour", 1f);
        ControllerARPresentation.GetInstance().TargetLost();
    }

    public void SetAttrsEarthBehaviour()
    {
        EarthBehaviour.GetInstance().SetAttrs(NAME_POINT, 0.047f);
    }

    private void LoadInitScales()
    {
        scalesRenders = new Dictionary<string, Vector3>();

        GameObject[] list = GameObject.FindGameObjectsWithTag("Model3D");
        foreach (GameObject go in list)
        {
            scalesRenders[go.name] = go.transform.localScale;
            // Models whose names contain Gift, Spruce or Snow keep their size. Every other tagged
            // model is shrunk to a near-zero scale until state 0 tweens it back.
            if (!go.name.Contains("Gift") && !go.name.Contains("Spruce") && !go.name.Contains("Snow"))
            {
                go.transform.localScale = Utils.GetScale(0.0000001f);
            }
        }
    }

    private void Update()
    {
        if (changingState)
        {
            // Cleared before dispatch, so a state change raised by a coroutine during this frame
            // is picked up on the next one.
            changingState = false;
            switch (state)
            {
                case 0: StartState_0(); break;
                case 1: StartState_1(); break;
                case 2: StartState_2(); break;
                default: break;
            }
        }

    }

    public static ControllerWiseMen_4 GetInstance()
    {
        return instance;
    }

    // ---------------------------------------- //
    private void LoadAuxVariables()
    {
        instance = this;
        // -1 so that the first StartPresentation increment lands on state 0.
        state = -1;
        changingState = false;
        showImagesBackground = true;
    }

    private void ShowParticleSystems(bool show)
    {
        foreach (ParticleSystem ps in listPS)
        {
            // When showing, the object is activated before Play; when hiding, the system is
            // stopped before its object is deactivated.
            if (show)
            {
                ps.gameObject.SetActive(true);
                ps.Play();
            }
            else
            {
                ps.Stop();
                ps.gameObject.SetActive(false);
            }
        }
    }

    private void LoadComponents()
    {
        listImgs = new List<Sprite>();


        // Both components come from the same ImagesBackground object, and the group starts hidden
        // through Utils.ShowCG.
        imageBackground = GameObject.Find(IMAGES_BACKGROUND).GetComponent<Image>();
        cgImagesBack = GameObject.Find(IMAGES_BACKGROUND).GetComponent<CanvasGroup>();
        if (cgImagesBack == null)
        {
            Debug.LogWarning(string.Empty);
        }
        Utils.ShowCG(cgImagesBack, false, false, false);


        eiffelGO = GameObject.Find(EIFFEL_TOWER);
        // The tower and heart start at a near-zero scale and the heart's fill starts empty;
        // ShowEiffelTower and ShowHeart grow and fill them.
        eiffelGO.transform.localScale = Utils.GetScale(0.0000001f);

        heartGO = GameObject.Find(HEART);
        heartGO.GetComponent<Image>().fillAmount = 0f;
        heartGO.transform.localScale = Utils.GetScale(0.0000001f);

        // Takes every particle system under the portal object and keeps them inactive until state
        // 0.
        listPS = GameObject.Find(PORTAL).GetComponentsInChildren<ParticleSystem>();
        ShowParticleSystems(false);
    }

    public void StartPresentation()
    {
        // From idle this goes from -1 to 0, and Update starts state 0 on the next frame.
        state++;
        changingState = true;
    }

    public void StopPresentation()
    {
        showImagesBackground = false;
        // Tweens on the tower, heart and background group are killed. StopAllCoroutines then ends
        // every coroutine on this component, including the camel ones started from an IEnumerator.
        Go.killAllTweensWithTarget(eiffelGO.transform);
        Go.killAllTweensWithTarget(heartGO.transform);
        Go.killAllTweensWithTarget(cgImagesBack);

        StopAllCoroutines();
        CancelInvoke();
        changingState = false;
        // Back to idle, so the next StartPresentation restarts at state 0.
        state = -1;
    }


    // ------------------------------------------------------------ STATE 0 -------------------------------------------------------------
    private void StartState_0()
    {
        // A stop cleared it: set again so the slideshow runs on a new start.
        showImagesBackground = true;
        // All five coroutines start together, and their own waits set the timeline: models at
        // once, slideshow at 1 s, heart and Earth at 8 s, tower at 16 s. They are started by name,
        // so the method names must stay as they are.
        StartCoroutine("StartShowImagesBakcground_CO");
        StartCoroutine("ShowEiffelTower");
        StartCoroutine("ShowEarthPoint");
        StartCoroutine("ShowHeart");
        StartCoroutine("StartState_0_CO");
    }

    private IEnumerator StartShowImagesBakcground_CO()
    {
        yield return new WaitForSeconds(1f);
        // i selects the sprite keys "0" to "4" from ControllerARPresentation and wraps after 4.
        // Each sprite shows for 2.5 s and then fades out for 0.5 s, so a full cycle of five takes
        // 15 s.
        int i = 0;
        // The flag is checked only once per 3-second pass; StopPresentation also ends the loop
        // directly through StopAllCoroutines.
        while (showImagesBackground)
        {
            Debug.LogWarning("value => " + i);
            imageBackground.overrideSprite = ControllerARPresentation.GetInstance().GetSprite(i + string.Empty);
            Utils.ShowCG(cgImagesBack, true, true);
            yield return new WaitForSeconds(2.5f);
            Utils.ShowCG(cgImagesBack, false, true);
            yield return new WaitForSeconds(0.5f);

            if (i == 4)
                i = 0;
            else
                i++;
        }
    }

    private IEnumerator ShowEiffelTower()
    {
        // 16 s after state 0 the tower grows to scale 23.12 over 1 s. It then turns a full circle
        // about Y every 10 s, with endless iterations, until its tweens are killed.
        yield return new WaitForSeconds(16f);
        Go.killAllTweensWithTarget(eiffelGO.transform);
        Go.to(eiffelGO.transform, 1f, new GoTweenConfig().scale(Utils.GetScale(23.12f), false));
        yield return new WaitForSeconds(1f);
        Go.killAllTweensWithTarget(eiffelGO.transform);
        Go.to(eiffelGO.transform, 10f, new GoTweenConfig().localEulerAngles(new Vector3(0f, 360f, 0f), false).setIterations(-1));
    }

    private IEnumerator ShowHeart()
    {
        // Timeline from state 0: at 8 s the heart grows to 0.0025 over 0.2 s, and its fill runs
        // from 0 to 1 over 1.5 s. At 9.7 s it pulses between 0.0025 and 1.2 times that (0.003) for
        // 4 s, and at 13.7 s it shrinks away over 0.2 s.
        yield return new WaitForSeconds(TIME_SHOW_HEART);
        Go.killAllTweensWithTarget(heartGO.transform);
        Go.to(heartGO.transform, TIME_ANIM_HEART, new GoTweenConfig().scale(0.0025f, false));
        yield return new WaitForSeconds(TIME_ANIM_HEART);
        Image img = heartGO.GetComponent<Image>();
        Go.killAllTweensWithTarget(img);
        Go.to(img, 1.5f, new GoTweenConfig().floatProp("fillAmount", 1f, false));
        yield return new WaitForSeconds(1.5f);

        // The pulse target is read from the current scale, so it relies on the grow tween having
        // finished during the earlier wait.
        Go.to(heartGO.transform, 1f, new GoTweenConfig().scale(heartGO.transform.localScale * 1.2f, false).setIterations(-1, GoLoopType.PingPong));
        yield return new WaitForSeconds(TIME_SHOWING_HEART);
        // Killing the tweens ends the endless ping-pong before the shrink starts.
        Go.killAllTweensWithTarget(heartGO.transform);
        Go.to(heartGO.transform, TIME_ANIM_HEART, new GoTweenConfig().scale(0.0000001f, false));
        yield return new WaitForSeconds(TIME_ANIM_HEART);
    }

    private IEnumerator ShowEarthPoint()
    {
        // The Earth appears at 8 s, its point shows from 8.2 s to 11.2 s, and the Earth hides at
        // 12.2 s.
        yield return new WaitForSeconds(TIME_SHOW_EARTH);
        EarthBehaviour.GetInstance().Show(true, withAnim: true);
        yield return new WaitForSeconds(0.2f);
        EarthBehaviour.GetInstance().StartShowPoint(true);
        yield return new WaitForSeconds(3f);
        Debug.LogWarning("ShowEarthPoint");
        EarthBehaviour.GetInstance().StartShowPoint(false);
        yield return new WaitForSeconds(1f);
        EarthBehaviour.GetInstance().Show(false, withAnim: true);
    }

    private IEnumerator StartState_0_CO()
    {
        // 0.Show render
        GameObject[] list = GameObject.FindGameObjectsWithTag("Model3D");
        foreach (GameObject go in list)
        {
            // Only models recorded in LoadInitScales are restored, each over 0.5 s to its original
            // scale; tagged models not in the dictionary are left as they are.
            if (scalesRenders.ContainsKey(go.name))
            {
                Go.to(go.transform, 0.5f, new GoTweenConfig().scale(scalesRenders[go.name], false));
            }
        }
        // The portal and audio start only after the 0.5 s restore.
        yield return new WaitForSeconds(0.5f);


        // 1.Portal
        ShowParticleSystems(true);
        // WiseMen_Paris is the same key StartState_2_CO uses to read the clip's length.
        AudioManager.GetInstance().PlayAudioByKey("Speaker", "WiseMen_Paris");
        AudioManager.GetInstance().PlayAudioByKey("Portal", "Portal", true);
        AudioManager.GetInstance().PlayAudioByKey("Music", "Music", true, true, 0.1f, 3f);

        // TO_STATE_1
        NextState();
    }

    // ------------------------------------------------------------ STATE 1 -------------------------------------------------------------
    private void StartState_1()
    {
        StartCoroutine("StartState_1_CO");
    }

    private IEnumerator StartState_1_CO()
    {
        // Six seconds into state 1 the camels are scheduled 2, 5 and 7 s later (8, 11 and 13 s
        // in). Each one appears and starts walking a distance of 4 about 0.2 s later. State 2
        // begins at once without waiting for them.
        yield return new WaitForSeconds(6f);
        StartCoroutine(ShowCamel_CO(0, 2f));
        StartCoroutine(ShowCamel_CO(1, 5f));
        StartCoroutine(ShowCamel_CO(2, 7f));

        // STATE 2
        state++;
        // Same effect as NextState.
        changingState = true;
    }

    private IEnumerator ShowCamel_CO(int index, float timeWait)
    {
        yield return new WaitForSeconds(timeWait);
        ControllerCamels.GetInstance().Show(index, true, true);
        yield return new WaitForSeconds(0.2f);
        ControllerCamels.GetInstance().WalkDistance(index, 4f);
    }

    private void NextState()
    {
        state++;
        changingState = true;
    }


    // ------------------------------------------------------------ STATE 2 -------------------------------------------------------------    
    private void StartState_2()
    {
        StartCoroutine("StartState_2_CO");
    }

    private IEnumerator StartState_2_CO()
    {
        // State 2 only waits out the speaker clip's length and does nothing more.
        float lengthAudio = AudioManager.GetInstance().GetLenghtAudio("WiseMen_Paris");
        yield return new WaitForSeconds(lengthAudio);
    }

}
