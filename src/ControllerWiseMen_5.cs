/*
 * Runs a timed AR presentation as a three-state machine driven by state and changingState, which
 * Update dispatches one frame after each change. LoadScene records and shrinks the tagged models
 * and hides the wood, fire and portal particles. State 0 restores the models, starts the portal
 * and audio, and schedules the Earth point at 3.5 s and the fire at 18 s. State 1 staggers three
 * camels. State 2 waits until seven seconds before the speaker clip ends, fills the FelizNavidad
 * image, and then stops the presentation itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ControllerWiseMen_5 : MonoBehaviour
{
    private const float TIME_SHOW_EARTH = 3.5f;
    private const float TIME_ANIM_FIRE = 0.2f;
    private const float TIME_SHOW_FIRE = 18f;

    private const string NAME_POINT = "Pirineos";

    private const string PORTAL = "Particles_Portal";
    private const string WOOD = "Wood";
    private const string FIRE = "Fire";
    private const string FELIZ_NAVIDAD = "FelizNavidad";

    private static ControllerWiseMen_5 instance;

    /// <summary>
    /// -1 means idle. StartPresentation and the state coroutines increment it, and Update starts
    /// the matching StartState_N only once.
    /// </summary>
    private int state;
    private bool changingState;

    private GameObject woodGO;
    private ParticleSystem firePS;

    private ParticleSystem[] listPS;
    /// <summary>
    /// Keyed by GameObject name, so duplicate names keep only the last scale recorded.
    /// </summary>
    private Dictionary<string, Vector3> scalesRenders;

    private void Start()
    {
        instance = this;
    }

    public void LoadScene()
    {
        LoadInitScales();
        LoadAuxVariables();
        LoadComponents();
        ControllerCamels.GetInstance().LoadComponents();
        // Invoked by name after 1 s; StopPresentation's CancelInvoke drops it if it is still
        // pending.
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
            // Models whose names contain Gift, Spruce or Snow keep their size; all other tagged
            // models are shrunk until state 0 restores them.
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

    public static ControllerWiseMen_5 GetInstance()
    {
        return instance;
    }

    // ---------------------------------------- //
    private void LoadAuxVariables()
    {
        instance = this;
        // -1 so that the first StartPresentation lands on state 0.
        state = -1;
        changingState = false;
    }

    /// <summary>
    /// Only the portal's systems are switched; one whose name contains "Fire" waits for ShowFire.
    /// </summary>
    private void ShowParticleSystems(bool show)
    {
        foreach (ParticleSystem ps in listPS)
        {
            if (!ps.name.Contains(FIRE))
            {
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
    }

    private void LoadComponents()
    {
        woodGO = GameObject.Find(WOOD);
        // The wood starts at a near-zero scale, and the fire is stopped and inactive; ShowFire
        // brings both in.
        woodGO.transform.localScale = Utils.GetScale(0.0000001f);

        firePS = GameObject.Find(FIRE).GetComponent<ParticleSystem>();
        firePS.Stop();
        firePS.gameObject.SetActive(false);

        // The portal's systems start hidden, and the Fire name filter in ShowParticleSystems keeps
        // any fire system among them out of this call.
        listPS = GameObject.Find(PORTAL).GetComponentsInChildren<ParticleSystem>();
        ShowParticleSystems(false);
    }

    public void StartPresentation()
    {
        state++;
        changingState = true;
    }

    public void StopPresentation()
    {
        // StopAllCoroutines ends every coroutine on this component, including the camel ones. No
        // tweens are killed, so the wood and fire stay as they are.
        StopAllCoroutines();
        CancelInvoke();
        changingState = false;
        state = -1;
    }


    // ------------------------------------------------------------ STATE 0 -------------------------------------------------------------
    private void StartState_0()
    {
        // All three coroutines start together; they are started by name, so their method names
        // must stay as they are.
        StartCoroutine("ShowEarthPoint");
        StartCoroutine("ShowFire");
        StartCoroutine("StartState_0_CO");
    }

    private IEnumerator ShowFire()
    {
        // At 18 s the wood scales to 1 over 0.2 s, and only after that is the fire object
        // activated and played.
        yield return new WaitForSeconds(TIME_SHOW_FIRE);
        Go.killAllTweensWithTarget(woodGO.transform);
        Go.to(woodGO.transform, TIME_ANIM_FIRE, new GoTweenConfig().scale(1f, false));
        yield return new WaitForSeconds(TIME_ANIM_FIRE);
        firePS.gameObject.SetActive(true);
        firePS.Play();
    }

    private IEnumerator ShowEarthPoint()
    {
        // The Earth shows at 3.5 s, its point shows from 3.7 s to 6.7 s, and the Earth hides at
        // 7.7 s.
        yield return new WaitForSeconds(TIME_SHOW_EARTH);
        EarthBehaviour.GetInstance().Show(true, withAnim: true);
        yield return new WaitForSeconds(0.2f);
        EarthBehaviour.GetInstance().StartShowPoint(true);
        yield return new WaitForSeconds(3);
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
            // scale.
            if (scalesRenders.ContainsKey(go.name))
            {
                Go.to(go.transform, 0.5f, new GoTweenConfig().scale(scalesRenders[go.name], false));
            }
        }
        yield return new WaitForSeconds(0.5f);


        // 1.Portal
        ShowParticleSystems(true);
        // WiseMen_Pirineos is the same key StartState_2_CO uses for the clip's length.
        AudioManager.GetInstance().PlayAudioByKey("Speaker", "WiseMen_Pirineos");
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
        // The camels appear 8, 11 and 13 s after state 1 starts and walk a distance of 6. State 2
        // begins immediately without waiting for them.
        yield return new WaitForSeconds(6f);
        StartCoroutine(ShowCamel_CO(0, 2f));
        StartCoroutine(ShowCamel_CO(1, 5f));
        StartCoroutine(ShowCamel_CO(2, 7f));

        // STATE 2
        state++;
        changingState = true;
    }

    private IEnumerator ShowCamel_CO(int index, float timeWait)
    {
        yield return new WaitForSeconds(timeWait);
        ControllerCamels.GetInstance().Show(index, true, true);
        yield return new WaitForSeconds(0.2f);
        ControllerCamels.GetInstance().WalkDistance(index, 6f);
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
        // Example: for a 40 s clip the wait is 33 s, the image fills over 2 s, and
        // StopPresentation runs at 35 s, which also ends this coroutine. A clip under 7 s gives a
        // negative wait, which adds no delay.
        float lengthAudio = AudioManager.GetInstance().GetLenghtAudio("WiseMen_Pirineos");
        yield return new WaitForSeconds(lengthAudio - 7f);
        // Looked up only here with GameObject.Find, which finds only active objects. The fill is
        // reset to 0 before it is tweened to 1.
        Image img = GameObject.Find(FELIZ_NAVIDAD).GetComponent<Image>();
        img.fillAmount = 0;
        Go.killAllTweensWithTarget(img);
        Go.to(img, 2f, new GoTweenConfig().floatProp("fillAmount", 1f, false));
        yield return new WaitForSeconds(2f);
        StopPresentation();
    }
}
