/*
 * Runs a timed, three-state presentation that adds a looping video to the scene. LoadScene records
 * the tagged models' scales and shrinks them, finds the image canvas, logo and portal particles,
 * and sets the Earth point 0.7 s later through Invoke. StartPresentation sets the state to 0 and
 * raises a flag that Update reads, so each state's entry code runs once per change. State 0 spins
 * the logo, schedules the images and the Earth point, restores the models, and then creates a
 * video player from a prefab and plays a clip. At the same time the speaker audio starts and the
 * state moves on. State 1 waits six seconds and state 2 only yields. StopPresentation stops and
 * destroys the video player, kills the logo tween, hides the images, stops coroutines and Invoke
 * calls, and returns the state to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControllerWiseMen_2 : MonoBehaviour
{
    #region GLOBALS
    private const float TIME_SHOW_EARTH = 9.0f;
    private const string NAME_POINT = "Atenas";
    private const string PORTAL = "Particles_Portal";
    private const string MEN_CHARACTER = "Men_Character";
    private const string FINAL_POS_MEN = "FinalPosMen";
    private const string LOGO_MITEVIA = "LogoMitevia";
    private const string IMAGE_CANVAS = "ImageCanvas";
    private static ControllerWiseMen_2 instance;
    /// <summary>
    /// -1 means idle. Each StartPresentation or NextState call adds one, and Update acts only on 0,
    /// 1 and 2.
    /// </summary>
    private int state;
    private bool changingState;
    private GameObject logoMiteviaGO;
    private ParticleSystem[] listPS;
    /// <summary>
    /// Set when the video prefab is created in state 0; it stays null if the prefab has no
    /// MediaPlayerCtrl component.
    /// </summary>
    private MediaPlayerCtrl mediaPlayerCtrl;
    private ImagesCanvas imageCanvas;
    /// <summary>
    /// Recorded local scale for each tagged model name, used to scale the models back in during
    /// state 0.
    /// </summary>
    private Dictionary<string, Vector3> scalesRenders;
    #endregion

    private void Start()
    {
        instance = this;
    }

    public void LoadScene()
    {
        LoadInitScales();
        LoadAuxVariables();
        LoadComponents();

        // The Earth attributes are applied 0.7 s after loading; CancelInvoke in StopPresentation
        // drops the call if it has not run yet.
        Invoke("LoadEarthBehaviour", 0.7f);
    }

    public void LoadEarthBehaviour()
    {
        EarthBehaviour.GetInstance().SetAttrs(NAME_POINT, 0.065f);
    }

    #region LOAD_COMPONENTS
    private void LoadInitScales()
    {
        scalesRenders = new Dictionary<string, Vector3>();

        GameObject[] reyesArray = GameObject.FindGameObjectsWithTag("Model3D");
        foreach (GameObject g in reyesArray)
        {
            scalesRenders[g.name] = g.transform.localScale;

            // Models whose names contain Gift, Spruce or Snow keep their size; the rest are shrunk
            // to near zero.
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
            // Cleared before dispatch so the entry method runs once; coroutines raise it again to
            // move to the next state.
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

    public static ControllerWiseMen_2 GetInstance()
    {
        return instance;
    }

    private void LoadAuxVariables()
    {
        instance = this;
        state = -1;
        changingState = false;
    }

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
    public void StartPresentation()
    {
        state++;
        changingState = true;
    }

    public void StopPresentation()
    {
        // After Destroy, Unity's overloaded equality makes the destroyed component compare equal
        // to null, so a repeated stop skips this block.
        if (mediaPlayerCtrl != null)
        {
            mediaPlayerCtrl.Stop();
            // A new start makes a new player.
            Destroy(mediaPlayerCtrl.gameObject);
        }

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
        Go.to(logoMiteviaGO.transform, 8.0f,
            new GoTweenConfig()
            .localEulerAngles(new Vector3(0, 360, 0), false)
            .setIterations(-1)
        );

        // These run alongside StartState_0_CO. The images appear 5 s into state 0 and the Earth at
        // 9 s.
        StartCoroutine("ShowImages_CO");

        StartCoroutine("ShowEarthPoint");

        // START STATE MACHINE
        StartCoroutine("StartState_0_CO");
    }

    IEnumerator ShowImages_CO()
    {
        // SHOW IMAGES
        yield return new WaitForSeconds(5.0f);

        imageCanvas.Show(true, true);
        imageCanvas.StarRot(true);
    }

    /// <summary>
    /// From the start of state 0: the Earth appears at 9 s, the point at 9.2 s, the point hides at
    /// 17.2 s and the Earth at 18.2 s.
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

    IEnumerator StartState_0_CO()
    {
        // The portal particles stay hidden in this scene; LoadComponents has already hidden them,
        // and this call repeats that.
        ShowParticleSystems(false);

        AudioManager.GetInstance().PlayAudioByKey("Music", "Music", loop: true, withFade: true, finalVolume: 0.1f, timeFade: 3.0f);

        // Restores, over 0.5 s, every active tagged model whose name was recorded, before the
        // video and speaker start.
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Model3D"))
        {
            if (scalesRenders.ContainsKey(g.name))
            {
                Go.to(g.transform, 0.5f,
                    new GoTweenConfig().scale(scalesRenders[g.name], false));
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Started as its own coroutine so the speaker audio and NextState below don't wait for the
        // roughly 1.2 s the video setup takes.
        StartCoroutine("CreateVideoManagerAndPlay_CO");

        AudioManager.GetInstance().PlayAudioByKey("Speaker", "WiseMen_Atenas", false, false, 0.1f, 3.0f);

        NextState();
    }

    /// <summary>
    /// Builds the player under the AtenasAR object at near-zero scale. It unloads, waits 0.5 s,
    /// loads the clip, waits 0.5 s, then grows the player to uniform scale 3 over 0.2 s. Playback
    /// starts only when that tween completes.
    /// </summary>
    IEnumerator CreateVideoManagerAndPlay_CO()
    {
        GameObject videoMangerGO;

        videoMangerGO = Instantiate(Resources.Load<GameObject>("Prefabs/VideoManager"));
        if (videoMangerGO != null)
        {
            videoMangerGO.name = "VideoManager";
            videoMangerGO.transform.SetParent(GameObject.Find("AtenasAR").transform);
            videoMangerGO.transform.localPosition = new Vector3(1.47f, 0.79f, -1.56f);
            videoMangerGO.transform.localRotation = Quaternion.Euler(new Vector3(45.0f, 0.0f, 0.0f));
            videoMangerGO.transform.localScale = Utils.GetScale(1E-07f);
            mediaPlayerCtrl = videoMangerGO.GetComponent<MediaPlayerCtrl>();
            if (mediaPlayerCtrl != null)
            {
                // Looping is set before the clip is loaded.
                mediaPlayerCtrl.m_bLoop = true;
                mediaPlayerCtrl.UnLoad();
                yield return new WaitForSeconds(0.5f);
                mediaPlayerCtrl.Load("atenas.mp4");
                yield return new WaitForSeconds(0.5f);

                Go.killAllTweensWithTarget(videoMangerGO.transform);
                Go.to(videoMangerGO.transform, 0.2f,
                    new GoTweenConfig().scale(1 * 3f, false)
                    .onComplete(
                        obj => 
                        { 
                            // Reads the field, so Play goes to whichever player is stored there
                            // when the tween completes.
                            mediaPlayerCtrl.Play();
                        }
                    )
                );
            }
            else
            {
                Debug.LogWarning("ERROR: CreateVideoManagerAndPlay_CO(): Not attached <MediaPlayerCtrl> component");
            }
        }
        else
        {
            Debug.LogWarning("ERROR: CreateVideoManagerAndPlay_CO(): Could not instantiate <Prefabs/VideoManager>");
        }
    }
    #endregion

    #region STATE_1
    private void StartState_1()
    {
        StartCoroutine("StartState_1_CO");
    }

    IEnumerator StartState_1_CO()
    {
        // State 1 only waits 6 s before asking for state 2, which yields one frame and ends.
        yield return new WaitForSeconds(6.0f);

        state++;
        changingState = true;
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

    IEnumerator StartState_2_CO()
    {
        yield return null;
    }
    #endregion
}
