/*
 * Runs the AR catalogue scene. Buttons request models from asset bundles through Loader. Loaded
 * models are placed with the transform taken from GUIARSurface and registered by name and by the
 * selected button. Tracking events show or hide every registered model's renderers and canvases.
 * Touches or clicks raycast into the scene to play a model's animation. When orientation changes,
 * every model and the sun light are turned 90° on X, about the rotation stored for that model. The
 * dictionaries are created in Start, so the other methods depend on Start having run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ControllerCatalogueAR : MonoBehaviour {
    private const string SUN_NAME = "Sun";

    private static ControllerCatalogueAR instance;

    private bool isLoading;
    /// <summary>
    /// Model name (with "(Clone)" removed) to model instance; this drives show/hide and orientation
    /// changes.
    /// </summary>
    private Dictionary<string, GameObject> rendersGOList;
    /// <summary>
    /// Selected button name to the model it loaded; this is used for rescaling, hiding and the
    /// "already created" check.
    /// </summary>
    private Dictionary<string, GameObject> buttonsModelsList;
    // PAPER_RENDER_ROTATIONS
    private Dictionary<string, Quaternion> paperRotations;

    // PROYECCION DE LA LUZ
    private GameObject sunGO;
    /// <summary>
    /// The sun's initial local rotation, used as the base for its orientation adjustment.
    /// </summary>
    private Quaternion paperSunRot;

    // TO CHECK IF PAPER IS ON SCREEN
    private bool paperMonitor_tracking;

    void Start () {
        Utils.LoadScreenConfiguration ();

        instance = this;

        rendersGOList = new Dictionary<string, GameObject>();
        buttonsModelsList = new Dictionary<string, GameObject>();
        paperRotations = new Dictionary<string, Quaternion> ();

        GUIARSurface.GetInstance().LoadActionsButtons();
        GUIARView.GetInstance().LoadActionsButtons();

        paperMonitor_tracking = true;

        sunGO = GameObject.Find(SUN_NAME);
        paperSunRot = sunGO.transform.localRotation;
    }

    /// <summary>
    /// When paper_monitor is false, each model gets -90° on X and the sun +90°, both on top of
    /// their stored base rotations. True restores the base rotations. The sun is set inside the
    /// loop, so with no registered models it keeps its current rotation.
    /// </summary>
    public void NotificateChangeOrientation(bool paper_monitor) {
        paperMonitor_tracking = paper_monitor;

        foreach(KeyValuePair<string, GameObject> entry in rendersGOList) {
            Quaternion modelQuat = paperRotations[entry.Key];
            Quaternion sunQuat   = paperSunRot;

            if(!paper_monitor) {
                modelQuat *= Quaternion.Euler (-90, 0, 0);
                sunQuat   *= Quaternion.Euler (90, 0, 0);
            }

            entry.Value.transform.localRotation = modelQuat;
            sunGO.transform.localRotation = sunQuat;
        }
    }

    void Update () {
        // Progress is only forwarded while SetIsLoading(true) is in effect and Loader has an
        // active request.
        if(Loader.wwwRequest != null && isLoading) {
            GUIARSurface.GetInstance().SetLoadingProcess(Loader.wwwRequest.downloadProgress);
        }

        // On devices the raycast runs on every frame that exactly one touch is held, not only on
        // touch start, and is skipped when the pointer is over UI. The editor path fires once per
        // mouse press and skips the UI check.
        if(Application.isMobilePlatform && Input.touchCount == 1 && !IsPointerOverUIObject()) {
            LaunchRaycast_PlayAnimModel(Input.GetTouch(0).position);
        }
        else if(Application.isEditor && Input.GetMouseButtonDown(0)) {
            LaunchRaycast_PlayAnimModel(Input.mousePosition);
        }
    }

    /// <summary>
    /// The hit collider's object and its children are searched for AnimatedToyBehaviour, so the
    /// collider may sit on a parent of the animated part.
    /// </summary>
    private void LaunchRaycast_PlayAnimModel(Vector3 rayTargetPos) {
        Ray ray = Camera.main.ScreenPointToRay(rayTargetPos);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit)) {
            Debug.LogWarning("TOCADO ==> " + hit.collider.gameObject.name);
            AnimatedToyBehaviour scriptAnim = hit.collider.gameObject.GetComponentInChildren<AnimatedToyBehaviour>();
            if(scriptAnim != null) {
                scriptAnim.PlayAnim();
            }
            else {
                Debug.LogWarning ("ERROR: " + GetType() + ": LaunchRaycast_PlayAnimModel(): Not attached <AnimatedToyBehaviour>");
            }
        }
    }

    /// <summary>
    /// The EventSystem raycast uses Input.mousePosition; any UI hit at that point counts as being
    /// over UI.
    /// </summary>
    private bool IsPointerOverUIObject() {
        PointerEventData eventPosition = new PointerEventData(EventSystem.current);
        eventPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventPosition, results);

        return results.Count > 0;
    }
    
    public void ExitHandler() {
        // The cache is cleared and the "Start" scene loaded only in the callback, after the black
        // panel has been shown.
        GUIBlackPanel.GetInstance().Show(true, true, () => {
            Utils.CleanCache ();
            Utils.LoadNextScene("Start");
        });
    }

    /** GET INSTANCE FROM SINGLETON **/
    public static ControllerCatalogueAR GetInstance() {
        return instance;
    }

    /** TARGET DETECTED / NOT DETECTED **/
    private void ShowRenders (bool show) {
        foreach (KeyValuePair<string, GameObject> entry in rendersGOList) {
            ShowRenderGO(entry.Value, show);
        }
    }

    /** SHOW|HIDE A GIVEN GAMEOBJECT **/
    private void ShowRenderGO(GameObject go, bool show) {
        if(go != null) {
            Renderer[] rendererList = go.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rendererList) r.enabled = show;
            
            Canvas[] canvasList = go.GetComponentsInChildren<Canvas>();
            foreach (Canvas c in canvasList) c.enabled = show;
        }
        else {
            Debug.LogWarning ("ERROR: " + GetType() + ": ShowRenderGO(): GameObject<go> is NULL");
        }
    }

    public void TargetFound () {
        GUIARSurface.GetInstance().Show(true, true);

        ShowRenders(true);
    }

    public void TargetLost () {
        GUIARSurface.GetInstance().Show(false, false);

        ShowRenders(false);
    }

    public void HandlerARButton(GameObject goButton) {
        // The bundle key is "0_" plus the button name; for example, a button named "Chair" gives
        // "0_Chair".
        Utils.ASSETBUNDLE_DOWNLOAD = 0 + "_" + goButton.name;

        // Loader decides which of the two callbacks runs: one starts the bundle download
        // coroutine, and the other loads the model from the web.
        Loader.CheckAssetBundle(Utils.ASSETBUNDLE_DOWNLOAD, () => {
            StartCoroutine(Loader.GetAssetBundleFromURLPath(true));
        }, () => {
            Loader.LoadModelFromWeb();
        });
    }

    public void SetIsLoading(bool value) {
        isLoading = value;
    }

    public void LoadModel_FromAB(GameObject go) {
        Transform attrsModel = GUIARSurface.GetInstance().GetAttrsForModel();

        // Instantiated objects carry a "(Clone)" suffix; removing it keeps the dictionary keys
        // equal to the prefab name.
        go.name = go.name.Replace ("(Clone)", string.Empty);
        go.transform.position      = attrsModel.transform.position;
        go.transform.localRotation = attrsModel.transform.localRotation;
        go.transform.localScale    = attrsModel.transform.localScale;

        // INSERT PaperRenderRotation
        if(!paperRotations.ContainsKey(go.name)) {
            // Only the first rotation per name is stored, so a reloaded model keeps its original
            // base rotation.
            paperRotations[go.name] = attrsModel.transform.localRotation;
        }

        // LAYING DOWN => INCREMENT -90 ON X AXIS
        if(!paperMonitor_tracking) {
            // A model loaded while laid down gets the same -90° X offset that
            // NotificateChangeOrientation applies.
            go.transform.localRotation = attrsModel.transform.localRotation * Quaternion.Euler(-90.0f, 0, 0);
        }

        if(!rendersGOList.ContainsKey(go.name)) {
            rendersGOList[go.name] = go;
            Debug.LogWarning ("registrando <" + go.name + "> <" + go + ">");
        }

        InsertRowInRelation_ButtonsModels (go);
    }

    private void InsertRowInRelation_ButtonsModels(GameObject go) {
        // The button selected in GUIARSurface at load time is the one tied to this model; a button
        // that already has a model keeps it.
        string nameButton = GUIARSurface.GetInstance().GetSelectedNameButton();
        if(!buttonsModelsList.ContainsKey(nameButton)) {
            buttonsModelsList[nameButton] = go;
        }
    }

    public void HideLoadingProcess() {
        GUIARSurface.GetInstance().HideLoadingProcess();
    }

    /// <summary>
    /// The button must already be a key in buttonsModelsList, because the indexer is used without a
    /// check. The target scale is read from the button's second child.
    /// </summary>
    public void ReScaleModelByButtonInfo(GameObject goButton) {
        if(goButton != null) {
            GameObject goModel  = buttonsModelsList[goButton.name];
            Transform modelAttr = goButton.transform.GetChild(1);

            Go.killAllTweensWithTarget(goModel.transform);
            Go.to(goModel.transform, 0.2f, new GoTweenConfig().scale(modelAttr.localScale).onComplete( (obj) => { 
                goButton.GetComponent<GUICatalogueItem>().ShowARHideIcon(false); 
            }));
         }
    }

    /** MSG FROM GUIARSURFACE|SCROLL **/
    public void HideCurrentModel (GameObject goButton) {
        Debug.LogWarning ("==>" + goButton.name);
        // A button with no loaded model is ignored. Otherwise the model shrinks to near-zero scale
        // over 0.2 s, and then the button's icon state is updated.
        if(buttonsModelsList.ContainsKey(goButton.name)) {
            GameObject goModel = buttonsModelsList[goButton.name];

            if(goModel != null) {
                Go.killAllTweensWithTarget(goModel.transform);
                Go.to(goModel.transform, 0.2f, new GoTweenConfig().scale(0.0000001f).onComplete( (obj) => { 
                    goButton.GetComponent<GUICatalogueItem>().ShowARHideIcon(true); 
                }));
            }
            else {
                Debug.LogWarning ("ERROR: " + GetType() + ": HideCurrentModel(): GameObject<go> is NULL");
            }            
        }
    }

    /// <summary>
    /// Returns false when the dictionary is null, which is the case before Start has run.
    /// </summary>
    public bool CheckGOIsCreated (string nameButton) {
        if(buttonsModelsList != null) {
            Debug.LogWarning ("CheckGOIsCreated(): <" + nameButton + "> => " + buttonsModelsList.ContainsKey(nameButton));
            return buttonsModelsList.ContainsKey(nameButton);
        }
        Debug.LogWarning ("ERROR: " + GetType() + ": CheckGOIsCreated(): <buttonsModelsList> is NULL");
        return false;
    }
}
