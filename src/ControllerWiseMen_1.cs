/*
 * Runs a timed, three-state presentation for one scene. LoadScene records the tagged models'
 * scales and shrinks them, then finds the image canvas, the logo and the portal particles, and
 * sets the Earth point one second later. StartPresentation moves the state from -1 to 0 and raises
 * a flag that Update reads on the next frame, so each state's entry code runs once. State 0 starts
 * timed coroutines for the logo spin, the images, the Earth point and the audio, then moves to
 * state 1, which brings in three camels one after another; state 2 only yields. StopPresentation
 * kills the logo tween, hides the images, stops this component's coroutines and Invoke calls, and
 * resets the state to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControllerWiseMen_1 : MonoBehaviour
{
    #region GLOBALS
    private const float TIME_SHOW_EARTH = 9.0f;
    private const string NAME_POINT = "Estambul";
    private const string PORTAL = "Portal_04";
    private const string LOGO_MITEVIA = "LogoMitevia";
    private const string IMAGE_CANVAS = "ImageCanvas";
    /// <summary>
    /// Set by Start and again by LoadAuxVariables; GetInstance returns null until one of them has
    /// run on this component.
    /// </summary>
    private static ControllerWiseMen_1 instance;
    /// <summary>
    /// -1 means idle. StartPresentation and NextState each add one, and Update acts only on 0, 1
    /// and 2; any other value does nothing.
    /// </summary>
    private int state;
    /// <summary>
    /// Raised with each state change and cleared by Update before it dispatches, so a state's entry
    /// method runs once per change.
    /// </summary>
    private bool changingState;
    private ParticleSystem[] listPS;
    private GameObject logoMiteviaGO;
    private ImagesCanvas imageCanvas;
    /// <summary>
    /// Original local scale of each tagged model, keyed by object name; StartState_0_CO tweens the
    /// models back to these values.
    /// </summary>
    private Dictionary<string, Vector3> scalesRenders;
    #endregion

    private void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Must run before StartPresentation, because the state fields, canvas, logo and particle list
    /// are set here.
    /// </summary>
    public void LoadScene()
    {
        LoadInitScales();
        LoadAuxVariables();
        LoadComponents();

        ControllerCamels.GetInstance().LoadComponents();

        // The Earth attributes are set one second later, by method name; StopPresentation's
        // CancelInvoke drops the call if it is still pending.
        Invoke("SetAttrsEarthBehaviour", 1.0f);

        ControllerARPresentation.GetInstance().TargetLost();
    }

    public void SetAttrsEarthBehaviour()
    {
        EarthBehaviour.GetInstance().SetAttrs(NAME_POINT, 0.098f);
    }

    #region LOAD_COMPONENTS
    private void LoadInitScales()
    {
        scalesRenders = new Dictionary<string, Vector3>();

        // Only active objects with the tag are returned. Objects that share a name overwrite each
        // other's entry, so the last one found wins.
        GameObject[] reyesArray = GameObject.FindGameObjectsWithTag("Model3D");
        foreach (GameObject g in reyesArray)
        {
            scalesRenders[g.name] = g.transform.localScale;

            // Models whose names contain Gift, Spruce or Snow keep their size; every other tagged
            // model is shrunk to near zero until state 0 tweens it back.
            if (!g.name.Contains("Gift") && !g.name.Contains("Spruce") && !g.name.Contains("Snow"))
            {
                g.transform.localScale = Utils.GetScale(1E-07f);
            }
        }
    }
    #endregion

    void Update()
    {
        if (changingState)
        {
            // Cleared before the switch so that a coroutine which raises it again is handled on a
            // later frame.
            changingState = false;
            switch (state)
            {
                case 0:
                    StartState_0();
                    break;
                case 1:
                    StartState_1();
                    break;
                case 2:
                    StartState_2();
                    break;
            }
        }
    }

    public static ControllerWiseMen_1 GetInstance()
    {
        return instance;
    }

    private void LoadAuxVariables()
    {
        instance = this;
        state = -1;
        changingState = false;
    }

    /// <summary>
    /// Showing activates each object before Play; hiding stops emission before deactivating the
    /// object.
    /// </summary>
    private void ShowParticleSystems(bool show)
    {
        foreach (ParticleSystem g in listPS)
        {
            if (show)
            {
                g.gameObject.SetActive(true);
                g.Play();
            }
            else
            {
                g.Stop();
                g.gameObject.SetActive(false);
            }
        }
    }

    private void LoadComponents()
    {
        imageCanvas = GameObject.Find(IMAGE_CANVAS).GetComponentInChildren<ImagesCanvas>();
        logoMiteviaGO = GameObject.Find(LOGO_MITEVIA);
        listPS = GameObject.Find(PORTAL).GetComponentsInChildren<ParticleSystem>();
        ShowParticleSystems(false);
    }

    #region PRESENTATION
    /// <summary>
    /// Each call adds one to the state; from the idle -1, the first call enters state 0 on the next
    /// frame.
    /// </summary>
    public void StartPresentation()
    {
        state++;
        changingState = true;
    }

    public void StopPresentation()
    {
        Go.killAllTweensWithTarget(logoMiteviaGO.transform);

        imageCanvas.StarRot(false);
        imageCanvas.Show(false, true);

        StopAllCoroutines();

        CancelInvoke();

        changingState = false;
        state = -1;
    }
    #endregion

    #region STATE_0
    private void StartState_0()
    {
        Go.killAllTweensWithTarget(logoMiteviaGO.transform);
        // Spins the logo a full turn on Y every 8 seconds; -1 iterations repeat it until the tween
        // is killed here or in StopPresentation.
        Go.to(logoMiteviaGO.transform, 8.0f,
            new GoTweenConfig()
            .localEulerAngles(new Vector3(0, 360, 0), false)
            .setIterations(-1)
        );

        // These coroutines run side by side. The images and the Earth appear at 9 s, the models
        // are restored at once, and the audio wait runs alongside.
        StartCoroutine("ShowImages_CO");

        StartCoroutine("ShowEarthPoint");
        
        // START STATE MACHINE
        StartCoroutine("StartState_0_CO");

        StartCoroutine("WaitForEndAudio_CO");
    }

    /// <summary>
    /// Waits for the length of the speaker clip, then hides the point and, half a second later, the
    /// Earth. Depending on the clip's length, this can happen before or after ShowEarthPoint's own
    /// hide.
    /// </summary>
    IEnumerator WaitForEndAudio_CO()
    {
        float lengthAudio = AudioManager.GetInstance().GetLenghtAudio("WiseMen_Estambul");
        yield return new WaitForSeconds(lengthAudio);

        EarthBehaviour.GetInstance().StartShowPoint(false);
        yield return new WaitForSeconds(0.5f);
        EarthBehaviour.GetInstance().Show(false, true);
    }

    IEnumerator ShowImages_CO()
    {
        // SHOW IMAGES
        yield return new WaitForSeconds(TIME_SHOW_EARTH);

        imageCanvas.Show(true, true);
        imageCanvas.StarRot(true);
    }

    /// <summary>
    /// Timeline from the start of state 0: the Earth appears at 9 s, the point at 9.2 s, the point
    /// hides at 17.2 s and the Earth at 18.2 s.
    /// </summary>
    IEnumerator ShowEarthPoint()
    {
        yield return new WaitForSeconds(TIME_SHOW_EARTH);

        // SHOW POINT
        EarthBehaviour.GetInstance().Show(true, true);
        yield return new WaitForSeconds(0.2f);
        EarthBehaviour.GetInstance().StartShowPoint(true);

        // WAIT TIME UNTIL HIDE POINT
        yield return new WaitForSeconds(8);

        // HIDE POINT
        Debug.LogWarning("ShowEarthPoint");
        EarthBehaviour.GetInstance().StartShowPoint(false);
        yield return new WaitForSeconds(1);
        EarthBehaviour.GetInstance().Show(false, true);
    }

    /// <summary>
    /// Waits for the 0.5 s scale tweens, then shows the portal, starts the speaker, portal and
    /// music audio, and moves to state 1.
    /// </summary>
    IEnumerator StartState_0_CO()
    {
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Model3D"))
        {
            if (scalesRenders.ContainsKey(g.name))
            {
                Go.to(g.transform, 0.5f,
                    new GoTweenConfig().scale(scalesRenders[g.name], false));
            }
        }

        yield return new WaitForSeconds(0.5f);

        ShowParticleSystems(true);

        AudioManager.GetInstance().PlayAudioByKey("Speaker", "WiseMen_Estambul", false, false, 0.1f, 3.0f);
        AudioManager.GetInstance().PlayAudioByKey("Portal", "Portal", loop: true, finalVolume: 0.1f, timeFade: 3.0f);
        AudioManager.GetInstance().PlayAudioByKey("Music", "Music", loop: true, withFade: true, finalVolume: 0.1f, timeFade: 3.0f);

        NextState();
    }
    #endregion

    #region STATE_1
    private void StartState_1()
    {
        StartCoroutine("StartState_1_CO");
    }

    IEnumerator StartState_1_CO()
    {
        // Each camel appears at its own delay after this 6-second wait, for example camel 2 at 6 +
        // 5.2 = 11.2 s into state 1, and starts walking 0.2 s later.
        yield return new WaitForSeconds(6.0f);

        StartCoroutine(ShowCamel_CO(0, 2.0f));
        StartCoroutine(ShowCamel_CO(1, 3.5f));
        StartCoroutine(ShowCamel_CO(2, 5.2f));

        // State 2 is requested as soon as the three camel coroutines start, without waiting for
        // them to finish.
        state++;
        changingState = true;
    }

    IEnumerator ShowCamel_CO(int index, float timeWait)
    {
        yield return new WaitForSeconds(timeWait);
        ControllerCamels.GetInstance().Show(index, true, true);
        yield return new WaitForSeconds(0.2f);
        ControllerCamels.GetInstance().WalkDistance(index, 4.0f);
    }

    private void NextState()
    {
        state++;
        changingState = true;
    }
    #endregion

    #region STATE_2
    private void StartState_2()
    {
        StartCoroutine("StartState_2_CO");
    }

    /// <summary>
    /// State 2 yields one frame and ends; the state stays at 2 until StopPresentation.
    /// </summary>
    IEnumerator StartState_2_CO()
    {
        yield return null;
    }
    #endregion
}
