/*
 * Runs a timed presentation around a senator figure, a Coliseum model, a gift group and a looping
 * video. LoadScene records the tagged models' scales and shrinks them, builds the senator's
 * gesture list, and shrinks the Coliseum, senator and gifts to near zero. It also hides the portal
 * particles and sets the Earth point 0.7 s later. StartPresentation moves the state to 0, and
 * Update runs that state's entry once. State 0 starts parallel coroutines that bring in the Earth
 * point, the images, the Coliseum, the video and the gifts at fixed times, while the senator grows
 * in and starts its gestures and speech. State 0 then moves to state 1, which passes to state 2
 * after one frame; state 2 waits for the length of the speech clip. StopPresentation kills the
 * model tweens, shrinks the gifts, removes the video player, stops the portal, hides the images
 * and resets the state to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControllerWiseMen_3 : MonoBehaviour
{
    #region GLOBALS
    /// <summary>
    /// The Earth appears 2 s into state 0.
    /// </summary>
    private const float TIME_SHOW_EARTH = 2.0f;
    private const float TIME_ANIM_GIFT = 0.2f;
    /// <summary>
    /// Seconds from the start of state 0 before the gifts appear. TIME_SHOWING_GIFTS is how long
    /// they stay, and TIME_ANIM_GIFT is the length of each scale tween.
    /// </summary>
    private const float TIME_SHOW_GIFTS = 25.0f;
    private const float TIME_SHOWING_GIFTS = 4.0f;
    private const string NAME_POINT = "Roma";
    private const string PORTAL = "Particles_Portal";
    private const string GIFTS = "CenterGifts";
    private const string SENATOR = "Senator";
    private const string SENATOR_INFO = "SenatorInfo";
    private const string IMAGE_CANVAS = "ImageCanvas";
    private const string COLISEUM = "Coliseum";
    private static ControllerWiseMen_3 instance;
    /// <summary>
    /// -1 means idle. StartPresentation and NextState add one, and Update acts only on 0, 1 and 2.
    /// </summary>
    private int state;
    private bool changingState;
    private GameObject giftsGO;
    private GameObject senatorGO;
    private GameObject colliseumGO;
    private SenatorHandler senatorHandler;
    /// <summary>
    /// Gesture sequence handed to SenatorHandler once the senator has finished growing in.
    /// </summary>
    private List<AnimInfo> listAnims;
    private ParticleSystem[] listPS;
    private Dictionary<string, Vector3> scalesRenders;
    /// <summary>
    /// Set when the video prefab is created about 15 s into state 0; it stays null before that, or
    /// if the prefab has no MediaPlayerCtrl.
    /// </summary>
    private MediaPlayerCtrl mediaPlayerCtrl;
    private ImagesCanvas imageCanvas;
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

        Invoke("LoadEarthAttrs", 0.7f);
    }

    public void LoadEarthAttrs()
    {
        EarthBehaviour.GetInstance().SetAttrs(NAME_POINT, 0.056f);
    }

    #region LOAD_COMPONENTS
    private void LoadInitScales()
    {
        scalesRenders = new Dictionary<string, Vector3>();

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
            // Cleared before dispatch so the entry method runs once per state change.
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

    public static ControllerWiseMen_3 GetInstance()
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
        // The Coliseum, senator and gifts are looked up by name below and shrunk after
        // LoadInitScales has run, so they stay hidden until their own coroutines scale them in.
        LoadAnimsList();

        imageCanvas = GameObject.Find(IMAGE_CANVAS).GetComponentInChildren<ImagesCanvas>();
        
        colliseumGO = GameObject.Find(COLISEUM);
        colliseumGO.transform.localScale = Utils.GetScale(1E-07f);

        senatorGO = GameObject.Find(SENATOR);
        senatorHandler = senatorGO.GetComponent<SenatorHandler>();
        senatorGO.transform.localScale = Utils.GetScale(1E-07f);

        giftsGO = GameObject.Find(GIFTS);
        giftsGO.transform.localScale = Utils.GetScale(1E-07f);

        listPS = GameObject.Find(PORTAL).GetComponentsInChildren<ParticleSystem>();
        ShowParticleSystems(false);
    }

    /// <summary>
    /// Twelve entries: six gestures, each followed by a NOTHING entry with 0.1.
    /// </summary>
    private void LoadAnimsList()
    {
        List<AnimInfo> list = new List<AnimInfo>();
        list.Add(new AnimInfo(SenatorAnimatorController.POINTGROUND, 2.0f));
        list.Add(new AnimInfo(SenatorAnimatorController.NOTHING, 0.1f));
        list.Add(new AnimInfo(SenatorAnimatorController.FINGER_UP, 4.0f));
        list.Add(new AnimInfo(SenatorAnimatorController.NOTHING, 0.1f));
        list.Add(new AnimInfo(SenatorAnimatorController.ARMS_WIDE, 4.0f));
        list.Add(new AnimInfo(SenatorAnimatorController.NOTHING, 0.1f));
        list.Add(new AnimInfo(SenatorAnimatorController.FINGER_UP, 4.0f));
        list.Add(new AnimInfo(SenatorAnimatorController.NOTHING, 0.1f));
        list.Add(new AnimInfo(SenatorAnimatorController.POINTGROUND, 4.0f));
        list.Add(new AnimInfo(SenatorAnimatorController.NOTHING, 0.1f));
        list.Add(new AnimInfo(SenatorAnimatorController.FINGER_UP, 11.0f));
        list.Add(new AnimInfo(SenatorAnimatorController.NOTHING, 0.1f));
        this.listAnims = list;
    }

    #region PRESENTATION
    public void StartPresentation()
    {
        state++;
        changingState = true;
    }

    public void StopPresentation()
    {
        // The Coliseum, senator and gift tweens are killed, the gifts hidden, the video and the
        // portal stopped; a new start makes a new video player.
        Go.killAllTweensWithTarget(colliseumGO.transform);
        Go.killAllTweensWithTarget(senatorGO.transform);
        Go.killAllTweensWithTarget(giftsGO.transform);
        // The gifts are set back to near zero at once, so the next start grows them from there.
        giftsGO.transform.localScale = Utils.GetScale(1E-07f);
        if (mediaPlayerCtrl != null)
        {
            mediaPlayerCtrl.Stop();
            // After Destroy, the component compares equal to null under Unity's equality, so a
            // repeated stop skips this block.
            Destroy(mediaPlayerCtrl.gameObject);
        }
        ShowParticleSystems(false);
        AudioManager.GetInstance().StopAudio("Portal");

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
        // These coroutines run side by side; the times in the comments below count from this
        // frame.
        StartCoroutine("ShowColliseum_CO");

        StartCoroutine("ShowImages_CO");

        StartCoroutine("ShowEarthPoint");

        // START COROUTINE
        StartCoroutine("ShowGiftsElements");

        // START STATE MACHINE
        StartCoroutine("StartState_0_CO");
    }

    IEnumerator ShowColliseum_CO()
    {
        // Coliseum timeline: it grows at 11 s over 1 s with a BackOut overshoot, starts an endless
        // spin of one turn every 20 s at 12 s, and creates the video at 15 s.
        yield return new WaitForSeconds(11.0f);

        Go.killAllTweensWithTarget(colliseumGO.transform);
        Go.to(colliseumGO.transform, 1.0f,
            new GoTweenConfig().scale(Utils.GetScale(34.78f), false).setEaseType(GoEaseType.BackOut));

        yield return new WaitForSeconds(1.0f);

        Go.to(colliseumGO.transform, 20.0f,
            new GoTweenConfig()
            .localEulerAngles(new Vector3(0, 360, 0), false)
            .setIterations(-1)
        );

        yield return new WaitForSeconds(3.0f);

        StartCoroutine("CreateVideoManagerAndPlay_CO");
    }

    IEnumerator ShowImages_CO()
    {
        // SHOW IMAGES
        yield return new WaitForSeconds(9.0f);

        imageCanvas.Show(true, true);
        imageCanvas.StarRot(true);
    }

    /// <summary>
    /// Gift timeline: the gifts grow to scale one over 0.2 s at 25 s and spin one turn every 5 s
    /// from 25.2 s. At 29.2 s the spin is killed and they shrink over 0.2 s, ending at 29.4 s.
    /// </summary>
    IEnumerator ShowGiftsElements()
    {
        // WAIT TO SHOW GIFTS
        yield return new WaitForSeconds(TIME_SHOW_GIFTS);

        // SHOW GIFTS
        Go.killAllTweensWithTarget(giftsGO.transform);
        Go.to(giftsGO.transform, TIME_ANIM_GIFT, new GoTweenConfig().scale(Vector3.one, false));
        yield return new WaitForSeconds(TIME_ANIM_GIFT);
        Go.to(giftsGO.transform, 5.0f,
            new GoTweenConfig()
            .localEulerAngles(new Vector3(0, 360, 0), false)
            .setIterations(-1)
        );

        // WAIT TO HIDE GIFTS
        yield return new WaitForSeconds(TIME_SHOWING_GIFTS);

        // HIDE GIFTS
        Go.killAllTweensWithTarget(giftsGO.transform);
        Go.to(giftsGO.transform, TIME_ANIM_GIFT, new GoTweenConfig().scale(1E-07f, false));
        yield return new WaitForSeconds(TIME_ANIM_GIFT);
    }

    IEnumerator ShowEarthPoint()
    {
        // The Earth appears at 2 s and the point at 2.2 s; the point hides at 5.2 s and the Earth
        // at 6.2 s.
        yield return new WaitForSeconds(TIME_SHOW_EARTH);

        // SHOW POINT
        EarthBehaviour.GetInstance().Show(true, true);
        yield return new WaitForSeconds(0.2f);
        EarthBehaviour.GetInstance().StartShowPoint(true);

        // WAIT TIME UNTIL HIDE POINT
        yield return new WaitForSeconds(3);

        // HIDE POINT
        Debug.LogWarning("ShowEarthPoint");
        EarthBehaviour.GetInstance().StartShowPoint(false);
        yield return new WaitForSeconds(1);
        EarthBehaviour.GetInstance().Show(false, true);
    }

    /// <summary>
    /// Places the player under the RomaAR object at near-zero scale. It unloads, waits 0.5 s, loads
    /// the clip, waits 0.5 s and grows the player to uniform scale 2 over 0.2 s. It plays when that
    /// tween completes, about 16.2 s into state 0.
    /// </summary>
    IEnumerator CreateVideoManagerAndPlay_CO()
    {
        GameObject videoMangerGO;

        videoMangerGO = Instantiate(Resources.Load<GameObject>("Prefabs/VideoManager"));
        if (videoMangerGO != null)
        {
            videoMangerGO.name = "VideoManager";
            videoMangerGO.transform.SetParent(GameObject.Find("RomaAR").transform);
            videoMangerGO.transform.localPosition = new Vector3(-0.16f, 2.01f, 1.27f);
            videoMangerGO.transform.localRotation = Quaternion.Euler(new Vector3(7.72f, 0.0f, 0.0f));
            videoMangerGO.transform.localScale = Utils.GetScale(1E-07f);
            mediaPlayerCtrl = videoMangerGO.GetComponent<MediaPlayerCtrl>();
            if (mediaPlayerCtrl != null)
            {
                mediaPlayerCtrl.m_bLoop = true;
                mediaPlayerCtrl.UnLoad();
                yield return new WaitForSeconds(0.5f);
                mediaPlayerCtrl.Load("roma.mp4");
                yield return new WaitForSeconds(0.5f);

                Go.killAllTweensWithTarget(videoMangerGO.transform);
                Go.to(videoMangerGO.transform, 0.2f,
                    new GoTweenConfig().scale(2f, false)
                    .onComplete(
                        obj =>
                        {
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

    /// <summary>
    /// Main line of state 0: music and model restore at 0 s, portal particles and sound at 0.5 s,
    /// senator grows in at 1.5 s, and at 2.5 s the portal turns off and state 1 is requested.
    /// </summary>
    IEnumerator StartState_0_CO()
    {
        AudioManager.GetInstance().PlayAudioByKey("Music", "Music", loop: true, withFade: true, finalVolume: 0.1f, timeFade: 3.0f);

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

        AudioManager.GetInstance().PlayAudioByKey("Portal", "Portal", loop: true, finalVolume: 0.1f, timeFade: 3.0f);

        yield return new WaitForSeconds(1.0f);

        // The target scale is read from the SenatorInfo object's local scale at this moment. The
        // gestures and speech start only when the 0.5 s grow tween completes, about 2 s into state
        // 0.
        Go.to(senatorGO.transform, 0.5f,
            new GoTweenConfig().setEaseType(GoEaseType.BackOut)
            .scale(GameObject.Find(SENATOR_INFO).transform.localScale, false)
            .onComplete(
                obj =>
                {
                    senatorHandler.SetAnimsList(listAnims);
                    senatorHandler.PlayAnimList();
                    AudioManager.GetInstance().PlayAudioByKey("Speaker", "WiseMen_Roma", false, false, 0.1f, 3.0f);
                }
            )
        );

        yield return new WaitForSeconds(1.0f);

        // Runs at 2.5 s, so the portal shows for 2 s in total.
        ShowParticleSystems(false);
        AudioManager.GetInstance().StopAudio("Portal");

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
        // Waits one frame, then requests state 2.
        yield return null;

        state++;
        changingState = true;
    }

    /// <summary>
    /// Shows the camel at index after timeWait seconds and calls WalkDistance on it 0.2 s later.
    /// </summary>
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
    /// Waits for the length of the speech clip and ends. Nothing follows the wait, and the state
    /// stays at 2 until StopPresentation.
    /// </summary>
    IEnumerator StartState_2_CO()
    {
        float lengthAudio = AudioManager.GetInstance().GetLenghtAudio("WiseMen_Roma");

        yield return new WaitForSeconds(lengthAudio);
    }
    #endregion
}
